// Stand-in for the game engine's Rect (the engine is not on this machine): position and size of a 2D rectangle.
namespace UnityEngine
{
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public float y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public float width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public float height
        {
            get { return m_height; }
            set { m_height = value; }
        }
    }
}
