// Replacement for the engine's vector types (Sims3.Math.Vector2, Vector3, Vector4): mutable
// structs with public float fields and the arithmetic the editor's tools use.

namespace Sims3.Math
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

        public static Vector2 gZero
        {
            get { return new Vector2(); }
        }

        public void Set(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float Length()
        {
            return (float)System.Math.Sqrt(x * x + y * y);
        }

        public static float DotProduct(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        // Unsigned angle between a and b in radians, 0..PI (callers pick the sign themselves).
        public static float ComputeAngle(Vector2 a, Vector2 b)
        {
            return Angle(DotProduct(a, b), a.Length() * b.Length());
        }

        internal static float Angle(float dot, float lengths)
        {
            if (lengths == 0.0f)
            {
                return 0.0f;
            }
            return (float)System.Math.Acos(System.Math.Max(-1.0f, System.Math.Min(1.0f, dot / lengths)));
        }

        public static Vector2 Min(Vector2 a, Vector2 b)
        {
            return new Vector2(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y));
        }

        public static Vector2 Max(Vector2 a, Vector2 b)
        {
            return new Vector2(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator +(Vector2 a, float b) { return new Vector2(a.x + b, a.y + b); }
        public static Vector2 operator -(Vector2 a, float b) { return new Vector2(a.x - b, a.y - b); }
        public static Vector2 operator *(float a, Vector2 b) { return new Vector2(a * b.x, a * b.y); }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 gZero
        {
            get { return new Vector3(); }
        }

        public void Set(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float Length()
        {
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }

        public void Normalize()
        {
            float length = Length();
            if (length > 0.0f)
            {
                x /= length;
                y /= length;
                z /= length;
            }
        }

        public static float DotProduct(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        // Unsigned angle between a and b in radians, 0..PI (PlaceNewLotTool negates it by the side's z).
        public static float ComputeAngle(Vector3 a, Vector3 b)
        {
            return Vector2.Angle(DotProduct(a, b), a.Length() * b.Length());
        }

        // A point: w = 1, so it can be a matrix's pos row.
        public Vector4 ToVector4()
        {
            return new Vector4(x, y, z, 1.0f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float b) { return new Vector3(a.x * b, a.y * b, a.z * b); }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(x, y, z);
        }
    }
}
