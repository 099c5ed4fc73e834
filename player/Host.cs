// The host's part: registers the scenes and prefabs, starts Boot, and plays the typed commands as the phone's
// screen: tap <object>, drag <object> <dx> <dy>, wait <seconds>, back, read <object>, pref <key>, quit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
	public const float Frame = 1f / 30f;

	public static void Start(string sPrefsFile, string sObbFolder)
	{
		UnityHost.Reset();
		UnityHost.LevelLoaded += s => Console.WriteLine("[Scene] " + s);
		Scenes.Register();
		UnityHost.PlayerPrefsFile = sPrefsFile;
		GooglePlayDownloader.ExpansionFolder = sObbFolder ?? Path.Combine(AppContext.BaseDirectory, "obb");
		UnityHost.LoadLevel("Boot");
	}

	public static bool Execute(string sLine)
	{
		string[] asWords = sLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (asWords.Length == 0 || asWords[0].StartsWith("#")) return true;
		switch (asWords[0])
		{
			case "wait": UnityHost.Run(Number(asWords, 1, 1f), Frame); return true;
			case "tap": return asWords.Length > 1 && Tap(asWords[1]);
			case "drag": return asWords.Length > 3 && Drag(asWords[1], Number(asWords, 2, 0f), Number(asWords, 3, 0f));
			case "back": Back(); return true;
			case "read": if (asWords.Length < 2) return false; Read(asWords[1]); return true;
			case "pref": if (asWords.Length < 2) return false; Console.WriteLine(asWords[1] + " = " + (PlayerPrefs.HasKey(asWords[1]) ? PlayerPrefs.GetString(asWords[1], PlayerPrefs.GetInt(asWords[1]).ToString()) : "(none)")); return true;
			case "quit": Application.Quit(); return true;
		}
		return false;
	}

	static float Number(string[] asWords, int i, float fDefault)
	{
		return asWords.Length > i ? float.Parse(asWords[i], CultureInfo.InvariantCulture) : fDefault;
	}

	// The screen point of an active object, through the camera that draws its layer (the front-most one).
	public static Vector2 ScreenPoint(GameObject oObject)
	{
		Camera oCamera = null;
		foreach (Camera oCam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			if ((oCam.cullingMask & (1 << oObject.layer)) != 0 && (oCamera == null || oCam.depth > oCamera.depth)) oCamera = oCam;
		}
		Collider oCollider = oObject.GetComponent<Collider>();
		Vector3 v3World = oCollider != null ? oCollider.bounds.center : oObject.transform.position;
		return oCamera.WorldToScreenPoint(v3World);
	}

	// An active object by name or path; "<name>#<n>" is the n-th active object of that name (buttons of a ring share one).
	static GameObject Find(string sName)
	{
		string[] asParts = sName.Split('#');
		GameObject oObject = asParts.Length == 1 ? GameObject.Find(sName) : null;
		int iNth = asParts.Length == 2 ? int.Parse(asParts[1]) : 0;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (iNth > 0 && t.name == asParts[0] && t.gameObject.activeInHierarchy && --iNth == 0) oObject = t.gameObject;
		}
		if (oObject == null) Console.WriteLine("no active object " + sName);
		return oObject;
	}

	public static bool Tap(string sName)
	{
		GameObject oObject = Find(sName);
		if (oObject != null) Tap(oObject);
		return true;
	}

	public static void Tap(GameObject oObject)
	{
		Vector2 v2Screen = ScreenPoint(oObject);
		Touch(v2Screen, TouchPhase.Began);
		Touch(v2Screen, TouchPhase.Ended);
		Release();
	}

	// What the screen shows of an object: its label's text, or that it is shown.
	static void Read(string sName)
	{
		GameObject oObject = Find(sName);
		sGUILabel oLabel = oObject != null ? oObject.GetComponentInChildren<sGUILabel>() : null;
		if (oObject != null) Console.WriteLine(sName + ": " + (oLabel != null ? oLabel.text : "shown"));
	}

	public static bool Drag(string sName, float fDX, float fDY)
	{
		GameObject oObject = Find(sName);
		if (oObject == null) return true;
		Vector2 v2Start = ScreenPoint(oObject);
		Touch(v2Start, TouchPhase.Began);
		const int kiSteps = 10;
		for (int i = 1; i <= kiSteps; i++) Touch(v2Start + new Vector2(fDX, fDY) * ((float)i / kiSteps), TouchPhase.Moved);
		Touch(v2Start + new Vector2(fDX, fDY), TouchPhase.Ended);
		Release();
		return true;
	}

	public static void Back()
	{
		Input.SetKey(KeyCode.Escape, true);
		UnityHost.Step(Frame);
		Input.SetKey(KeyCode.Escape, false);
		UnityHost.Step(Frame);
	}

	static void Touch(Vector2 v2Screen, TouchPhase ePhase)
	{
		Input.SetTouches(new Touch { fingerId = 0, position = v2Screen, phase = ePhase });
		UnityHost.Step(Frame);
	}

	static void Release()
	{
		Input.SetTouches();
		UnityHost.Step(Frame);
	}
}
