/// <summary>
/// Nine anchors in a three-by-three grid, read row by row from the top.
/// </summary>
public enum AnchorType
{
	UpperLeft,		UpperCenter,		UpperRight,
	MiddleLeft,		MiddleCenter,		MiddleRight,
	LowerLeft,		LowerCenter,		LowerRight,
}
