// Stand-in for the game engine's Matrix4x4 (the engine is not on this machine): a 4x4 float matrix
// acting on column vectors; mRC is row R, column C. new Matrix4x4() is all zeros.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        /// <summary>
        /// These fields are private in this stub, unlike Unity's Matrix4x4, where m00 to m33 are
        /// public fields that project code can read and write.
        /// </summary>
        private float m00, m01, m02, m03;
        private float m10, m11, m12, m13;
        private float m20, m21, m22, m23;
        private float m30, m31, m32, m33;

        // this = translate(pos) * rotate(q) * scale(s).
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            this = TRS(pos, q, s);
        }

        // Full projective transform: divides by the resulting w.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float rx = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float ry = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float rz = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float rw = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            float inv = 1f / rw;
            return new Vector3(rx * inv, ry * inv, rz * inv);
        }

        // Affine transform: ignores the bottom row, no divide.
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        /// <summary>
        /// TRS is internal here and multiplication is only the internal Multiply below, unlike
        /// Unity, which offers a public static TRS and a * operator.
        /// </summary>
        internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;

            // Rotation matrix columns, each multiplied by that axis's scale.
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        // a * b: b is applied first.
        internal static Matrix4x4 Multiply(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.Get(row, k) * b.Get(k, col);
                    }
                    r.Set(row, col, sum);
                }
            }
            return r;
        }

        private float Get(int row, int col)
        {
            switch (row * 4 + col)
            {
                case 0: return m00;
                case 1: return m01;
                case 2: return m02;
                case 3: return m03;
                case 4: return m10;
                case 5: return m11;
                case 6: return m12;
                case 7: return m13;
                case 8: return m20;
                case 9: return m21;
                case 10: return m22;
                case 11: return m23;
                case 12: return m30;
                case 13: return m31;
                case 14: return m32;
                default: return m33;
            }
        }

        private void Set(int row, int col, float value)
        {
            switch (row * 4 + col)
            {
                case 0: m00 = value; break;
                case 1: m01 = value; break;
                case 2: m02 = value; break;
                case 3: m03 = value; break;
                case 4: m10 = value; break;
                case 5: m11 = value; break;
                case 6: m12 = value; break;
                case 7: m13 = value; break;
                case 8: m20 = value; break;
                case 9: m21 = value; break;
                case 10: m22 = value; break;
                case 11: m23 = value; break;
                case 12: m30 = value; break;
                case 13: m31 = value; break;
                case 14: m32 = value; break;
                default: m33 = value; break;
            }
        }
    }
}
