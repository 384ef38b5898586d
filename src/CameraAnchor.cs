/*
 * Places the object's local position at one of nine screen anchor points, in world units, and adds
 * a pixel offset converted to world units. Half the screen size in world units is derived from
 * PixelPerfect.pixelPerMeter, and the position is recomputed only when that value changes. The
 * object's z is kept. On mobile platforms it runs once at Start and then disables itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraAnchor : MonoBehaviour
{
	public enum AnchorType
	{
		UpperLeft,		UpperCenter,		UpperRight,
		MiddleLeft,		MiddleCenter,		MiddleRight,
		LowerLeft,		LowerCenter,		LowerRight,
	}
	
	public AnchorType type;
	public Vector2 pixelOffset;

	private Vector2 _screen;
	private Vector3 _position;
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
		// Half the screen in world units: a 1080x1920 screen at 100 pixels per meter gives (5.4,
		// 9.6).
		Vector2 screenHalf = new Vector2(Screen.width, Screen.height) / (PixelPerfect.pixelPerMeter * 2);

		// Skipping when the size is unchanged also means a new type or pixelOffset is applied only
		// on the next screen size change.
		if (_screen == screenHalf)
		{
			return;
		}
		_screen = screenHalf;
		
		// Worked case: offset (20, -10) px at 100 gives (0.2, -0.1); UpperLeft on 1080x1920 then
		// yields (-5.2, 9.5).
		_position = pixelOffset / PixelPerfect.pixelPerMeter;
		
		switch (type)
		{
		case AnchorType.UpperLeft:
		case AnchorType.UpperCenter:
		case AnchorType.UpperRight:
			_position.y += _screen.y;
			break;
			
		case AnchorType.MiddleLeft:
		case AnchorType.MiddleCenter:
		case AnchorType.MiddleRight:
			_position.y +=  0;
			break;
			
		case AnchorType.LowerLeft:
		case AnchorType.LowerCenter:
		case AnchorType.LowerRight:
			_position.y += -_screen.y;
			break;
		default:
			break;
		}
		switch (type)
		{
		case AnchorType.UpperLeft:
		case AnchorType.MiddleLeft:
		case AnchorType.LowerLeft:
			_position.x += -_screen.x;
			break;
			
		case AnchorType.UpperCenter:
		case AnchorType.MiddleCenter:
		case AnchorType.LowerCenter:
			_position.x +=  0;
			break;
			
		case AnchorType.UpperRight:
		case AnchorType.MiddleRight:
		case AnchorType.LowerRight:
			_position.x +=  _screen.x;
			break;
		default:
			break;
		}
		
		// The current z is copied back so that only x and y are driven by the anchor.
		_position.z = _target.localPosition.z;
		
		_target.localPosition = _position;
	}
}
