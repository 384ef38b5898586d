using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quadrant mode rules: every quadrant's point moves together, the dragged quadrant first. A point
/// over a target stays there; all of them over targets finish the level, a hazard restarts it.
/// </summary>
public class Rules : MonoBehaviour
{
	public static Rules instance { get; private set; }

	/// <summary>
	/// Empty means every Quadrant in the scene.
	/// </summary>
	public Quadrant[] quadrants;

	private Quadrant selected;
	private int lastDirection = -1;
	private bool done;
	/// <summary>
	/// Pad pushes wait here: a point cannot move while its connection's attachments are being read.
	/// </summary>
	private Queue<Point> pushes = new Queue<Point>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	Quadrant[] Quadrants
	{
		get
		{
			if (quadrants == null || quadrants.Length == 0)
			{
				quadrants = FindObjectsOfType<Quadrant>();
			}
			return quadrants;
		}
	}

	public void SelectQuadrant(Quadrant quadrant)
	{
		selected = quadrant;
	}

	public void MovePoint(int direction)
	{
		lastDirection = direction;
		if (selected)
		{
			Step(selected.point, direction);
		}
		foreach (Quadrant quadrant in Quadrants)
		{
			if (quadrant && quadrant != selected)
			{
				Step(quadrant.point, direction);
			}
		}
		Push();
	}

	/// <summary>
	/// Moves the point to its connection's neighbour that way, if there is one.
	/// </summary>
	void Step(Point point, int direction)
	{
		if (done || !point || point.over || direction < 0)
		{
			return;
		}
		Connection connection = point.currentConnection;
		int index = connection.FindNextConnectionIndex(direction);
		if (index >= 0)
		{
			point.MoveToConnection(connection.NextConnectionAtIndex(index));
		}
	}

	void Push()
	{
		while (pushes.Count > 0)
		{
			Step(pushes.Dequeue(), lastDirection);
		}
	}

	public void OverHazard(Point point)
	{
		if (done)
		{
			return;
		}
		done = true;
		Transition.Reload();
	}

	public void OverTarget(Point point)
	{
		if (done)
		{
			return;
		}
		foreach (Quadrant quadrant in Quadrants)
		{
			if (quadrant && quadrant.point && !quadrant.point.over)
			{
				return;
			}
		}
		done = true;
		// The same licence gate as NewRules.NextLevel.
		if (!GooglePlayLicencing.isOriginal)
		{
			return;
		}
		string next;
		if (PackageDataHelper.GetNextLevel(gameObject.scene.name, out next))
		{
			Transition.ChangeTo(next);
		}
	}

	public void OverPad(Pad pad)
	{
		if (pad.quadrant)
		{
			pushes.Enqueue(pad.quadrant.point);
		}
	}
}
