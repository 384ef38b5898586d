/*
 * Sizes an orthographic camera so that a world area of bounds always fits inside the view,
 * whatever the aspect ratio. A recalculation goes through the inherited UIChanged when the screen
 * size or the local position changes. It publishes both the whole view rectangle and the bounds
 * rectangle, each centred on the camera.
 */
using UnityEngine;

namespace ZalbeVik.UI
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(Camera))]
	public class FixedFitScreen : RectangleSource 
	{
		public float ortho = 10.24f;
		/// <summary>
		/// A value of -1 never matches a screen size, so the first Update always recalculates.
		/// </summary>
		private int height = -1;
		private int width = -1;
		public Vector2 bounds = Vector2.one;
		private Vector3 position;

		[System.NonSerialized]
		private Rect _stage = new Rect();
		public Rect stage
		{
			get { return _stage; }
		}

		void Awake()
		{
			this.rectangle = new Rect();
			this._stage = new Rect();
		}

		void Update()
		{
			if (
				Screen.height == height &&
				Screen.width == width && 
				position == transform.localPosition
			)
			{
				return;
			}

			UIChanged();
			height = Screen.height;
			width = Screen.width;
			position = transform.localPosition;
		}

		public void Process()
		{
			UIChanged();
		}

		protected override void UIHandler()
		{
			Camera _camera = GetComponent<Camera>();
			
			// For example, with ortho 10.24 and aspect 0.5, h is 20.48 and w is 10.24. With bounds
			// of (16, 9), w is raised to 16 and h to 32. The height never drops below ortho times
			// 2.
			float h = ortho * 2;
			float w = h * _camera.aspect;
			w = Mathf.Max(bounds.x, w);
			h = w / _camera.aspect;

			// After the max above, w is at least bounds.x, so this branch runs only when the
			// height is too short. For example, ortho 5, aspect 2 and bounds (16, 30) give h=30
			// and w=60.
			if (w < bounds.x || h < bounds.y)
			{
				h = Mathf.Max(h, bounds.y);
				w = h * _camera.aspect;
			}

			_camera.orthographic = true;
			_camera.orthographicSize = h / 2;
			rectangle.Set(0, 0, w, h);
			rectangle.center = transform.position;

			_stage.Set(0, 0, bounds.x, bounds.y);
			_stage.center = rectangle.center;
		}
	}
}
