// Stand-in for UnityEngine's Random (Unity engine, not available here): a seeded System.Random behind Unity's
// calls. Range(int, int) excludes the maximum.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive > minInclusive) return s_Rng.Next(minInclusive, maxExclusive);
            // Swapped bounds: Unity returns a number in (max, min].
            return s_Rng.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
