/*
 * Boots the game through UnityHost's frame loop, each test on its own new prefs file. With no
 * expansion path it ends on MenuLevel with the menu's prefs set; with the sa-no-obb path it stays
 * on Boot.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
	/// <summary>
	/// Each call gives a new random name under the temp folder, so no test starts from prefs that
	/// another left behind.
	/// </summary>
	public static string NewPrefsFile()
	{
		return Path.Combine(Path.GetTempPath(), "sa-test-" + Path.GetRandomFileName() + ".prefs");
	}

	[Fact]
	public void BootFindsTheExpansionFileAndLoadsTheMenu()
	{
		string sPrefs = NewPrefsFile();
		// Points at the same file that Host.Start gets, so the saved WeelDegrees key is what Boot
		// reads; the last assert expects booting to remove it.
		UnityHost.PlayerPrefsFile = sPrefs;
		PlayerPrefs.SetInt("WeelDegrees", 90);
		PlayerPrefs.Save();
		Host.Start(sPrefs, null);
		UnityHost.Run(2f);
		Assert.Equal("MenuLevel", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("FirstLoad"));	// Boot's 1, read and cleared by the menu's first start
		Assert.Equal(1, PlayerPrefs.GetInt("AchInit"));
		Assert.False(PlayerPrefs.HasKey("WeelDegrees"));
	}

	[Fact]
	public void WithoutTheExpansionFileBootAsksForItAndWaits()
	{
		Host.Start(NewPrefsFile(), Path.Combine(Path.GetTempPath(), "sa-no-obb"));
		UnityHost.Run(3f);
		Assert.Equal("Boot", Application.loadedLevelName);
	}
}
