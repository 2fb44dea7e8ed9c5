// Stands in for the Unity engine: Time (game time advanced by Engine.Frame), Input (keys pressed by Engine.PressKey) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Engine.now; } }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		// True during the one frame after Engine.PressKey(key).
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum KeyCode
	{
		Escape = 27,
	}
}
