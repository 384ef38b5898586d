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
            if (m_ColorKeys.Length > 0)
            {
                float f = Span(m_ColorKeys.Length, i => m_ColorKeys[i].time, time, out int lo, out int hi);
                c = Color.LerpUnclamped(m_ColorKeys[lo].color, m_ColorKeys[hi].color, f);
            }
            c.a = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                float f = Span(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, time, out int lo, out int hi);
                c.a = Mathf.LerpUnclamped(m_AlphaKeys[lo].alpha, m_AlphaKeys[hi].alpha, f);
            }
            return c;
        }

        // The keys around time (the same key twice outside the keyed range) and the fraction between them.
        static float Span(int n, Func<int, float> timeOf, float time, out int lo, out int hi)
        {
            hi = 0;
            while (hi < n && timeOf(hi) < time) hi++;
            lo = Math.Max(hi - 1, 0);
            hi = Math.Min(hi, n - 1);
            float t0 = timeOf(lo), t1 = timeOf(hi);
            return t1 > t0 ? Mathf.Clamp01((time - t0) / (t1 - t0)) : 1f;
        }
    }
}
