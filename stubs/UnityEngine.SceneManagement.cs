// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and events (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Stand-in only: the scenes' builders by build index, registered by the start.</summary>
		public static List<Action> scenes = new List<Action>();

		// Replaces the scene; objects marked DontDestroyOnLoad stay.
		public static void LoadScene(int sceneBuildIndex) { Engine.Load(scenes[sceneBuildIndex]); }
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent<T0> { }
}
