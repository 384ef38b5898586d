/*
 * Fades a full-screen RawImage in, loads the next scene, then fades the image out again, and the
 * object persists across scene loads. BeginTransitionTo moves alpha from 0 to 1 and sets closing,
 * so OnFinished loads the stored scene, or reloads it when reload is set. EndTransition moves
 * alpha back to 0 after a short real-time delay, and OnFinished then hides the image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class TransitionFade : Transition
{
    public float duration = 2;
    public RawImage image;
    public AudioClip fadeSound;

    private float value;
    private float target;
    private bool closing;

    private string sceneName;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        image.enabled = true;
        image.gameObject.SetActive(false);
    }

    System.Collections.IEnumerator Interpolate(float startDelay = 0)
    {
        if (startDelay > 0)
        {
            yield return new WaitForSecondsRealtime(startDelay);
        }
        else
        {
            yield return null;
        }

        Color color = image.color;

        while (true)
        {
            // Each step is unscaled time divided by duration, so with a duration of 2 alpha
            // changes by 0.5 per second even when timeScale is zero. MoveTowards lands exactly on
            // target, which lets the equality check end the loop.
            value = color.a = Mathf.MoveTowards(value, target, Time.unscaledDeltaTime / duration);
            image.color = color;
            if (value == target)
            {
                OnFinished();
                break;
            }
            yield return null;
        }
    }

    public void OnFinished()
    {
        if (closing)
        {
            if (reload)
            {
                reload = false;
                ReloadScene(sceneName);
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(this.sceneName);
            }
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        // The base enable logic is delayed by half a second of scaled time.
        StartCoroutine(OnEnabled_Delayed());
    }

    protected override void OnDisable()
    {
        // Only the current instance runs the base disable logic.
        if (current != this)
        {
            return;
        }
        base.OnDisable();
    }

    protected override void BeginTransitionTo(string sceneName)
    {
        value = 0f;
        target = 1f;
        closing = true;

        image.gameObject.SetActive(true);

        this.sceneName = sceneName;
        StartCoroutine(Interpolate(0));
        if (fadeSound)
        {
            GetComponent<AudioSource>().PlayOneShot(fadeSound);
        }
    }

    protected override void EndTransition()
    {
        closing = false;
        value = 1f;
        target = 0f;
        StartCoroutine(Interpolate(0.2f));
        if (fadeSound)
        {
            GetComponent<AudioSource>().PlayOneShot(fadeSound);
        }
    }

    System.Collections.IEnumerator OnEnabled_Delayed()
    {
        yield return new WaitForSeconds(0.5f);
        base.OnEnable();
    }
}
