/*
 * Samples the serialized gradient at m_Steps evenly spaced points into a one-pixel-high texture,
 * wraps it in a sprite and assigns that sprite to the required SpriteRenderer. Rebuild runs from
 * Start, in the editor too, and first calls Clear, so each rebuild destroys the previous sprite
 * and texture instead of piling them up. OnDestroy clears them again, and Reset installs an opaque
 * red-to-green default.
 */
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode, RequireComponent(typeof(SpriteRenderer))]
public class GradientSprite : MonoBehaviour {
	private Sprite m_Sprite;
	private Texture2D m_Texture;

	[SerializeField]
	private Gradient m_Gradient;
	
	[Delayed, SerializeField]
	private int m_Steps = 256;

	private bool isDirty = false;

	void Reset() {
		Clear();
		m_Gradient = new Gradient();
		var colors = new GradientColorKey[2];
		colors[0].color = Color.red;
		colors[0].time = 0;
		colors[1].color = Color.green;
		colors[1].time = 1;

		var alpha = new GradientAlphaKey[1];
		alpha[0].alpha = 1;
		alpha[0].time = 0;

		m_Gradient.colorKeys = colors;
		m_Gradient.alphaKeys = alpha;
		m_Steps = 256;
	}

	void Start() {
		Rebuild();
	}

	void OnDestroy() {
		Clear();
	}

	public void Rebuild() {
		Clear();

		m_Texture = new Texture2D(m_Steps, 1, TextureFormat.ARGB32, false);
		m_Texture.wrapMode = TextureWrapMode.Clamp;
		m_Texture.hideFlags = HideFlags.HideAndDontSave;

		var colors = new Color32[m_Steps];
		for (int i=0; i<m_Steps; ++i) {
			// t is i / m_Steps, so samples run from 0 to (m_Steps - 1) / m_Steps; with 256 steps
			// the last pixel uses t ≈ 0.996, not 1.
			float t = (float)i / m_Steps;
			colors[i] = m_Gradient.Evaluate(t);
		}

		m_Texture.SetPixels32(colors);
		m_Texture.Apply();

		m_Sprite = Sprite.Create(m_Texture, new Rect(0, 0, m_Steps, 1), Vector2.one * 0.5f);
		m_Sprite.hideFlags = HideFlags.HideAndDontSave;

		var spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = m_Sprite;
	}

	public void Clear() {
		if (m_Sprite) {
			DestroyImmediate(m_Sprite);
		}

		if (m_Texture) {
			DestroyImmediate(m_Texture);
		}
	}
}
