// Stand-in for Control Freak 2's input (ControlFreak2.CF2Input): the device is what the start holds,
// presses for one frame or releases. Buttons and keys (by KeyCode name) share one set.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
	public static class CF2Input
	{
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pressed = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetButton(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }

		/// <summary>Stand-in only: down for the next frame, then released.</summary>
		public static void Press(string name)
		{
			Hold(name);
			pressed.Add(name);
		}

		/// <summary>Stand-in only: down for the next frame, then held until released.</summary>
		public static void Hold(string name)
		{
			if (held.Add(name))
				down.Add(name);
		}

		/// <summary>Stand-in only.</summary>
		public static void Release(string name) { held.Remove(name); }

		/// <summary>Stand-in only.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame()
		{
			down.Clear();
			held.ExceptWith(pressed);
			pressed.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			axes.Clear();
			EndFrame();
		}
	}
}
