/*
 * Scales the object uniformly by pixelsPerMeter over the global pixel-per-meter value; for
 * example, 100 / 200 gives 0.5. On mobile this is applied once.
 */
using UnityEngine;

public class DpiScale : MonoBehaviour
{
	private Transform _transform;
	public float pixelsPerMeter = 100;
	
	private void Start()
	{
		_transform = transform;
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	private void Update()
	{
		_transform.localScale = Vector3.one * (pixelsPerMeter / PixelPerfect.pixelPerMeter);
	}
}
