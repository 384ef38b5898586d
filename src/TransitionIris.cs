/*
 * Iris transition that persists across scene loads by animating a shader float on a full-screen
 * RawImage between 0.7072 (open) and 0 (closed) in unscaled time. BeginTransitionTo shows the
 * image, plays the close sound and animates towards 0. When Interpolate reaches its target,
 * OnFinished loads or reloads the scene. The base sceneLoaded handler then calls EndTransition,
 * which reopens the iris after a 0.2 s delay, and OnFinished hides the image once it is fully
 * open. Registration as current happens half a second after enabling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class TransitionIris : Transition
{
		public RawImage image;
		public Shader shader;
		public string property;
		public float duration;

		public bool preserveAspect;

		public AudioClip open;
		public AudioClip close;

		public Color irisColor = Color.black;

		Material material;

		int propertyId;

		float value;
		float target;

		bool closing;

		string sceneName;

		void Awake()
		{
			DontDestroyOnLoad(gameObject);

			value = 0.7072f;
			target = 0.7072f;

			propertyId = Shader.PropertyToID(property);
			material = new Material(shader);
			material.SetFloat(propertyId, value);

			image.material = material;
			image.enabled = true;

			// Stays hidden until a transition begins, with the material already holding the open
			// value.
			image.gameObject.SetActive(false);

			if (preserveAspect)
				PreserveAspect();
		}

		IEnumerator Interpolate(float startDelay = 0f)
		{
			if (preserveAspect)
			{
				PreserveAspect();
			}

			if (startDelay > 0f)
				yield return new WaitForSecondsRealtime(startDelay);
			else
				yield return null;

			while (true)
			{
				// The step is unscaledDeltaTime / duration, so timeScale has no effect; with
				// duration 1 a full 0.7072 sweep takes about 0.71 s, and a duration of 0 gives an
				// infinite step that reaches the target in one frame.
				value = Mathf.MoveTowards(value, target, Time.unscaledDeltaTime / duration);
				material.SetFloat(propertyId, value);

				// MoveTowards returns exactly target on arrival, so this equality ends the loop.
				if (value == target)
				{
					OnFinished();
					break;
				}

				yield return null;
			}
		}

		void Update()
		{
			if (preserveAspect)
				PreserveAspect();
		}

		void OnFinished()
		{
			if (closing)
			{
				if (reload)
				{
					reload = false;
					ReloadScene(sceneName);
				} else {
					SceneManager.LoadSceneAsync(sceneName);
				}
			}
			else
				image.gameObject.SetActive(false);
		}

		void PreserveAspect()
		{
			// Enlarges the image along the shorter screen axis by the screen ratio; a 1080x1920
			// portrait screen gives an x scale of about 1.78.
			if (Screen.height > Screen.width)
				image.transform.localScale = new Vector3((float)Screen.height / Screen.width, 1, 1);
			else
				image.transform.localScale = new Vector3(1, (float)Screen.width / Screen.height, 1);
		}

		protected override void OnEnable()
		{
			StartCoroutine(OnEnabled_Delayed());
		}

		IEnumerator OnEnabled_Delayed()
		{
			// WaitForSeconds runs on scaled time, so with timeScale at 0 registration waits until
			// time runs again.
			yield return new WaitForSeconds(0.5f);
			base.OnEnable();
		}


		protected override void OnDisable()
		{
			// Skips the base cleanup when this instance is not current, for example if it was
			// disabled within the half-second delay, so another transition's registration stays
			// intact.
			if (Transition.current != this)
			{
				return;
			}

			base.OnDisable();
		}

		protected override void BeginTransitionTo(string sceneName)
		{
			value = 0.7072f;
			target = 0f;
			closing = true;

			image.gameObject.SetActive(true);

			this.sceneName = sceneName;
			StartCoroutine(Interpolate());

			GetComponent<AudioSource>().PlayOneShot(close);

			material.SetColor("_Color", irisColor);
		}

		protected override void EndTransition()
		{
			value = 0f;
			target = 0.7072f;
			closing = false;

			StartCoroutine(Interpolate(0.2f));

			GetComponent<AudioSource>().PlayOneShot(open);
		}
}
