/*
 * Scales the sprite uniformly so that it covers percent of the screen width, measured against the
 * sprite's pixel width and clamped to 0–1.
 */
using UnityEngine;

public class ScreenPercentage : MonoBehaviour
{
	public float percent;
	
	private SpriteRenderer _sprite;
	private Rect _bounds;
	private Transform _transform;
	
	private void Start()
	{
		_sprite = GetComponent<SpriteRenderer>();
		_bounds = _sprite.sprite.rect;
		_transform = transform;
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	
	private void Update () 
	{
		var screenWidth = Screen.width;
		var spriteWidth = _bounds.width;
		// Example: a 1080-pixel screen, percent 0.5 and a 1080-pixel-wide sprite give scale 0.5.
		_transform.localScale = Vector3.one * Mathf.Clamp01(screenWidth*percent/spriteWidth);
	}
}
