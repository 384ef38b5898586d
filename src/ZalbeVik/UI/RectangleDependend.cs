using UnityEngine;

namespace ZalbeVik.UI
{
	/// <summary>
	/// Rebuilds itself whenever its source changes, while enabled.
	/// </summary>
	public abstract class RectangleDependend : RectangleSource
	{
		public RectangleSource source;

		protected virtual void OnEnable()
		{
			if (source)
			{
				source.UIChangedEvent += UIChanged;
			}
		}

		protected virtual void OnDisable()
		{
			if (source)
			{
				source.UIChangedEvent -= UIChanged;
			}
		}
	}
}
