// Stand-in for the game engine's Camera (the engine is not on this machine). Nothing is drawn; a
// camera's view is a perspective one of a fixed screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float ScreenWidth = 800f;
        const float ScreenHeight = 600f;

        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        /// <summary>
        /// The first enabled camera of an active object tagged "MainCamera", or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Scene.LiveComponents<Camera>())
                {
                    if (c.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / ScreenWidth - 1f) * tan * ScreenWidth / ScreenHeight;
            float y = (2f * position.y / ScreenHeight - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        internal override void CopyFrom(Component original)
        {
            Camera c = (Camera)original;
            fieldOfView = c.fieldOfView;
            rect = c.rect;
        }
    }
}
