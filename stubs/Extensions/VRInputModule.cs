// Stand-in for VRInputModule (outside code, Unity UI Extensions): sends pointer enter/exit and submit events, own code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class VRInputModule : MonoBehaviour
	{
		public static Vector3 cursorPosition;

		// Only to enabled handlers on an active object, as Unity's ExecuteEvents.
		public static void PointerEnter(GameObject obj)
		{
			var data = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute<IPointerEnterHandler>(obj, h => h.OnPointerEnter(data));
		}

		public static void PointerExit(GameObject obj)
		{
			var data = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute<IPointerExitHandler>(obj, h => h.OnPointerExit(data));
		}

		public static void PointerSubmit(GameObject obj)
		{
			var data = new BaseEventData(EventSystem.current);
			ExecuteEvents.Execute<ISubmitHandler>(obj, h => h.OnSubmit(data));
		}
	}
}
