/*
 * Derives a sub-rectangle from the source provider's rectangle. Its size is the source's size
 * times percentage, optionally clamped to minimum and maximum, and it is placed inside the source
 * by anchor. Process pulls from the source, while Deliver handles any rectangle handed in; both
 * end by sending the result to dependents.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Section : DependendRectangleProvider
{
	public SectionMethod method;

	public Vector2 percentage = new Vector2(1, 1);
	public AnchorType anchor = AnchorType.MiddleCenter;
	public Vector2 maximum = new Vector2(float.MaxValue, float.MaxValue);
	public Vector2 minimum = new Vector2(float.MinValue, float.MinValue);

	private void Awake()
	{
		if (source != null)
		{
			Process();
		}
	}
	
	public override void Process()
	{
		if (source == null)
		{
			// Without a source, a zero-size rectangle at the origin is processed.
			Deliver(new Rect(0, 0, 0, 0));
		}
		else
		{
			Deliver(source.Rectangle());
		}
	}
	
	public override void Deliver(Rect value)
	{
		// Placement starts from the source's center, so MiddleCenter needs no adjustment.
		var position = value.center;
		switch (method)
		{
		case SectionMethod.Unconstrained:
			rectangle.height= value.height * percentage.y;
			rectangle.width = value.width  * percentage.x;
			break;
			
		case SectionMethod.Clamp:
			// Example: a source 10.8 wide at percentage 0.5 with maximum x 4 gives a width of 4.
			rectangle.height= Mathf.Clamp(value.height * percentage.y, minimum.y, maximum.y);
			rectangle.width = Mathf.Clamp(value.width  * percentage.x, minimum.x, maximum.x);
			break;
		}
		switch (anchor)
		{
		case AnchorType.MiddleCenter:
			break;

		case AnchorType.LowerCenter:
			// The center is moved up by half the new height, so the bottom edges line up.
			position.y = value.yMin + rectangle.height * 0.5f;
			break;

		case AnchorType.MiddleRight:
			position.x = value.xMax - rectangle.width * 0.5f;
			break;
			
		case AnchorType.UpperCenter:
			position.y = value.yMax - rectangle.height * 0.5f;
			break;
			
		// Any other anchor leaves the rectangle centered on the source and logs a warning.
		default:
			Debug.LogWarning("Not implemented");
			break;
		}
		rectangle.center = position;
		
		Send(rectangle);
	}
}
