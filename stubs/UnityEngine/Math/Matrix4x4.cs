// Stand-in for UnityEngine.Matrix4x4 (Unity engine): real math.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        public Matrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
        {
            m00 = c0.x; m10 = c0.y; m20 = c0.z; m30 = c0.w; m01 = c1.x; m11 = c1.y; m21 = c1.z; m31 = c1.w;
            m02 = c2.x; m12 = c2.y; m22 = c2.z; m32 = c2.w; m03 = c3.x; m13 = c3.y; m23 = c3.z; m33 = c3.w;
        }

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4((Vector4)(q * Vector3.right * s.x), (Vector4)(q * Vector3.up * s.y),
                (Vector4)(q * Vector3.forward * s.z), new Vector4(pos.x, pos.y, pos.z, 1f));
        }

        Vector4 C0 => new Vector4(m00, m10, m20, m30);
        Vector4 C1 => new Vector4(m01, m11, m21, m31);
        Vector4 C2 => new Vector4(m02, m12, m22, m32);
        Vector4 C3 => new Vector4(m03, m13, m23, m33);
        Vector4 Times(Vector4 v) => C0 * v.x + C1 * v.y + C2 * v.z + C3 * v.w;

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(a.Times(b.C0), a.Times(b.C1), a.Times(b.C2), a.Times(b.C3));
    }
}
