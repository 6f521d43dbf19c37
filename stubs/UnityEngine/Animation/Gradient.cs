// Stand-in for the Unity engine: Gradient (colour and alpha keys, evaluated by interpolation).
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// Unlike Unity's Gradient, this stub has no colorKeys, alphaKeys or SetKeys, so Evaluate
        /// reads these serialized arrays in the order they are stored; SortColor and SortAlpha are
        /// not called from any code here.
        /// </summary>
        [SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }

        private static GradientColorKey[] SortColor(GradientColorKey[] keys)
        {
            GradientColorKey[] k = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            return k;
        }

        private static GradientAlphaKey[] SortAlpha(GradientAlphaKey[] keys)
        {
            GradientAlphaKey[] k = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            return k;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                c = m_ColorKeys[m_ColorKeys.Length - 1].color;
                if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
                else
                {
                    for (int i = 0; i < m_ColorKeys.Length - 1; i++)
                    {
                        GradientColorKey a = m_ColorKeys[i], b = m_ColorKeys[i + 1];
                        if (time >= a.time && time <= b.time)
                        {
                            if (mode == GradientMode.Fixed) c = b.color;
                            else c = Color.LerpUnclamped(a.color, b.color, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
                            break;
                        }
                    }
                }
            }
            float alpha = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                alpha = m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
                if (time <= m_AlphaKeys[0].time) alpha = m_AlphaKeys[0].alpha;
                else
                {
                    for (int i = 0; i < m_AlphaKeys.Length - 1; i++)
                    {
                        GradientAlphaKey a = m_AlphaKeys[i], b = m_AlphaKeys[i + 1];
                        if (time >= a.time && time <= b.time)
                        {
                            if (mode == GradientMode.Fixed) alpha = b.alpha;
                            else alpha = Mathf.LerpUnclamped(a.alpha, b.alpha, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
                            break;
                        }
                    }
                }
            }
            c.a = alpha;
            return c;
        }
    }
}
