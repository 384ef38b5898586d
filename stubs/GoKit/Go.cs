// Stand-in for the GoKit tween library (outside code): real tweens, own code. The hidden runner and the tween list.
using System.Collections.Generic;
using UnityEngine;

public enum GoUpdateType { Update }

public class Go : MonoBehaviour
{
	static Go instance;
	internal static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		Engine.onReset += () => {
			clearTweens();
			if (instance) DestroyImmediate(instance.gameObject);
			instance = null;
		};
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		if (!instance) {
			var go = new GameObject("Go");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Go>();
		}
		tweens.Add(tween);
		return tween;
	}

	public static void clearTweens()
	{
		foreach (var tween in tweens) tween.removed = true;
		tweens.Clear();
	}

	internal static void remove(AbstractGoTween tween)
	{
		tween.removed = true;
		tweens.Remove(tween);
	}

	void Update()
	{
		// A snapshot: complete handlers may start, destroy or clear tweens.
		foreach (var tween in tweens.ToArray()) {
			if (tween.removed) continue;
			if (tween.targetGone) remove(tween);
			else tween.update(Time.deltaTime);
		}
	}
}
