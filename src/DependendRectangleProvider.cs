using UnityEngine;

/// <summary>
/// Receives its source's rectangle through Deliver while enabled.
/// </summary>
public class DependendRectangleProvider : RectangleProvider
{
	public RectangleProvider source;

	protected virtual void OnEnable()
	{
		if (source)
		{
			source.dependents += Deliver;
		}
	}

	protected virtual void OnDisable()
	{
		if (source)
		{
			source.dependents -= Deliver;
		}
	}
}
