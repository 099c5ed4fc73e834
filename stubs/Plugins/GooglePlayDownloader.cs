// Stand-in for GooglePlayDownloader: the main expansion file ("main.<version>.<package>.obb") is looked for in ExpansionFolder, which the host names
// (default: "obb" beside the program); a download cannot happen (no network), FetchOBB only logs the request.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string ExpansionFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "obb");

	public static string GetExpansionFilePath()
	{
		return ExpansionFolder;
	}

	public static string GetMainOBBPath(string sExpansionPath)
	{
		if (sExpansionPath == null || !Directory.Exists(sExpansionPath))
			return null;
		string[] asFiles = Directory.GetFiles(sExpansionPath, "main.*.obb");
		Array.Sort(asFiles);
		return asFiles.Length > 0 ? asFiles[0] : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: download of the expansion file asked for; no network, nothing downloaded");
	}
}
