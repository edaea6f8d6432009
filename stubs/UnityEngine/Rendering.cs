// Stand-in for the game engine's renderers, meshes and drawing calls (the engine is not on this
// machine). Nothing is drawn: a renderer only marks its object as drawn for the render pass, and
// the drawing calls do nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        internal override void CopyFrom(Component original)
        {
            enabled = ((Renderer)original).enabled;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds;

        internal override void CopyFrom(Component original)
        {
            base.CopyFrom(original);
            localBounds = ((SkinnedMeshRenderer)original).localBounds;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();

        /// <summary>
        /// The mesh itself: the stand-in never copies a mesh, so it is the same one as mesh.
        /// </summary>
        public Mesh sharedMesh
        {
            get { return mesh; }
        }

        internal override void CopyFrom(Component original)
        {
            mesh = ((MeshFilter)original).mesh;
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class RenderTexture : Object
    {
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest)
        {
        }

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class GL
    {
        public const int TRIANGLES = 4;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
