// Stand-in for the Unity engine (UnityEngine.Random): seeded random numbers with Unity's range rules.

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value
        {
            get
            {
                return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            }
        }

        /// <summary>An int in [min, max): max is excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng.Next(min, max);
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
