// Stand-in for UnityEngine.Random (Unity engine): real pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        // Inclusive of both 0 and 1, as in Unity.
        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);
        public static float Range(float min, float max) => min + (max - min) * value;
        // Max is exclusive; equal bounds give min; reversed bounds give (max, min].
        public static int Range(int min, int max) => min < max ? min + s_Rng.Next(max - min) : min > max ? min - s_Rng.Next(min - max) : min;
    }
}
