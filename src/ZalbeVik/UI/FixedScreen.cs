/*
 * Publishes the full view of an orthographic camera as a rectangle centred on the local origin. It
 * recalculates when the screen size or the camera's orthographic size changes. In the editor it
 * draws the view, together with bleed and margin boxes whose widths are fractions of the view
 * height.
 */
using UnityEngine;

namespace ZalbeVik.UI 
{
	[ExecuteInEditMode]
	public class FixedScreen : RectangleSource 
	{
		/// <summary>
		/// The -1 starting values can't equal real sizes, so the first Update always recalculates.
		/// </summary>
		private float width = -1;
		private float height = -1;
		private float ortho = -1;

		[SerializeField]
		float debugDepth = 0;

		[SerializeField]
		[Tooltip("Simple use the reciprocate (1 / bleed) to change between portrat and landscape mode. Plase do this in both bleed and margin")]
		float bleed = 0.75f;

		[SerializeField]
		[Tooltip("Simple use the reciprocate (1 / margin) to change between portrat and landscape mode. Plase do this in both bleed and margin")]
		float margin = 0.5f;

		private void Update() 
		{
			if (width == Screen.width && height == Screen.height && ortho == GetComponent<Camera>().orthographicSize)
			{
				return;
			}

			UIChanged();
			ortho = GetComponent<Camera>().orthographicSize;
			width = Screen.width;
			height = Screen.height;
		}

	    protected override void UIHandler()
		{
			Camera camera = GetComponent<Camera>();
			// For example, orthographicSize 5 at aspect 16:9 gives h=10, w≈17.78 and the rectangle
			// (-8.89, -5, 17.78, 10).
			float h = camera.orthographicSize * 2;
			Vector2 s = new Vector2(h * camera.aspect, h);
			rectangle.Set(s.x * -0.5f, s.y * -0.5f, s.x, s.y);
		}

		private void OnDrawGizmos()
		{
			Camera camera = GetComponent<Camera>();
			float h = camera.orthographicSize * 2;

			Vector3 center = transform.position;
			// debugDepth only moves the gizmos along z, so they can be drawn in front of or behind
			// the scene content.
			center.z = debugDepth;
			Gizmos.matrix = Matrix4x4.TRS(center, transform.rotation, Vector3.one);
			Gizmos.color = Color.gray;
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(h * camera.aspect, h, 0));
			
			Gizmos.color = Color.magenta;
			// The box width is height times bleed, so bleed 0.75 with h=10 draws a box 7.5 wide.
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(h * bleed, h, 0));

			Gizmos.color = Color.cyan;	
			Gizmos.DrawWireCube(Vector3.zero, new Vector3(h * margin, h, 0));
		}
	}
}
