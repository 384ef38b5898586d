// Stand-in for the GoKit tween library (outside code): own code. Ease types and their functions.
using System;

public enum GoEaseType { Linear, QuadInOut }

public static class GoTweenUtils
{
	/// f(elapsed, start, change, duration), Penner style, not clamped.
	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType type)
	{
		switch (type) {
			case GoEaseType.QuadInOut: return QuadInOut;
			default: return Linear;
		}
	}

	static float Linear(float t, float b, float c, float d) { return c * t / d + b; }

	static float QuadInOut(float t, float b, float c, float d)
	{
		t /= d / 2;
		if (t < 1) return c / 2 * t * t + b;
		t--;
		return -c / 2 * (t * (t - 2) - 1) + b;
	}
}
