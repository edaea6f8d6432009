// Part of the stand-in for the game engine (the engine is not on this machine; it is not rebuilt):
// its physics, reduced to what the project asks of it. Box colliders are axis-aligned boxes from
// their transform's position and scale (rotation is ignored), and rays are cast against them.
using System;

namespace UnityEngine
{
    public class BoxCollider : Component
    {
        Vector3 _center = Vector3.zero;
        Vector3 _size = Vector3.one;

        /// <summary>
        /// In the object's local space, scaled by its scale.
        /// </summary>
        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Vector3 c = t.position + Vector3.Scale(_center, scale);
            Vector3 s = Vector3.Scale(_size, scale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }

        internal override void CopyFrom(Component original)
        {
            BoxCollider b = (BoxCollider)original;
            _center = b._center;
            _size = b._size;
        }
    }

    public struct RaycastHit
    {
        readonly Vector3 _point;
        readonly float _distance;
        readonly Transform _transform;

        internal RaycastHit(Vector3 point, float distance, Transform transform)
        {
            _point = point;
            _distance = distance;
            _transform = transform;
        }

        public Vector3 point
        {
            get { return _point; }
        }

        public float distance
        {
            get { return _distance; }
        }

        /// <summary>
        /// The transform of the collider hit.
        /// </summary>
        public Transform transform
        {
            get { return _transform; }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider of the scene that the ray enters within maxDistance; a box that
        /// holds the ray's origin, inside or on its surface, is not reported.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, null);
        }

        /// <summary>
        /// As the public Raycast, but the colliders on the object 'ignore' are not seen.
        /// </summary>
        internal static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, GameObject ignore)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float best = 0f;
            foreach (BoxCollider box in Scene.LiveComponents<BoxCollider>())
            {
                if (ignore != null && ReferenceEquals(box.gameObject, ignore))
                    continue;
                Vector3 min, max;
                box.GetWorldBox(out min, out max);
                float distance;
                Vector3 point;
                if (!Intersect(ray.origin, ray.direction, min, max, out distance, out point))
                    continue;
                if (distance > maxDistance || (found && distance >= best))
                    continue;
                found = true;
                best = distance;
                hitInfo = new RaycastHit(point, distance, box.transform);
            }
            return found;
        }

        /// <summary>
        /// Where the ray first meets the box (slab test). The point lies exactly on the face it
        /// enters through.
        /// </summary>
        static bool Intersect(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance, out Vector3 point)
        {
            distance = 0f;
            point = origin;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            double enter = double.NegativeInfinity;
            double exit = double.PositiveInfinity;
            int enterAxis = -1;
            float enterFace = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                double t1 = (lo[i] - (double)o[i]) / d[i];
                double t2 = (hi[i] - (double)o[i]) / d[i];
                float face1 = lo[i];
                if (t1 > t2)
                {
                    double tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    face1 = hi[i];
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = i;
                    enterFace = face1;
                }
                if (t2 < exit)
                    exit = t2;
            }
            if (enter > exit || exit < 0)
                return false;
            if (enter <= 0)
                return false;

            distance = (float)enter;
            float[] p = { (float)(o[0] + d[0] * enter), (float)(o[1] + d[1] * enter), (float)(o[2] + d[2] * enter) };
            p[enterAxis] = enterFace;
            point = new Vector3(p[0], p[1], p[2]);
            return true;
        }
    }
}
