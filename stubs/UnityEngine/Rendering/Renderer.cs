// Stand-in for UnityEngine.Renderer, SpriteRenderer, LineRenderer (Unity engine): keep state, draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [NonSerialized] Material m_Instance; // the copy this renderer made (a clone makes its own)

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        // The first read makes this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (m_Material != null && m_Material != m_Instance)
                    m_Material = m_Instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                return m_Material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        // World-space box around the sprite's local bounds carried through the transform.
        public Bounds bounds => m_Sprite == null ? new Bounds(transform.position, Vector3.zero)
            : Collider2D.Box(transform, m_Sprite.bounds.min, m_Sprite.bounds.max);
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] Gradient m_ColorGradient = new Gradient();

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        // Sets the first positionCount points (positionCount is set first, as in Unity).
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
        // Copies in and out, as Unity's property does.
        public Gradient colorGradient { get => Copy(m_ColorGradient); set => m_ColorGradient = Copy(value); }
        public Color startColor { get => m_ColorGradient.Evaluate(0f); set => SetEnds(value, endColor); }
        public Color endColor { get => m_ColorGradient.Evaluate(1f); set => SetEnds(startColor, value); }

        void SetEnds(Color start, Color end) => m_ColorGradient.SetKeys(
            new[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) },
            new[] { new GradientAlphaKey(start.a, 0f), new GradientAlphaKey(end.a, 1f) });
        static Gradient Copy(Gradient g)
        {
            var c = new Gradient();
            c.SetKeys(g.colorKeys, g.alphaKeys);
            return c;
        }
    }
}
