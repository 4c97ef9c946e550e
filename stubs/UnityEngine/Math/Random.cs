// Stand-in for the Unity engine: Random, Unity's global random generator (a small xorshift128).
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 0x1F2E3D4C;
        private static readonly object gate = new object();
        private static uint s0, s1, s2, s3;
        private static int currentSeed;

        /// <summary>
        /// Starts from a fixed seed, so each run yields the same sequence unless InitState is
        /// called; Unity instead seeds its generator from a varying value when the application
        /// starts.
        /// </summary>
        static Random() { InitState(DefaultSeed); }

        [System.Obsolete("Deprecated. Use InitState() to initialize the random generator.")]
        public static int seed
        {
            get { lock (gate) return currentSeed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            lock (gate)
            {
                currentSeed = seed;
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        // Callers hold the lock.
        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included. Callers hold the lock.
        private static float NextFloat() => (NextUInt() & 0x7FFFFFu) / 8388607f;

        public static float value
        {
            get { lock (gate) return NextFloat(); }
        }

        public static float Range(float min, float max)
        {
            lock (gate) return min + (max - min) * NextFloat();
        }

        // max is exclusive; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            ulong span = (ulong)((long)max - min);
            lock (gate) return (int)(min + (long)(NextUInt() % span));
        }

        [System.Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) => Range(min, max);

        public static Vector3 onUnitSphere
        {
            get { lock (gate) return NextOnSphere(); }
        }

        // Uniform on the sphere: z uniform in -1..1, longitude uniform.
        private static Vector3 NextOnSphere()
        {
            double z = NextFloat() * 2.0 - 1.0;
            double phi = NextFloat() * (2.0 * System.Math.PI);
            double r = System.Math.Sqrt(System.Math.Max(0.0, 1.0 - z * z));
            return new Vector3((float)(r * System.Math.Cos(phi)), (float)(r * System.Math.Sin(phi)), (float)z);
        }

        // Uniform over rotations (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1, u2, u3;
                lock (gate)
                {
                    u1 = NextFloat();
                    u2 = NextFloat() * (2.0 * System.Math.PI);
                    u3 = NextFloat() * (2.0 * System.Math.PI);
                }
                double a = System.Math.Sqrt(1.0 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion(
                    (float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)),
                    (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3))).normalized;
            }
        }
    }
}
