/*
 * Scales x and y by the screen size over a reference resolution; for example, 768x1024 against
 * 1536x2048 gives 0.5. It is applied once on mobile.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResizeBasedOnResolution : MonoBehaviour
{
	public Vector2 resolution = new Vector2(1536, 2048);
	
	private Transform _transform;
	
	private void Start()
	{
		_transform = transform;
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	
	private void Update () 
	{
		_transform.localScale = new Vector3(Screen.width / resolution.x, Screen.height / resolution.y, 1.0f);
	}
}
