// Stand-in for Everyplay: not supported on this device; recording and sharing calls do nothing, a thumbnail load answers with an error.
using System;
using UnityEngine;

public static class Everyplay
{
	public static Action<string> ThumbnailReadyAtFilePath;
	public static Action<bool> ReadyForRecording;

	public static bool IsSupported() { return false; }
	public static bool IsRecordingSupported() { return false; }
	public static bool IsSingleCoreDevice() { return false; }
	public static bool IsPaused() { return false; }
	public static void SetLowMemoryDevice(bool bLowMemory) { }
	public static void SetTargetFPS(int iFps) { }
	public static void StartRecording() { }
	public static void StopRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void Show() { }
	public static void PlayLastRecording() { }
	public static void SetMetadata(string sKey, object oValue) { }

	public static void LoadThumbnailFromFilePath(string sPath, Action<Texture2D> onSuccess, Action<string> onError)
	{
		onError("Everyplay is not supported on this device");
	}
}
