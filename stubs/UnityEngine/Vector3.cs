// Stand-in for the game engine's Vector3 (the engine is not on this machine): a 3D float vector,
// left-handed axes as the engine uses them (+X right, +Y up, +Z forward).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        private const float NormalizeEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z); }
        }

        // Zero when the vector is too short to have a meaningful direction.
        public Vector3 normalized
        {
            get
            {
                float m = magnitude;
                if (m <= NormalizeEpsilon)
                {
                    return zero;
                }
                return new Vector3(x / m, y / m, z / m);
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Approximate: equal when the difference is negligibly small.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        // Exact, so that it agrees with GetHashCode; == is the tolerant comparison.
        public override bool Equals(object other)
        {
            if (!(other is Vector3))
            {
                return false;
            }
            Vector3 v = (Vector3)other;
            return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(
                a.y * b.z - a.z * b.y,
                a.z * b.x - a.x * b.z,
                a.x * b.y - a.y * b.x);
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // Moves in a straight line toward target by at most maxDistanceDelta.
        internal static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float dist = delta.magnitude;
            if (dist <= maxDistanceDelta || dist == 0f)
            {
                return target;
            }
            return current + delta / dist * maxDistanceDelta;
        }

        // Turns the direction by at most maxRadiansDelta and changes the length by at most
        // maxMagnitudeDelta. Negative deltas move away (the angle stops at 180 degrees, the length at 0).
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float currentLength = current.magnitude;
            float targetLength = target.magnitude;
            if (currentLength <= NormalizeEpsilon || targetLength <= NormalizeEpsilon)
            {
                return MoveTowards(current, target, maxMagnitudeDelta);
            }

            Vector3 from = current / currentLength;
            Vector3 to = target / targetLength;
            double cos = Math.Max(-1.0, Math.Min(1.0, (double)Dot(from, to)));
            double angle = Math.Acos(cos);
            double newAngle = Math.Max(0.0, Math.Min(Math.PI, angle - maxRadiansDelta));

            Vector3 direction;
            if (newAngle <= 0.0)
            {
                direction = to;
            }
            else
            {
                // Unit vector perpendicular to 'from' in the plane of the turn (any perpendicular
                // when the two directions are parallel).
                Vector3 perpendicular = (to - from * (float)cos).normalized;
                if (perpendicular == zero)
                {
                    perpendicular = Cross(from, Math.Abs(from.y) < 0.99f ? up : right).normalized;
                }
                double turn = angle - newAngle;
                direction = (from * (float)Math.Cos(turn) + perpendicular * (float)Math.Sin(turn)).normalized;
            }

            float lengthDelta = targetLength - currentLength;
            float newLength;
            if (Math.Abs(lengthDelta) <= maxMagnitudeDelta)
            {
                newLength = targetLength;
            }
            else
            {
                newLength = currentLength + Math.Sign(lengthDelta) * maxMagnitudeDelta;
            }
            if (newLength < 0f)
            {
                newLength = 0f;
            }
            return direction * newLength;
        }

        // A critically damped spring toward target, advanced by Time.deltaTime using the exact
        // solution x(t) = (x0 + (v0 + w x0) t) e^(-w t), with w = 2 / smoothTime. Never overshoots.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return current;
            }
            double omega = 2.0 / Math.Max(0.0001, smoothTime);
            double decay = Math.Exp(-omega * dt);

            Vector3 offset = current - target;
            Vector3 drive = currentVelocity + offset * (float)omega;
            Vector3 newOffset = (offset + drive * dt) * (float)decay;
            Vector3 newVelocity = (currentVelocity - drive * (float)(omega * dt)) * (float)decay;
            Vector3 result = target + newOffset;

            // Past the target: stop on it.
            if (Dot(target - current, result - target) > 0f)
            {
                currentVelocity = zero;
                return target;
            }
            currentVelocity = newVelocity;
            return result;
        }
    }
}
