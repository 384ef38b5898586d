// Stand-in for UnityEngine.UI ScrollRect and LayoutRebuilder (Unity UI): scroll position from content and viewport rects; rebuild requests recorded.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content, m_Viewport;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        // Per axis: how far the view's low edge sits above the content's, over the scrollable span.
        public Vector2 normalizedPosition
        {
            get => new Vector2(Get(0), Get(1));
            set { Set(value.x, 0); Set(value.y, 1); }
        }
        void ContentBounds(out Vector3 min, out Vector3 max)
        {
            Rect r = m_Content.rect;
            Vector3 a = m_Viewport.InverseTransformPoint(m_Content.TransformPoint(r.min)), b = m_Viewport.InverseTransformPoint(m_Content.TransformPoint(r.max));
            min = Vector3.Min(a, b);
            max = Vector3.Max(a, b);
        }
        float Get(int axis)
        {
            ContentBounds(out var min, out var max);
            Rect v = m_Viewport.rect;
            float contentSize = max[axis] - min[axis], viewSize = v.size[axis], viewMin = v.min[axis];
            if (contentSize <= viewSize) return viewMin > min[axis] ? 1f : 0f;
            return (viewMin - min[axis]) / (contentSize - viewSize);
        }
        void Set(float value, int axis)
        {
            ContentBounds(out var min, out var max);
            Rect v = m_Viewport.rect;
            float offset = v.min[axis] - value * (max[axis] - min[axis] - v.size[axis]) - min[axis];
            if (Mathf.Abs(offset) < 0.01f) return;
            Vector3 local = m_Viewport.InverseTransformPoint(m_Content.position);
            local[axis] += offset;
            m_Content.position = m_Viewport.TransformPoint(local);
        }
    }

    public static class LayoutRebuilder
    {
        // Stand-in addition: the rects asked to rebuild, in order.
        public static readonly List<RectTransform> forcedRebuilds = new List<RectTransform>();
        public static readonly List<RectTransform> markedForRebuild = new List<RectTransform>();
        /// <summary>
        /// Only records the request; Unity lays the rect out at once here, and MarkLayoutForRebuild
        /// queues it for the next canvas update.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) => forcedRebuilds.Add(layoutRoot);
        public static void MarkLayoutForRebuild(RectTransform rect) => markedForRebuild.Add(rect);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.onReset += () => { forcedRebuilds.Clear(); markedForRebuild.Clear(); };
    }
}
