// Stand-in for VRInputModule (outside code, Unity UI Extensions): sends pointer enter/exit and submit events, own code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class VRInputModule : MonoBehaviour
	{
		public static Vector3 cursorPosition;

		public static void PointerEnter(GameObject obj)
		{
			var data = new PointerEventData(EventSystem.current);
			foreach (var handler in Handlers<IPointerEnterHandler>(obj)) handler.OnPointerEnter(data);
		}

		public static void PointerExit(GameObject obj)
		{
			var data = new PointerEventData(EventSystem.current);
			foreach (var handler in Handlers<IPointerExitHandler>(obj)) handler.OnPointerExit(data);
		}

		public static void PointerSubmit(GameObject obj)
		{
			var data = new BaseEventData(EventSystem.current);
			foreach (var handler in Handlers<ISubmitHandler>(obj)) handler.OnSubmit(data);
		}

		// The object's components with the handler, as Unity's ExecuteEvents: only enabled ones on an active object.
		static System.Collections.Generic.IEnumerable<T> Handlers<T>(GameObject obj) where T : class
		{
			if (!obj || !obj.activeInHierarchy) yield break;
			foreach (var handler in obj.GetComponents<T>())
				if (!(handler is Behaviour behaviour) || behaviour.enabled) yield return handler;
		}
	}
}
