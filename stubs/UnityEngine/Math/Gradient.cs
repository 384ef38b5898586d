// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey (Unity engine): real math.
using System;
using System.Linq;

namespace UnityEngine
{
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
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Keys are kept sorted by time; the getters hand out copies, as Unity does.
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_ColorKeys.Clone(); set => m_ColorKeys = value.OrderBy(k => k.time).ToArray(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_AlphaKeys.Clone(); set => m_AlphaKeys = value.OrderBy(k => k.time).ToArray(); }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        // Blend mode: colour and alpha are interpolated linearly between their own neighbouring keys,
        // and held at the first/last key outside the keyed range.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && m_ColorKeys[i].time < time) i++;
                if (i == 0) c = m_ColorKeys[0].color;
                else if (i == n) c = m_ColorKeys[n - 1].color;
                else c = Color.LerpUnclamped(m_ColorKeys[i - 1].color, m_ColorKeys[i].color, Fraction(m_ColorKeys[i - 1].time, m_ColorKeys[i].time, time));
            }
            float a = 1f;
            n = m_AlphaKeys.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && m_AlphaKeys[i].time < time) i++;
                if (i == 0) a = m_AlphaKeys[0].alpha;
                else if (i == n) a = m_AlphaKeys[n - 1].alpha;
                else a = Mathf.LerpUnclamped(m_AlphaKeys[i - 1].alpha, m_AlphaKeys[i].alpha, Fraction(m_AlphaKeys[i - 1].time, m_AlphaKeys[i].time, time));
            }
            c.a = a;
            return c;
        }
        static float Fraction(float t0, float t1, float t) => t1 > t0 ? Mathf.Clamp01((t - t0) / (t1 - t0)) : 1f;
    }
}
