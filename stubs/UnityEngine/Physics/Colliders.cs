// Stand-in for UnityEngine Collider2D, BoxCollider2D, Collider, BoxCollider, TargetJoint2D (Unity physics): boxes only, no bodies.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public abstract Bounds bounds { get; }
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
        // World box around the local box's corners (axis-aligned); sprite bounds use it too.
        internal static Bounds Box(Transform t, Vector3 min, Vector3 max)
        {
            var b = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return b;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds => Box(transform, m_Size * -0.5f, m_Size * 0.5f);
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds => Collider2D.Box(transform, m_Size * -0.5f, m_Size * 0.5f);
    }

    // Stiff: each physics step puts its object's transform on the target.
    public class TargetJoint2D : Behaviour
    {
        [SerializeField] Vector2 m_Target;
        public Vector2 target { get => m_Target; set => m_Target = value; }
    }
}
