// Stand-in for the game engine's Vector2 (the engine is not on this machine): a plain 2D float vector.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
