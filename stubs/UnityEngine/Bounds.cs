// Stand-in for the game engine's Bounds (the engine is not on this machine): an axis-aligned box kept as
// center and extents (half the size). new Bounds() is a zero-size box at the origin.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public Vector3 extents
        {
            get { return m_extents; }
            set { m_extents = value; }
        }

        public Vector3 size
        {
            get { return m_extents * 2f; }
            set { m_extents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return m_center - m_extents; }
        }

        public Vector3 max
        {
            get { return m_center + m_extents; }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_extents = (max - min) * 0.5f;
            m_center = min + m_extents;
        }

        // Grows the box to contain b's min and max corners.
        public void Encapsulate(Bounds b)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            Vector3 bMin = b.min;
            Vector3 bMax = b.max;
            SetMinMax(
                new Vector3(Math.Min(lo.x, bMin.x), Math.Min(lo.y, bMin.y), Math.Min(lo.z, bMin.z)),
                new Vector3(Math.Max(hi.x, bMax.x), Math.Max(hi.y, bMax.y), Math.Max(hi.z, bMax.z)));
        }
    }
}
