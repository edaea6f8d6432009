// Stand-in for the game engine's Quaternion (the engine is not on this machine): a rotation as (x, y, z, w),
// in the engine's left-handed axes (+X right, +Y up, +Z forward).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        internal static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n == Vector3.zero)
            {
                return identity;
            }
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float lengthSq = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (lengthSq <= 0f)
            {
                return identity;
            }
            return new Quaternion(-q.x / lengthSq, -q.y / lengthSq, -q.z / lengthSq, q.w / lengthSq);
        }

        // Degrees, applied Z first, then X, then Y: AngleAxis(y, up) * AngleAxis(x, right) * AngleAxis(z, forward).
        public static Quaternion Euler(float x, float y, float z)
        {
            double[] q = EulerRadians(x * Math.PI / 180.0, y * Math.PI / 180.0, z * Math.PI / 180.0);
            return new Quaternion((float)q[0], (float)q[1], (float)q[2], (float)q[3]);
        }

        // The angles Euler would take to build this rotation, each in 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                double len = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (len <= 0.0)
                {
                    return Vector3.zero;
                }
                double qx = x / len, qy = y / len, qz = z / len, qw = w / len;

                // The entries of the rotation matrix Ry(b) * Rx(a) * Rz(c) that are needed.
                double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
                double m02 = 2.0 * (qx * qz + qw * qy);
                double m12 = 2.0 * (qy * qz - qw * qx);
                double m20 = 2.0 * (qx * qz - qw * qy);
                double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

                double cosPitch = Math.Sqrt(m02 * m02 + m22 * m22);
                double pitch = Math.Atan2(-m12, cosPitch);
                double yaw;
                if (cosPitch > 1e-6)
                {
                    yaw = Math.Atan2(m02, m22);
                }
                else
                {
                    // Looking straight up or down: yaw and roll turn about the same axis, so put it all in yaw.
                    yaw = Math.Atan2(-m20, m00);
                }

                // Roll is whatever Z rotation is left after undoing yaw and pitch, so the
                // angles rebuild this rotation even close to straight up or down.
                double[] yawPitch = EulerRadians(pitch, yaw, 0.0);
                double[] rest = Multiply(new double[] { -yawPitch[0], -yawPitch[1], -yawPitch[2], yawPitch[3] },
                    new double[] { qx, qy, qz, qw });
                double roll = 2.0 * Math.Atan2(rest[2], rest[3]);

                return new Vector3(ToDegrees360(pitch), ToDegrees360(yaw), ToDegrees360(roll));
            }
        }

        // The rotation whose +Z points along forward and whose +Y is as close to upwards as possible.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                // upwards is parallel to forward (or zero): take the shortest turn from +Z to forward.
                Vector3 axis = Vector3.Cross(Vector3.forward, f);
                if (axis.magnitude <= 1e-5f)
                {
                    return f.z > 0f ? identity : new Quaternion(0f, 1f, 0f, 0f);
                }
                float degrees = (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, f.z))) * 180.0 / Math.PI);
                return AngleAxis(degrees, axis);
            }
            Vector3 u = Vector3.Cross(f, r);
            return FromAxes(r, u, f);
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        // t is clamped to 0..1; always takes the shorter of the two ways round.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double tt = Math.Max(0.0, Math.Min(1.0, (double)t));
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double sign = 1.0;
            if (dot < 0.0)
            {
                dot = -dot;
                sign = -1.0;
            }

            double wa, wb;
            if (dot > 0.9995)
            {
                // Nearly the same rotation: a normalized straight blend is accurate enough.
                wa = 1.0 - tt;
                wb = tt;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - tt) * theta) / sinTheta;
                wb = Math.Sin(tt * theta) / sinTheta;
            }
            wb *= sign;

            double rx = wa * a.x + wb * b.x;
            double ry = wa * a.y + wb * b.y;
            double rz = wa * a.z + wb * b.z;
            double rw = wa * a.w + wb * b.w;
            double len = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
            if (len <= 0.0)
            {
                return identity;
            }
            return new Quaternion((float)(rx / len), (float)(ry / len), (float)(rz / len), (float)(rw / len));
        }

        // lhs * rhs applies rhs first, then lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y - lhs.x * rhs.z + lhs.y * rhs.w + lhs.z * rhs.x,
                lhs.w * rhs.z + lhs.x * rhs.y - lhs.y * rhs.x + lhs.z * rhs.w,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w (u x v) + 2 u x (u x v), with u the vector part of q.
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // Equal when they are the same rotation (q and -q included), within float noise.
        public static bool operator ==(Quaternion a, Quaternion b)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            return Math.Abs(Math.Abs(dot) - 1.0) < 1e-6;
        }

        public static bool operator !=(Quaternion a, Quaternion b)
        {
            return !(a == b);
        }

        // Exact, so that it agrees with GetHashCode; == is the tolerant comparison.
        public override bool Equals(object other)
        {
            if (!(other is Quaternion))
            {
                return false;
            }
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        // Rotation whose columns (the images of +X, +Y, +Z) are the given orthonormal axes.
        private static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
        {
            double m00 = r.x, m01 = u.x, m02 = f.x;
            double m10 = r.y, m11 = u.y, m12 = f.y;
            double m20 = r.z, m21 = u.z, m22 = f.z;
            double qx, qy, qz, qw;
            double trace = m00 + m11 + m22;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            double len = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / len), (float)(qy / len), (float)(qz / len), (float)(qw / len));
        }

        // Euler in radians and double precision, as { x, y, z, w }.
        private static double[] EulerRadians(double pitch, double yaw, double roll)
        {
            double[] qy = { 0.0, Math.Sin(yaw * 0.5), 0.0, Math.Cos(yaw * 0.5) };
            double[] qx = { Math.Sin(pitch * 0.5), 0.0, 0.0, Math.Cos(pitch * 0.5) };
            double[] qz = { 0.0, 0.0, Math.Sin(roll * 0.5), Math.Cos(roll * 0.5) };
            return Multiply(Multiply(qy, qx), qz);
        }

        private static double[] Multiply(double[] a, double[] b)
        {
            return new double[]
            {
                a[3] * b[0] + a[0] * b[3] + a[1] * b[2] - a[2] * b[1],
                a[3] * b[1] - a[0] * b[2] + a[1] * b[3] + a[2] * b[0],
                a[3] * b[2] + a[0] * b[1] - a[1] * b[0] + a[2] * b[3],
                a[3] * b[3] - a[0] * b[0] - a[1] * b[1] - a[2] * b[2],
            };
        }

        private static float ToDegrees360(double radians)
        {
            double degrees = radians * 180.0 / Math.PI % 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            float result = (float)degrees;
            // Tiny negative angles round up to 360 in float, and -0 should read as 0.
            if (result >= 360f || result == 0f)
            {
                return 0f;
            }
            return result;
        }
    }
}
