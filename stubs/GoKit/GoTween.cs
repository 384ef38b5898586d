// Stand-in for the GoKit tween library (outside code): real tweens, own code. Tweens, their config and properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AbstractGoTween
{
	public GoEaseType easeType;
	internal float duration, delay, elapsed;
	internal bool running, removed;
	bool reversed;
	Action<AbstractGoTween> onComplete;

	public void setOnCompleteHandler(Action<AbstractGoTween> handler) { onComplete = handler; }
	public void play() { running = true; }
	public void playForward() { reversed = false; play(); }
	public void playBackwards() { reversed = true; play(); }
	public void pause() { running = false; }
	public void destroy() { running = false; Go.remove(this); }

	/// Jumps to the end of the current direction; the tween stays in the list.
	public void complete()
	{
		delay = 0;
		elapsed = reversed ? 0 : duration;
		apply(reversed ? 0 : 1);
	}

	internal abstract bool targetGone { get; }
	protected abstract void apply(float fraction);

	internal void update(float deltaTime)
	{
		if (!running) return;
		if (delay > 0) {
			delay -= deltaTime;
			if (delay > 0) return;
			deltaTime = -delay;
			delay = 0;
		}
		elapsed = Mathf.Clamp(elapsed + (reversed ? -deltaTime : deltaTime), 0, duration);
		bool done = reversed ? elapsed <= 0 : elapsed >= duration;
		if (!done) {
			apply(GoTweenUtils.easeFunctionForType(easeType)(elapsed, 0, 1, duration));
			return;
		}
		apply(reversed ? 0 : 1);
		running = false;
		Go.remove(this);
		if (onComplete != null) onComplete(this);
	}
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly List<GoTweenProperty> properties;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		easeType = config.easeType;
		running = !config.paused;
		properties = new List<GoTweenProperty>(config.properties);
		foreach (var property in properties) property.prepare(target);
	}

	internal override bool targetGone {
		get { return target == null || (target is UnityEngine.Object o && o == null); }
	}

	protected override void apply(float fraction)
	{
		foreach (var property in properties) property.apply(target, fraction);
	}
}

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal float delay;
	internal GoEaseType easeType;
	internal bool paused;

	public GoTweenConfig positionPath(GoSpline path, bool orientToPath = false)
	{
		if (orientToPath) throw new NotSupportedException("orientToPath is not supported by this stand-in");
		properties.Add(new GoPathProperty("position", path));
		return this;
	}

	// Update is the only kind: tweens always run in the Go runner's Update.
	public GoTweenConfig setUpdateType(GoUpdateType type) { return this; }
	public GoTweenConfig setEaseType(GoEaseType type) { easeType = type; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig startPaused() { paused = true; return this; }
}

abstract class GoTweenProperty
{
	internal abstract void prepare(object target);
	/// fraction 0 is the start, 1 the end, applied exactly.
	internal abstract void apply(object target, float fraction);
}

/// A Vector3 property of the target, found by name, set to the point of the path at the fraction.
class GoPathProperty : GoTweenProperty
{
	readonly string name;
	readonly GoSpline path;
	PropertyInfo info;

	public GoPathProperty(string name, GoSpline path) { this.name = name; this.path = path; }

	internal override void prepare(object target)
	{
		info = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (info == null || info.PropertyType != typeof(Vector3))
			throw new ArgumentException("no Vector3 property '" + name + "' on " + target.GetType().Name);
	}

	internal override void apply(object target, float fraction) { info.SetValue(target, path.getPointOnPath(fraction)); }
}

/// A shader float of a material, from its value when the tween is made to the end value.
class GoMaterialFloatProperty : GoTweenProperty
{
	readonly string name;
	readonly float end;
	float start;

	public GoMaterialFloatProperty(string name, float end) { this.name = name; this.end = end; }

	internal override void prepare(object target) { start = ((Material)target).GetFloat(name); }

	internal override void apply(object target, float fraction)
	{
		((Material)target).SetFloat(name, fraction >= 1 ? end : fraction <= 0 ? start : start + (end - start) * fraction);
	}
}

public static class GoKitMaterialExtensions
{
	public static GoTween floatTo(this Material material, float duration, float endValue, string propertyName)
	{
		var config = new GoTweenConfig();
		config.properties.Add(new GoMaterialFloatProperty(propertyName, endValue));
		return Go.to(material, duration, config);
	}
}
