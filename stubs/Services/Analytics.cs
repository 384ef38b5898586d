// Stand-in for the analytics service (outside service): records and logs the events it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class Analytics
{
	/// The events sent since the last Engine.Reset, in order.
	internal static readonly List<(string type, string value)> events = new List<(string type, string value)>();

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init() { Engine.onReset += events.Clear; }

	public static void Event(string type, string value = null)
	{
		events.Add((type, value));
		Debug.Log(value == null ? "Analytics: " + type : "Analytics: " + type + " " + value);
	}
}

public static class AnalyticsEventTypes
{
	public const string EventPlayingNext = "playing_next";
	public const string EventPlayingRestart = "playing_restart";
	public const string EventPlayingGameover = "playing_gameover";
	public const string EventGameFinished = "game_finished";
}
