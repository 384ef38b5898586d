/*
 * Derives a rectangle from the source that keeps the source's centre and scales each axis by
 * percentage. For example, a 20x10 source with percentage (0.5, 1) gives a 10x10 rectangle on the
 * same centre.
 */
using UnityEngine;

namespace ZalbeVik.UI 
{
	[ExecuteInEditMode]
	public class Section : RectangleDependend
	{
		[SerializeField]
		Vector2 percentage = new Vector2(1, 1);

		protected override void UIHandler () 
		{
			Rect sourceRect = this.source.Rectangle;
			Vector2 center = sourceRect.center;
			rectangle.Set(0, 0, sourceRect.width * percentage.x, sourceRect.height * percentage.y);
			rectangle.center = center;
		}
	}
}
