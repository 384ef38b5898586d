/*
 * Abstract base for scene transitions. The enabled instance registers itself as current and
 * subscribes to sceneLoaded. ChangeTo and Reload disable input and pass the scene name to
 * current.BeginTransitionTo, or load directly when no transition is registered. Once the new scene
 * loads, OnSceneLoaded restores the time scale, clears tweens, re-enables input and calls
 * EndTransition. Subclasses read the protected reload flag to choose between a reload and a plain
 * load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;

public abstract class Transition : MonoBehaviour
{
	public static Transition current { get; private set; }

	protected bool reload;

	protected virtual void OnEnable()
	{
		current = this;

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	protected virtual void OnDisable()
	{
		// Clears current even when another instance has since replaced it, which is why a subclass
		// guards this call.
		current = null;

		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	protected virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		Time.timeScale = 1f;
		Go.clearTweens();
		EnableInput();
		EndTransition();
	}

	protected void ReloadScene(string sceneName)
	{
		StartCoroutine(ReloadScene_Function(sceneName));
	}

	static IEnumerator ReloadScene_Function(string sceneName)
	{
		int sceneCount = SceneManager.sceneCount;

		// With one loaded scene, a Single-mode load replaces it; with several, only this scene is
		// unloaded and re-added additively, then made active again.
		if (sceneCount == 1)
		{
			yield return SceneManager.LoadSceneAsync(sceneName);
		}
		else
		{
			yield return SceneManager.UnloadSceneAsync(sceneName);
			yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
		}
	}

	public static void ChangeTo(Scene scene)
	{
		ChangeTo(scene.name);
	}

	public static void ChangeTo(string sceneName)
	{
		if (!current)
		{
			SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
		}
		else
		{
			DisableInput();
			current.BeginTransitionTo(sceneName);
		}
	}

	public static void Reload()
	{
		Go.clearTweens();

		string sceneName = SceneManager.GetActiveScene().name;
		
		if (!current)
		{
			CoroutinesMananger.Start(ReloadScene_Function(sceneName));
		}
		else
		{
			DisableInput();

			current.reload = true;
			current.BeginTransitionTo(sceneName);
		}
	}

	static void DisableInput()
	{
		CoroutinesMananger.Start(SetInputEnabled(false));
	}

	static void EnableInput()
	{
		CoroutinesMananger.Start(SetInputEnabled(true));
	}

	static IEnumerator SetInputEnabled(bool enable)
	{
		// The input state changes one frame after the call rather than at once.
		yield return null;
		foreach (var eventSystem in FindObjectsOfType<EventSystem>())
		{
			eventSystem.enabled = enable;
		}
		Input.enableInput = enable;
	}

	protected abstract void BeginTransitionTo(string sceneName);
	protected abstract void EndTransition();
}
