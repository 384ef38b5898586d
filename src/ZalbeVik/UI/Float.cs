/*
 * Publishes a fixed width-by-height rectangle around the local origin, placed by the anchor. It is
 * calculated at Start and then every frame while running inside the editor, so edits in the
 * inspector show at once.
 */
using UnityEngine;

namespace ZalbeVik.UI 
{	
	[ExecuteInEditMode]
	public class Float : RectangleSource 
	{
	
		[SerializeField]
		float width;

		[SerializeField]
		float height;

		[SerializeField]
		AnchorType anchor = AnchorType.MiddleCenter;

		void Start()
		{
			UIChanged();
		}

		// Update is called once per frame
		void Update () 
		{
			if (!Application.isEditor)
				return;

			UIChanged();
		}

		protected override void UIHandler()
		{
			Vector2 offset = Vector2.zero;
			rectangle = new Rect(0, 0, width, height);

			switch(anchor)
			{
				case AnchorType.MiddleCenter: break;
				case AnchorType.LowerCenter:
				// For example, with height 4 the centre moves to (0, -2), so the rectangle spans y
				// from -4 to 0.
				offset.y -= rectangle.height * 0.5f;
				break;
				// Any other anchor logs a warning and keeps the rectangle centred.
				default: Debug.LogWarning("Not implemented"); break;
			}

			rectangle.center = offset;
		}
	}
}
