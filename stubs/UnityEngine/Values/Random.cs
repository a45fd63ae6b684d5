// Stand-in for UnityEngine's Random (the Unity engine is not on this machine).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // Inclusive of both ends, like Unity's float Range and value.
        public static float value
        {
            get
            {
                int n;
                lock (rng) n = rng.Next(0, 16777217);
                return n / 16777216f;
            }
        }

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Max exclusive; if max is smaller than min the two swap roles (min exclusive then).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (rng)
            {
                if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
                return (int)(minInclusive - (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
        }

        // Hue, saturation and value each uniform in [0, 1]; alpha 1.
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
