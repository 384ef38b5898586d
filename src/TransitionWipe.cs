/*
 * Wipe transition that persists across scene loads. On begin it shows the loading object, starts
 * the load or reload, captures the screen into the RawImage and triggers the Animator's Hold
 * state. After the scene loads, the base class calls EndTransition, which hides the loading
 * object, plays the wipe sound and triggers Wipe.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class TransitionWipe : Transition
{
	public float m_Angle = 20f;
	public float m_Radius = -0.3f;
	public float m_Softness = 0.27f;

	public GameObject loading;
	public RawImage image;
	public Shader shader;

	public AudioClip wipe;

	private int angleId;
	private int radiusId;
	private int softnessId;

	private Material material;
	private Animator animator;

	void Awake()
	{
		angleId = Shader.PropertyToID("_Angle");
		radiusId = Shader.PropertyToID("_Radius");
		softnessId = Shader.PropertyToID("_Softness");

		material = new Material(shader);

		image.material = material;

		animator = GetComponent<Animator>();

		DontDestroyOnLoad(gameObject);

		loading.SetActive(false);
	}

	void Update()
	{
		// Pushed every frame, so changes to these fields appear in the shader on the next frame.
		material.SetFloat(angleId, m_Angle);
		material.SetFloat(radiusId, m_Radius);
		material.SetFloat(softnessId, m_Softness);
	}

	protected override void BeginTransitionTo(string sceneName)
	{
		loading.SetActive(true);
		if (reload) {
			reload = false;
			ReloadScene(sceneName);
		} else {
			SceneManager.LoadSceneAsync(sceneName);
		}
		// The async load finishes on a later frame, so this capture still shows the outgoing
		// scene.
		image.texture = Screenshot.TakeSimpleShot();
		animator.SetTrigger("Hold");

	}

	protected override void EndTransition()
	{
		loading.SetActive(false);

		GetComponent<AudioSource>().PlayOneShot(wipe);

		animator.SetTrigger("Wipe");
	}
}
