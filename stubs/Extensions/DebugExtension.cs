// Stand-in for DebugExtension (outside editor gizmo helper): draws its shapes through Gizmos.DrawLine, own code.
using UnityEngine;

public static class DebugExtension
{
	/// Three axis-aligned crossing lines of length 2 * scale.
	public static void DrawPoint(Vector3 position, Color color, float scale = 1f)
	{
		Color old = Gizmos.color;
		Gizmos.color = color;
		Gizmos.DrawLine(position + Vector3.right * scale, position - Vector3.right * scale);
		Gizmos.DrawLine(position + Vector3.up * scale, position - Vector3.up * scale);
		Gizmos.DrawLine(position + Vector3.forward * scale, position - Vector3.forward * scale);
		Gizmos.color = old;
	}

	/// A circle around position in the plane whose normal is up.
	public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius = 1f)
	{
		const int segments = 36;
		Vector3 normal = up.normalized;
		Vector3 side = Vector3.Cross(normal, Mathf.Abs(normal.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
		Vector3 other = Vector3.Cross(normal, side);
		Color old = Gizmos.color;
		Gizmos.color = color;
		Vector3 last = position + side * radius;
		for (int i = 1; i <= segments; i++) {
			float angle = i * 2 * Mathf.PI / segments;
			Vector3 next = position + (side * Mathf.Cos(angle) + other * Mathf.Sin(angle)) * radius;
			Gizmos.DrawLine(last, next);
			last = next;
		}
		Gizmos.color = old;
	}
}
