/*
 * Constant build flags fixed to a complete mobile Android build, so checks against them fold at
 * compile time, and plataform reports Android on any device.
 */
using UnityEngine;

public static class TargetPlataform
{
		public const bool free = false;
		public const bool complete = true;
		public const bool standalone = false;
		public const bool mobile = true;
		public const bool android = true;
		public const bool ios = false;
		public const bool web = false;
		public const bool linux = false;
		public const bool macVersion = false;
		public static RuntimePlatform plataform => RuntimePlatform.Android;
}
