// Stand-in for the Unity engine (not the engine): Random, the engine's random numbers (backed by System.Random).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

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
    }
}
