/*
 * Sets local scale to a quarter of the screen's pixel width and height, with z at 1; for example,
 * 1080x1920 gives (270, 480, 1). It is reapplied only on size changes, and only once on mobile.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FillScreen : MonoBehaviour
{	
	private Vector3 _screen;
	private Transform _target;
	
	private void Start()
	{
		_target = transform;
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	
	private void Update () 
	{
		Vector3 animationScale = new Vector3(Screen.width, Screen.height, 4) * 0.25f;

		if (_screen == animationScale)
		{
			return;
		}
		_screen = animationScale;
		
		_target.localScale = animationScale;
	}
}
