/*
 * A rectangle source that forwards another source's rectangle, chosen by a subclass in GetSource.
 * While enabled, it relays that source's change events as its own UIChanged.
 */
using UnityEngine;

namespace ZalbeVik.UI 
{
	[ExecuteInEditMode]
	public abstract class RectSourceAlias : RectangleSource
	{
		protected RectangleSource alias;

		/// <summary>
		/// Subclasses set alias here. It runs on every Rectangle read and on each enable, disable
		/// and destroy.
		/// </summary>
		protected abstract void GetSource();

		public override Rect Rectangle
		{
			get
			{
				GetSource();
				if (alias)
				{
					return alias.Rectangle;
				}

				// When no alias is found, the rectangle falls back to this component's own
				// rectangle.
				return rectangle;
			}
		}

		protected override void UIHandler()
		{
			//Not used
		}


		void OnEnable()
		{
			GetSource();
			if (alias && alias != this)
			{
				alias.UIChangedEvent += UIChanged;
			}
		}

		void OnDisable()
		{
			GetSource();
			if (alias && alias != this)
			{
				alias.UIChangedEvent -= UIChanged;
			}
		}

		void OnDestroy()
		{
			GetSource();
			if (alias && alias != this)
			{
				alias.UIChangedEvent -= UIChanged;
			}
		}
	}
}
