/*
 * Chooses the first sprite that fits within the screen width and half the screen height, or the
 * last sprite if none fits. The choice is redone only when the screen size changes, and only once
 * on mobile.
 */
using UnityEngine;

public class SwapByScreen : MonoBehaviour
{
	public enum SwapMethod
	{
		Width,		Height
	}
	
	public SwapMethod method;
	
	public Sprite[] sprites;
	
	private SpriteRenderer _sp;
	private Vector2 _screen;
	
	private void Start()
	{
		_sp = GetComponent<SpriteRenderer>();
		if (Application.isMobilePlatform)
		{
			Update();
			enabled = false;
		}
	}
	
	private void Update()
	{
		Vector2 screen = new Vector2(Screen.width, Screen.height);
		
		if (_screen == screen)
		{
			return;
		}
		_screen = screen;
		
		for (int i = 0 ; i < sprites.Length ; ++i)
		{
			// Example: on 1080x1920, a 1024x900 sprite fits because 900 ≤ 960; since the first fit
			// wins, array order decides among sprites that fit.
			if (Screen.width >= sprites[i].rect.width && Screen.height*0.5f >= sprites[i].rect.height)
			{
				_sp.sprite = sprites[i];
				return;
			}
		}
		// Throws if sprites is empty.
		_sp.sprite = sprites[sprites.Length-1];
	}
}
