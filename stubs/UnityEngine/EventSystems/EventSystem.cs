// Stand-in for UnityEngine.EventSystems EventSystem and Physics2DRaycaster (Unity UI): the host's pointer calls go through 2D raycasts.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class Physics2DRaycaster : MonoBehaviour
    {
        [SerializeField] LayerMask m_EventMask = -1;
        public LayerMask eventMask { get => m_EventMask; set => m_EventMask = value; }

        // Colliders under the screen point in front of the camera, on the event mask.
        internal void Raycast(Vector2 screenPosition, List<(GameObject go, float depth, int order, float distance)> hits)
        {
            var cam = GetComponent<Camera>();
            if (cam == null) return;
            Vector3 p = cam.ScreenToWorldPoint(screenPosition), from = cam.transform.position;
            Vector3 forward = cam.transform.rotation * Vector3.forward;
            foreach (var c in FindObjectsOfType<Collider2D>())
            {
                // Layers are filtered by the event mask alone here; Unity's raycaster also masks
                // them with the camera's culling mask.
                if (!c.enabled || (m_EventMask & (1 << c.gameObject.layer)) == 0 || !c.OverlapPoint(p)) continue;
                var hit = new Vector3(p.x, p.y, c.transform.position.z);
                if (Vector3.Dot(hit - from, forward) < 0f) continue;
                var r = c.GetComponent<Renderer>();
                hits.Add((c.gameObject, cam.depth, r != null ? r.sortingOrder : 0, Vector3.Distance(from, hit)));
            }
        }
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        [SerializeField] int m_DragThreshold = 10;
        GameObject m_CurrentSelected;
        readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();

        public int pixelDragThreshold { get => m_DragThreshold; set => m_DragThreshold = value; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        /// <summary>
        /// Only stores the object here; Unity also sends OnDeselect to the old selection and
        /// OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => m_CurrentSelected = selected;

        void OnEnable() => s_Systems.Add(this);
        void OnDisable() => s_Systems.Remove(this);

        void Update()
        {
            if (current != this || m_CurrentSelected == null) return;
            var data = new BaseEventData(this);
            // Sent to the selected object and every parent here; Unity sends OnUpdateSelected to
            // the selected object only.
            for (var t = m_CurrentSelected.transform; t != null; t = t.parent)
                ExecuteEvents.Execute<IUpdateSelectedHandler>(t.gameObject, h => h.OnUpdateSelected(data));
        }

        // The nearest hit of all raycasters: higher camera depth, then higher sorting order, then distance.
        GameObject RaycastFirst(Vector2 screenPosition)
        {
            var hits = new List<(GameObject go, float depth, int order, float distance)>();
            foreach (var r in FindObjectsOfType<Physics2DRaycaster>())
                if (r.isActiveAndEnabled) r.Raycast(screenPosition, hits);
            hits.Sort((a, b) => a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.order != b.order ? b.order.CompareTo(a.order) : a.distance.CompareTo(b.distance));
            return hits.Count > 0 ? hits[0].go : null;
        }

        // Host's part: a pointer (mouse or touch) going down, moving and going up at a screen position.
        public void PointerDown(Vector2 screenPosition, int pointerId = 0)
        {
            if (!isActiveAndEnabled) return;
            var go = RaycastFirst(screenPosition);
            var e = new PointerEventData(this) { pointerId = pointerId, position = screenPosition, pressPosition = screenPosition };
            m_Pointers[pointerId] = e;
            e.pointerPress = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go);
            ExecuteEvents.Execute<IPointerDownHandler>(e.pointerPress, h => h.OnPointerDown(e));
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        }

        // Drag events go to the object that got the down, once the pointer has moved past pixelDragThreshold.
        public void PointerDrag(Vector2 screenPosition, int pointerId = 0)
        {
            if (!isActiveAndEnabled || !m_Pointers.TryGetValue(pointerId, out var e)) return;
            e.position = screenPosition;
            if (e.pointerDrag == null) return;
            e.dragging |= (screenPosition - e.pressPosition).sqrMagnitude >= m_DragThreshold * m_DragThreshold;
            if (e.dragging) ExecuteEvents.Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
        }

        // Up goes to the pressed object.
        public void PointerUp(Vector2 screenPosition, int pointerId = 0)
        {
            if (!isActiveAndEnabled || !m_Pointers.Remove(pointerId, out var e)) return;
            e.position = screenPosition;
            // Only the up event is sent here; Unity also sends OnPointerClick, OnEndDrag and
            // OnDrop where they apply.
            ExecuteEvents.Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.onReset += s_Systems.Clear;
    }
}
