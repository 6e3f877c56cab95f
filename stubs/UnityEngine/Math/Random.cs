// Stand-in for the Unity engine: Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => min <= max ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }
}
