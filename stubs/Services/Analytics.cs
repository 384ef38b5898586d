// Stand-in for the analytics service (outside service): logs the events it is sent.
using UnityEngine;

public static class Analytics
{
	public static void Event(string type, string value = null)
	{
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
