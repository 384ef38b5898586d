// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): hierarchy and local/world poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return m_Parent; } }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                if (t == parent) return true;
            return false;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == m_Parent) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to one of its own children.");
                return;
            }
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            SceneManagement.SceneData scene = root.m_GameObject.m_Scene;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            else m_GameObject.m_Scene = scene;
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                m_LocalScale = parent != null ? Divide(s, parent.lossyScale) : s;
            }
            Engine.SyncTree(m_GameObject);
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        /// <summary>
        /// Read-only here, while Unity's Transform also lets localEulerAngles be set.
        /// </summary>
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }
        /// <summary>
        /// Read-only here, unlike Unity's settable eulerAngles.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent != null ? m_Parent.localToWorldMatrix * m : m;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent != null ? m_Parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = m_Parent != null ? m_Parent.InverseTransformPoint(point) : point;
            return Divide(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
        }

        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
        }

        // AddComponent<RectTransform>() swaps the object's Transform for a RectTransform in place.
        internal void ReplaceWith(Transform t)
        {
            GameObject g = m_GameObject;
            t.m_GameObject = g;
            t.m_LocalPosition = m_LocalPosition; t.m_LocalRotation = m_LocalRotation; t.m_LocalScale = m_LocalScale;
            t.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            t.m_Children = m_Children;
            foreach (Transform c in m_Children) c.m_Parent = t;
            m_Children = new List<Transform>();
            m_Parent = null;
            g.m_Components[g.m_Components.IndexOf(this)] = t;
            g.m_Transform = t;
            m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// The rect treats sizeDelta as the full size around a centred pivot, while Unity's
        /// RectTransform also takes anchors and pivot into account.
        /// </summary>
        public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-s.x * 0.5f, -s.y * 0.5f, s.x, s.y); } }
    }
}
