// Stand-in for the Unity engine (not the engine): Random, the engine's random numbers (backed by System.Random).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Uniform in [0, 1], both ends included, as in Unity.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * value;

        // Max is excluded; if min > max the result lies in (max, min], as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sq = p.sqrMagnitude;
                    if (sq <= 1f && sq > 0.0001f) return p / Mathf.Sqrt(sq);
                }
            }
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = rng.NextDouble(), u2 = rng.NextDouble() * 2.0 * System.Math.PI, u3 = rng.NextDouble() * 2.0 * System.Math.PI;
                double a = System.Math.Sqrt(1.0 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                    (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }
    }
}
