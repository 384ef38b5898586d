/*
 * Renders a camera into an offscreen render texture, copies the pixels into a Texture2D and can
 * show the result as a sprite on a UI Image. TakeShot starts the coroutine. The coroutine waits
 * for the end of the frame, sizes the target from the screen or from the width and height fields
 * times the scale, and destroys the previous texture and sprite before replacing them.
 * TakeSimpleShot does the same at once for the first camera found and returns a new texture that
 * the caller must destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Screenshot : MonoBehaviour
{
	public Texture2D Shot{ get; private set; }

	public bool m_UseScreenSize;
	public int m_Width = 256;
	public int m_Height = 256;
	public float m_ResolutionScale = 1f;
	public Camera m_Camera;
	public Image m_SetImage;

	Sprite m_Sprite;

	private bool m_TakeShot;

	private void Start()
	{
		if (!m_Camera)
		{
			m_Camera = Camera.main;
		}
		if (m_SetImage)
		{
			m_SetImage.enabled = false;
		}
	}

	public IEnumerator TakeShotCoroutine()
	{
		// Called again so the camera fallback and the hidden image are in place even if the
		// coroutine runs before Unity's own Start call.
		Start();
		yield return new WaitForEndOfFrame();
		m_TakeShot = true;
		if (m_TakeShot)
		{
			if (m_UseScreenSize)
			{
				m_Width = Screen.width;
				m_Height = Screen.height;
			}

			// The scale is applied after the screen size, so a 1920x1080 screen with scale 0.5
			// gives 960x540, and the cast truncates any fraction.
			int finalHeight = (int)(m_Height * m_ResolutionScale);
			int finalWidth = (int)(m_Width * m_ResolutionScale);
			RenderTexture rt = new RenderTexture(finalWidth, finalHeight, 24);
			m_Camera.targetTexture = rt;
			if (Shot)
			{
				Destroy(Shot);
			}
			Shot = new Texture2D(finalWidth, finalHeight, TextureFormat.RGB24, false);
			m_Camera.Render();
			// ReadPixels reads from the active render texture, so that texture must be set after
			// Render and before the copy.
			RenderTexture.active = rt;
			Shot.ReadPixels(new Rect(0, 0, finalWidth, finalHeight), 0, 0);
			Shot.Apply();
			m_Camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			if (m_SetImage)
			{
				// Get rid if old sprite
				if (m_Sprite)
				{
					Destroy(m_Sprite);
				}
				m_Sprite = Sprite.Create(Shot, new Rect(0.0f, 0.0f, finalWidth, finalHeight), Vector2.zero, 100.0f);
				m_SetImage.sprite = m_Sprite;
				
			}

			m_TakeShot = false;

			if (m_SetImage)
			{
				m_SetImage.enabled = true;
			}
		}
	}

	/// <summary>
	/// Render screenshot from camera.
	/// </summary>
	[ContextMenu("Take Shot")]
	public void TakeShot()
	{
		StartCoroutine(TakeShotCoroutine());
	}

	/// <summary>
	/// Renders the first found camera into a Texture2D.
	/// </summary>
	/// <returns>The simple shot.</returns>
	public static Texture2D TakeSimpleShot(float resScale = 2f)
	{
		var camera = FindObjectOfType<Camera>();
		int resWidth = (int)(Screen.width * resScale);
		int resHeight = (int)(Screen.height * resScale);
		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		camera.targetTexture = rt;
		     

		Texture2D image = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

		camera.Render();
		RenderTexture.active = rt;
		image.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		image.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate(rt);          

		return image;
	}
}
