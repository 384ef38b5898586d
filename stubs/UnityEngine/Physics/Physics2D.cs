// Stand-in for UnityEngine.Physics2D (Unity physics): circle-against-box queries and the physics step (joints, trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (count == results.Length) break;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                // Tests the circle against each collider's axis-aligned world box, so a rotated
                // box is hit from further out than in Unity, which tests the collider's real
                // shape.
                var closest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
                if ((closest - point).sqrMagnitude <= radius * radius) results[count++] = c;
            }
            return count;
        }

        static readonly HashSet<(Collider2D, Collider2D)> s_Pairs2D = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(Collider, Collider)> s_Pairs3D = new HashSet<(Collider, Collider)>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.onPhysicsStep += Step;
            Engine.onReset += () => { s_Pairs2D.Clear(); s_Pairs3D.Clear(); };
        }

        static void Step()
        {
            foreach (var j in Object.FindObjectsOfType<TargetJoint2D>())
                if (j.isActiveAndEnabled) j.transform.position = new Vector3(j.target.x, j.target.y, j.transform.position.z);
            // Trigger messages need no Rigidbody2D here; in Unity at least one of the two
            // colliders must have a rigidbody before OnTriggerEnter2D is sent.
            Triggers(s_Pairs2D, Array.FindAll(Object.FindObjectsOfType<Collider2D>(), c => c.enabled), c => c.isTrigger, c => c.bounds, 2, "OnTriggerEnter2D", "OnTriggerExit2D");
            Triggers(s_Pairs3D, Object.FindObjectsOfType<Collider>(), c => c.isTrigger, c => c.bounds, 3, "OnTriggerEnter", "OnTriggerExit");
        }

        // Enter to both objects when two colliders, one a trigger, start to overlap; exit when they stop.
        static void Triggers<T>(HashSet<(T, T)> pairs, T[] cs, Func<T, bool> trigger, Func<T, Bounds> box, int axes, string enter, string exit) where T : Component
        {
            var boxes = Array.ConvertAll(cs, c => box(c));
            var now = new HashSet<(T, T)>();
            for (int i = 0; i < cs.Length; i++)
                for (int k = i + 1; k < cs.Length; k++)
                    if ((trigger(cs[i]) || trigger(cs[k])) && Overlap(boxes[i], boxes[k], axes))
                        now.Add(pairs.Contains((cs[k], cs[i])) ? (cs[k], cs[i]) : (cs[i], cs[k]));
            foreach (var (a, b) in now)
                if (!pairs.Contains((a, b))) Send(a, b, enter);
            foreach (var (a, b) in pairs)
                if (!now.Contains((a, b))) Send(a, b, exit);
            pairs.Clear();
            pairs.UnionWith(now);
        }
        static void Send<T>(T a, T b, string message) where T : Component
        {
            if (a) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (b) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
        static bool Overlap(Bounds a, Bounds b, int axes)
        {
            for (int i = 0; i < axes; i++)
                if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i]) return false;
            return true;
        }
    }
}
