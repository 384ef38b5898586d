// Stand-in for the GoKit tween library (outside code): own code. GoSpline as the polyline through its nodes, by arc length.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	readonly Vector3[] nodes;
	readonly float[] distances; // arc length from the first node to each node

	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		if (!useStraightLines) throw new NotSupportedException("only straight-line paths are supported by this stand-in");
		if (nodes.Count == 0) throw new ArgumentException("a path needs at least one node");
		this.nodes = nodes.ToArray();
		distances = new float[this.nodes.Length];
		for (int i = 1; i < this.nodes.Length; i++)
			distances[i] = distances[i - 1] + Vector3.Distance(this.nodes[i - 1], this.nodes[i]);
	}

	float pathLength { get { return distances[distances.Length - 1]; } }

	/// The point at fraction t (0..1) of the path's length.
	public Vector3 getPointOnPath(float t)
	{
		int last = nodes.Length - 1;
		if (t <= 0 || pathLength <= 0) return nodes[0];
		if (t >= 1) return nodes[last];
		float distance = t * pathLength;
		int i = 1;
		while (i < last && distances[i] < distance) i++;
		float segment = distances[i] - distances[i - 1];
		return segment <= 0 ? nodes[i] : Vector3.Lerp(nodes[i - 1], nodes[i], (distance - distances[i - 1]) / segment);
	}
}
