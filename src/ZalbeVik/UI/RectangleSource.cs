/*
 * Keeps a UI rectangle: UIChanged has the subclass rebuild it in UIHandler, then raises
 * UIChangedEvent so subscribed dependents rebuild from the new value.
 */
using System;
using UnityEngine;

namespace ZalbeVik.UI
{
	public abstract class RectangleSource : MonoBehaviour
	{
		[NonSerialized]
		protected Rect rectangle;

		public event Action UIChangedEvent;

		public virtual Rect Rectangle
		{
			get { return rectangle; }
		}

		/// <summary>
		/// Rebuilds the rectangle, then tells the dependents.
		/// </summary>
		public void UIChanged()
		{
			UIHandler();
			if (UIChangedEvent != null)
			{
				UIChangedEvent();
			}
		}

		protected abstract void UIHandler();
	}
}
