/*
 * Keeps a serialized sorting layer name and sorting order, and pushes them to the Renderer on the
 * same object. The renderer is looked up lazily and cached.
 */
using UnityEngine;

namespace ZalbeVik.UI
{
	public class Layer : MonoBehaviour
	{
		[SerializeField] protected int _sortingOrder;
		[SerializeField] protected string _sortingLayerName = "Default";

		private Renderer pvr_renderer;
		private Renderer _renderer
		{
			get
			{
				// Unity's overloaded null check also catches a destroyed renderer, so a
				// replacement is looked up again.
				if (pvr_renderer == null)
					pvr_renderer = GetComponent<Renderer>();

				return pvr_renderer;
			}
		}

		public string SortingLayerName
		{
			set
			{
				_sortingLayerName = value;
				if (_renderer != null)
					_renderer.sortingLayerName = value;
			}
			get { return _sortingLayerName; }
		}

		public int SortingOrder
		{
			set
			{
				// Without a renderer the value is still stored, so it can be applied once a
				// renderer exists.
				if (_renderer == null)
				{
					_sortingOrder = value;
				}
				else if (_renderer.sortingOrder != value)
				{
					_sortingOrder = value;
					_renderer.sortingOrder = value;
				}
			}
			get
			{
				// This reports the renderer's live value, so -1 means there is no renderer, not
				// the stored order.
				if (_renderer == null)
					return -1;
				
				return _renderer.sortingOrder;
			}
		}

		protected void Awake()
		{
			// Awake pushes only the order. The layer name reaches the renderer only through its
			// setter.
			this.SortingOrder = this._sortingOrder;
		}
	}
}
