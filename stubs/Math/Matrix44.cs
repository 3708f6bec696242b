// Replacement for the engine's 4x4 matrix (Sims3.Math.Matrix44): a mutable struct of four rows
// (right, up, at, pos) in the row-vector convention, p' = p * M: a * b applies a first, then b.
namespace Sims3.Math
{
    public struct Matrix44
    {
        public Vector4 right;
        public Vector4 up;
        public Vector4 at;
        public Vector4 pos;

        public static Matrix44 gIdentity
        {
            get
            {
                Matrix44 m = new Matrix44();
                m.right.x = 1.0f;
                m.up.y = 1.0f;
                m.at.z = 1.0f;
                m.pos.w = 1.0f;
                return m;
            }
        }

        // SetRotationX/Y/Z replace the 3x3 rotation part with a right-handed rotation by radians
        // about that axis and keep pos (so SetRotationY(a) takes the x axis to (cos a, 0, -sin a)).
        public void SetRotationX(float radians)
        {
            float c = (float)System.Math.Cos(radians);
            float s = (float)System.Math.Sin(radians);
            SetRotation(new Vector4(1, 0, 0, 0), new Vector4(0, c, s, 0), new Vector4(0, -s, c, 0));
        }

        public void SetRotationY(float radians)
        {
            float c = (float)System.Math.Cos(radians);
            float s = (float)System.Math.Sin(radians);
            SetRotation(new Vector4(c, 0, -s, 0), new Vector4(0, 1, 0, 0), new Vector4(s, 0, c, 0));
        }

        public void SetRotationZ(float radians)
        {
            float c = (float)System.Math.Cos(radians);
            float s = (float)System.Math.Sin(radians);
            SetRotation(new Vector4(c, s, 0, 0), new Vector4(-s, c, 0, 0), new Vector4(0, 0, 1, 0));
        }

        private void SetRotation(Vector4 r, Vector4 u, Vector4 a)
        {
            right = r;
            up = u;
            at = a;
        }

        // Rotates (and scales) v by the 3x3 part; no translation.
        public Vector3 TransformVector(Vector3 v)
        {
            return new Vector3(v.x * right.x + v.y * up.x + v.z * at.x,
                               v.x * right.y + v.y * up.y + v.z * at.y,
                               v.x * right.z + v.y * up.z + v.z * at.z);
        }

        public static Matrix44 operator *(Matrix44 a, Matrix44 b)
        {
            Matrix44 m;
            m.right = Row(a.right, b);
            m.up = Row(a.up, b);
            m.at = Row(a.at, b);
            m.pos = Row(a.pos, b);
            return m;
        }

        private static Vector4 Row(Vector4 v, Matrix44 b)
        {
            return new Vector4(v.x * b.right.x + v.y * b.up.x + v.z * b.at.x + v.w * b.pos.x,
                               v.x * b.right.y + v.y * b.up.y + v.z * b.at.y + v.w * b.pos.y,
                               v.x * b.right.z + v.y * b.up.z + v.z * b.at.z + v.w * b.pos.z,
                               v.x * b.right.w + v.y * b.up.w + v.z * b.at.w + v.w * b.pos.w);
        }
    }
}
