/// <summary>
/// Two section modes: unconstrained or clamped.
/// </summary>
public enum SectionMethod
{
	Unconstrained,
	Clamp,
}
