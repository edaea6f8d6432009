// Part of the stand-in for the game engine (the engine is not on this machine; it is not rebuilt):
// the CharacterController, reduced to standing on the ground. Its transform's position is its
// foot; the ground is the first box collider straight down from above it. It meets no walls.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4,
    }

    public class ControllerColliderHit
    {
    }

    public class CharacterController : Component
    {
        const float Gravity = 9.81f;
        // How far above the foot the ground is still looked for.
        const float ProbeLift = 0.5f;
        // A foot this close above the ground stands on it.
        const float Skin = 1e-4f;

        bool _grounded;
        Vector3 _velocity = Vector3.zero;
        float _fallSpeed;

        public bool isGrounded
        {
            get { return _grounded; }
        }

        /// <summary>
        /// The last move over its frame's delta time.
        /// </summary>
        public Vector3 velocity
        {
            get { return _velocity; }
        }

        /// <summary>
        /// Moves by motion; ending on or under the ground below, it stands on it and reports
        /// CollidedBelow.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 start = t.position;
            Vector3 end = start + motion;
            CollisionFlags flags = CollisionFlags.None;

            Ray down = new Ray(new Vector3(end.x, Math.Max(start.y, end.y) + ProbeLift, end.z), new Vector3(0f, -1f, 0f));
            RaycastHit hit;
            if (Physics.Raycast(down, out hit, float.PositiveInfinity, gameObject) && end.y <= hit.point.y + Skin)
            {
                end.y = hit.point.y;
                flags = CollisionFlags.CollidedBelow;
            }
            _grounded = flags != CollisionFlags.None;
            t.position = end;

            float dt = Time.deltaTime;
            _velocity = dt > 0f ? (end - start) / dt : Vector3.zero;
            return flags;
        }

        /// <summary>
        /// Moves horizontally at speed (its y is ignored) and falls under gravity while not
        /// grounded. Returns whether it stands on the ground after the move.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            if (_grounded)
                _fallSpeed = 0f;
            else
                _fallSpeed -= Gravity * dt;
            Move(new Vector3(speed.x * dt, _fallSpeed * dt, speed.z * dt));
            return _grounded;
        }
    }
}
