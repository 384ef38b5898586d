/*
 * Base for components that hold a Rect and push it to subscribers through the dependents event;
 * subclasses change how the rectangle is built or transformed.
 */
using UnityEngine;
using System;

public class RectangleProvider : MonoBehaviour
{
	[NonSerialized]
	protected Rect rectangle;

	public event Action<Rect> dependents
	{
		add
		{
			// Removing before adding keeps any handler subscribed at most once, so repeated
			// subscriptions do not multiply calls.
			_dependents -= value;
			_dependents += value;
		}
		remove
		{
			_dependents -= value;
		}
	}
	protected event Action<Rect> _dependents;
	
	protected virtual bool NotDrawGizmos
	{
		get
		{
			return true;
		}
	}
	
	public virtual Rect Rectangle()
	{
		return rectangle;
	}
	
	public virtual void Process()
	{
		Send(rectangle);
	}

	protected virtual void Send(Rect value)
	{
		if (_dependents != null)
		{
			_dependents(value);
		}
	}
	
	/// <summary>
	/// The base Deliver forwards an incoming rectangle unchanged; overrides reshape it before
	/// sending.
	/// </summary>
	public virtual void Deliver(Rect value)
	{
		Send(value);
	}
}
