// Stand-in for the game engine's Ray (the engine is not on this machine): an origin and a unit direction.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_origin; }
            set { m_origin = value; }
        }

        // Always kept normalized (a zero direction stays zero).
        public Vector3 direction
        {
            get { return m_direction; }
            set { m_direction = value.normalized; }
        }
    }
}
