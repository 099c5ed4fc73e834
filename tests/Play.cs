// What the tests share: the phone started from Boot with progress saved before it, the player's typed commands, and time stepped
// until a state is reached.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public static class Play
{
	// Boot, then the main menu, on a phone with these PlayerPrefs saved before the start (pairs of key and int or string value)
	public static void Start(params object[] aoPrefs)
	{
		// The prefs file is set on the host before any pair is written, so the pairs go into this
		// test's fresh file.
		string sPrefs = BootTests.NewPrefsFile();
		UnityHost.PlayerPrefsFile = sPrefs;
		// Pairs are read two at a time; a trailing key with no value is ignored.
		for (int i = 0; i + 1 < aoPrefs.Length; i += 2)
		{
			// A string value is stored as a string; any other value is unboxed as int, so a long
			// or float value throws InvalidCastException.
			if (aoPrefs[i + 1] is string) PlayerPrefs.SetString((string)aoPrefs[i], (string)aoPrefs[i + 1]);
			else PlayerPrefs.SetInt((string)aoPrefs[i], (int)aoPrefs[i + 1]);
		}
		// Saved to the file before the host starts from it.
		PlayerPrefs.Save();
		Host.Start(sPrefs, null);
		UnityHost.Run(3f);
	}

	// Level iLevel's start menu: the game scene loaded as a level button loads it, with these PlayerPrefs too
	public static void Level(int iLevel, params object[] aoPrefs)
	{
		// SelectedLevel is appended last, so it overrides any SelectedLevel given in aoPrefs.
		Start(aoPrefs.Concat(new object[] { "SelectedLevel", iLevel }).ToArray());
		UnityHost.LoadLevel("GameLevel");
		UnityHost.Run(2f);
	}

	// Keys set to 1: the first-time cards and tips already seen
	public static object[] Seen(params string[] asKeys)
	{
		return asKeys.SelectMany(s => new object[] { s, 1 }).ToArray();
	}

	public static void Do(params string[] asLines)
	{
		// Each command must be accepted by the host; a refused command fails with the command
		// itself as the message.
		foreach (string s in asLines) Assert.True(Host.Execute(s), s);
	}

	public static void RunUntil(Func<bool> bDone, float fMax, [CallerLineNumber] int iLine = 0)
	{
		// At most fMax seconds of frames, with the condition checked before each step.
		for (float f = 0f; f < fMax && !bDone(); f += Host.Frame) UnityHost.Step(Host.Frame);
		// A condition reached on the very last step still passes; the message points at the
		// calling test.
		Assert.True(bDone(), "line " + iLine);
	}

	// The button of the tower ring open round a tapped slot that offers this tower type (999: upgrade; a tower's type: sell it)
	public static GameObject RingButton(int iType)
	{
		// Throws InvalidOperationException when no ring button offers this type.
		return UnityEngine.Object.FindObjectsOfType(typeof(TowerInGameGUI)).Cast<TowerInGameGUI>().First(o => o.GetElementType() == iType).gameObject;
	}

	public static bool Shown(string sName)
	{
		return GameObject.Find(sName) != null;
	}
}
