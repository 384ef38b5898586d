/*
 * Keeps the selected UI element inside the visible window of a vertical ScrollRect. On each
 * selection update it compares the item's vertical extent with the window derived from the scroll
 * position. When the item lies outside, it scrolls just far enough to bring the item's edge to the
 * window edge.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventSensitiveScrollRect : MonoBehaviour, IEventSystemHandler, IUpdateSelectedHandler
{
		ScrollRect sr;

		/// <summary>
		/// Extra space beyond the item edge when scrolling, as a fraction of the item height; at 0
		/// the item lands flush with the edge.
		/// </summary>
		static float SCROLL_MARGIN = 0;

		public void Awake()
		{
			sr = gameObject.GetComponent<ScrollRect>();
		}

		public void OnUpdateSelected( BaseEventData eventData )
		{
			var contentHeight = sr.content.rect.height;
			var viewportHeight = sr.viewport.rect.height;

			var go = eventData.selectedObject;
			var trans = go.transform as RectTransform;

			//make sure this object is a child of the scrollrect content
			if (!trans.IsChildOf( sr.content ))
				return;

			var itemPosition = trans.localPosition.y;
			var itemTop = itemPosition + trans.rect.height / 2;
			var itemBottom = itemPosition - trans.rect.height / 2;

			// Maps normalizedPosition.y into content-local units; the inverse of this mapping
			// turns newPosition back into a normalized value below.
			var viewTop = ( contentHeight - viewportHeight ) * sr.normalizedPosition.y - contentHeight;
			var viewBottom = viewTop + viewportHeight;

			float newPosition;
			if (itemTop > viewBottom)
			{
				newPosition = itemTop - viewportHeight + trans.rect.height * SCROLL_MARGIN;

			}
			else if (itemBottom < viewTop)
			{
				newPosition = itemBottom - trans.rect.height * SCROLL_MARGIN;
			}
			else {
				return;
			}

			var normalizedNewPosition = ( newPosition + contentHeight ) / ( contentHeight - viewportHeight );
			// The horizontal position is reset to 0, and clamping keeps the result inside the
			// scroll range.
			sr.normalizedPosition = new Vector2( 0, Mathf.Clamp01( normalizedNewPosition ) );
		}
}
