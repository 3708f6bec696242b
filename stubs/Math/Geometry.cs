// Replacement for the engine's small math helpers (Sims3.Math.Geometry, Sims3.Math.BoundingBox,
// Sims3.SimIFace.MathUtils): angle conversion, bounding sphere, clamping and float comparison.
namespace Sims3.Math
{
    public static class Geometry
    {
        public static float Radians(float degrees)
        {
            return degrees * (float)(System.Math.PI / 180.0);
        }

        public static float Degrees(float radians)
        {
            return radians * (float)(180.0 / System.Math.PI);
        }
    }

    public struct BoundingBox
    {
        public Vector3 min;
        public Vector3 max;

        // The sphere around the box: its centre and half its diagonal.
        public void ComputeSphere(ref Vector3 center, ref float radius)
        {
            center = (min + max) * 0.5f;
            radius = (max - min).Length() * 0.5f;
        }
    }
}

namespace Sims3.SimIFace
{
    public static class MathUtils
    {
        private const float kEpsilon = 0.0001f;

        public static float Clamp(float v, float min, float max)
        {
            return v < min ? min : (v > max ? max : v);
        }

        public static bool IsSimilar(float a, float b)
        {
            return System.Math.Abs(a - b) <= kEpsilon;
        }
    }
}
