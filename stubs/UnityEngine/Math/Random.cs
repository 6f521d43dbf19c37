// Stand-in for the Unity engine: Random (System.Random based, seedable through InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal int seed;
            internal int calls;
        }

        private static int s_Seed = Environment.TickCount;
        private static int s_Calls;
        private static System.Random s_Random = new System.Random(s_Seed);

        /// <summary>
        /// A given seed gives a different sequence here than in Unity, which uses its own generator
        /// rather than System.Random.
        /// </summary>
        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Calls = 0;
            s_Random = new System.Random(seed);
        }

        [Obsolete("Use InitState")]
        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static State state
        {
            get { return new State { seed = s_Seed, calls = s_Calls }; }
            set
            {
                InitState(value.seed);
                for (int i = 0; i < value.calls; i++) Next();
            }
        }

        private static double Next()
        {
            s_Calls++;
            return s_Random.NextDouble();
        }

        /// <summary>
        /// NextDouble never reaches 1, so value stays below 1 and float Range stays below max;
        /// Unity's value and float Range can return the upper end.
        /// </summary>
        public static float value { get { return (float)Next(); } }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (float)Next() * (max - min);
        }

        // Int range: max exclusive (returns min when min >= max).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() * ((long)max - min));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = Next() * 2.0 - 1.0;
                double angle = Next() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(Next(), 1.0 / 3.0); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(value * 360f, value * 360f, value * 360f); }
        }

        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
