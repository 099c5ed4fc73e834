// Stand-in for Application: an Android phone on a network (the services' stand-ins answer as with no account); scene loads go through the host at the end of the frame.
using System;
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WP8Player = 20, BlackBerryPlayer = 22 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static string persistentDataPath { get { return UnityHost.PersistentDataPath; } }

		public static void LoadLevel(string name) { UnityHost.s_lLevelLoads.Add(Tuple.Create(name, false)); }
		public static void LoadLevelAdditive(string name) { UnityHost.s_lLevelLoads.Add(Tuple.Create(name, true)); }
		/// <summary>
		/// Only logs the URL here; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit()
		{
			UnityHost.QuitRequested = true;
			UnityHost.Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
	}
}
