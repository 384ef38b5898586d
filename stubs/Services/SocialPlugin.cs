// Stand-in for the native social/store plugin (outside service): records and logs what it is asked.
using System.Collections.Generic;
using UnityEngine;

public static class SocialPlugin
{
	/// The requests made since the last Engine.Reset, e.g. "Rate", "OpenStoreDetails com.example.game".
	internal static readonly List<string> calls = new List<string>();

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init() { Engine.onReset += calls.Clear; }

	public static void Rate() { Record("Rate"); }

	public static void OpenStoreDetails(string bundleId) { Record("OpenStoreDetails " + bundleId); }

	static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("SocialPlugin: " + call);
	}
}

public static class SocialPluginConfig
{
	public static string playStoreBundleId = "com.example.game";
}
