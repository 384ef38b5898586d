/*
 * Names what can be read from a rectangle: nine points, four edges, size values.
 */
namespace ZalbeVik.UI
{
	public enum RectangleValueType
	{
		TopLeft,	TopCenter,		TopRight,
		CenterLeft,	CenterVector,	CenterRight,
		BottomLeft,	BottomCenter,	BottomRight,
		Top,		Bottom,			Left,		Right,
		SizeVector,	Width,			Height,
	}
}
