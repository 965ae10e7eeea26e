// Stand-in for UnityEngine.Random (Unity engine): a new seed on each start of the program, as Unity seeds it at
// launch; a fresh engine (the tests') starts from a fixed seed so that its runs repeat. Only the members the game
// scripts call.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(System.Guid.NewGuid().GetHashCode());

        // The fixed seed, with a fresh engine.
        internal static void Reset() { rng = new System.Random(12345); }

        // A number in [0, 1], both ends included.
        static float Next01() { return rng.Next(0, 16777217) / 16777216f; }

        // A whole number from min up to but not including max (min when they are equal).
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + rng.Next(max - min);
            return min - rng.Next(min - max);
        }

        // A number from min to max, both ends included.
        public static float Range(float min, float max) { return min + (max - min) * Next01(); }

        // A point spread evenly over the disc of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double radius = System.Math.Sqrt(Next01());
                double angle = rng.NextDouble() * 2.0 * System.Math.PI;
                return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
            }
        }
    }
}
