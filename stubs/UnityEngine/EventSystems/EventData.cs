// Stand-in for UnityEngine.EventSystems event data, handler interfaces and ExecuteEvents (Unity UI).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject => m_EventSystem.currentSelectedGameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        // The EventSystem's own record of the press.
        internal Vector2 pressPosition;
        internal GameObject pointerPress, pointerDrag;
        internal bool dragging;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    internal static class ExecuteEvents
    {
        // Handlers are the object's components of type T that are enabled (or not behaviours), on an active object.
        static List<T> Handlers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go != null && go.activeInHierarchy)
                foreach (var c in go.GetComponents<Component>())
                    if (c is T t && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(t);
            return list;
        }
        internal static void Execute<T>(GameObject target, Action<T> call) { foreach (var h in Handlers<T>(target)) call(h); }
        // The first object from root up through its parents that has a T handler.
        internal static GameObject GetEventHandler<T>(GameObject root)
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
    }
}
