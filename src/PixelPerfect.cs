/*
 * Sizes an orthographic camera so that one world unit spans _pixelPerMeter screen pixels. It
 * publishes the screen's extent in world units, centered on the camera's local position, to
 * RectangleProvider dependents. The static pixelPerMeter is the shared scale other components
 * divide by.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelPerfect : RectangleProvider
{
	public bool resize;

	public static float pixelPerMeter
	{
		get
		{
			if (instance)
			{
				return instance._pixelPerMeter;
			}
			// The found instance is cached so that later reads skip the scene search.
			instance = FindObjectOfType<PixelPerfect>();
			if (instance)
			{
				return instance._pixelPerMeter;
			}
			// With no PixelPerfect in the scene, Screen.dpi is used instead, but never below 100.
			return Mathf.Max(Screen.dpi, 100);
		}
	}

	private static PixelPerfect instance;
	
	private Camera _camera;
	public float _pixelPerMeter = 100;
	public float max = 200;
	
	private void Awake()
	{
		_camera = GetComponent<Camera>();

		if (resize)
		{
			// With resize set, the scale follows the device DPI, kept between 100 and max.
			_pixelPerMeter = Mathf.Clamp(Screen.dpi, 100, max);
		}
		
		rectangle = new Rect();
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	
	private void Update () 
	{
		Process();
	}	
	
	public override void Process()
	{
		// orthographicSize is half the vertical view, so a 1920-pixel height at 100 gives 9.6.
		var orthographicSize = 0.5f * Screen.height / _pixelPerMeter;
		
		if (_camera.orthographicSize != orthographicSize)
		{
			_camera.orthographicSize = orthographicSize;
		}
		
		rectangle.Set(0, 0, Screen.width / _pixelPerMeter, Screen.height / _pixelPerMeter);
		rectangle.center = transform.localPosition;
		Send(rectangle);
	}
}
