/*
 * Covers the menus outside a level: main menu, level menu and its world wheel, options, credits,
 * wiki, back key, social logins and taps that must change nothing. Every test boots through
 * Play.Start from fresh prefs and drives the menus with taps, drags and back presses. The tests
 * read results from label text, image texture names, the open advice card's type and TPSprite's
 * private frame index. Tests that switch the language or redirect the console restore them in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	static string Text(string sLabel)
	{
		return GameObject.Find(sLabel).GetComponent<sGUILabel>().text;
	}

	static string Picture(string sImage)
	{
		return GameObject.Find(sImage).GetComponent<sGUIImage>().BaseTexture.name;
	}

	/// <summary>
	/// The open card's type; COUNT is what it reads with no card shown.
	/// </summary>
	static AdviceManager.AdviceType Advice()
	{
		return GameObject.Find("SGUI_Common").GetComponent<AdviceManager>().GetAdviceType();
	}

	static int Frame(string sButton)
	{
		// The frame index is private, so reflection reads it. The wiki uses it to show each
		// button's locked or unlocked look.
		return (int)typeof(TPSprite).GetField("m_iFrame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameObject.Find(sButton).GetComponent<TPSprite>());
	}

	[Fact]
	public void FirstStartShowsTheMainMenuAndTheMonsterFaceLeadsToTheLevels()
	{
		Start();
		Assert.Equal("MenuLevel", Application.loadedLevelName);
		Assert.True(Shown("MainMenu") && Shown("MM_Options_Button") && Shown("MM_FB_Button") && Shown("MonsterFace_Canvas"));
		Assert.False(Shown("LevelsMenu"));
		// On a fresh phone, FirstLoad reads 0 once the boot is done.
		Assert.Equal(0, PlayerPrefs.GetInt("FirstLoad"));

		Do("tap MonsterFace_EyeCenter", "wait 2");
		Assert.False(Shown("MainMenu") || Shown("MonsterFace_Canvas"));
		Assert.True(Shown("LevelsMenu") && Shown("StoreInterface_FuelButton"));
	}

	[Fact]
	public void TheLevelMenuShowsTheOpenLevelsWithTheirStarsAndLoadsTheOneTapped()
	{
		// Level 1 is opened, with 3 stars saved for level 0 and 1 for level 1, so the counter
		// shows 3 + 1 = 4.
		Start("LEVEL_1", 1, "kLevelStars0", 3, "kLevelStars1", 1);
		Do("tap MonsterFace_EyeCenter", "wait 2");
		Assert.True(Shown("LevelButton_0") && Shown("LevelButton_1"));
		Assert.False(Shown("LevelButton_2"));
		Assert.Equal(new[] { "Star_On", "Star_On", "Star_On" }, Enumerable.Range(0, 3).Select(i => Picture("LevelButton_0/Star_" + i)));
		Assert.Equal(new[] { "Star_On", "Star_Off", "Star_Off" }, Enumerable.Range(0, 3).Select(i => Picture("LevelButton_1/Star_" + i)));
		Assert.Equal("4/72", Text("StarCounter"));
		Assert.Equal("World_Name_0", Picture("WorldName"));

		// Dragging the wheel 640 to the left turns it to the second world, and the name image
		// changes with it.
		Do("drag LevelsWheel -640 0", "wait 1");
		Assert.Equal("World_Name_1", Picture("WorldName"));

		Do("tap LevelButton_1", "wait 0.1");
		// The tapped level is saved as SelectedLevel before the game scene loads.
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
		Assert.Equal("GameLevel", Application.loadedLevelName);
	}

	[Fact]
	public void TheOptionsFanOutToggleTheSoundCycleTheLanguagesAndReachPlayGames()
	{
		Start();
		try
		{
			Do("tap MM_Options_Button", "wait 1");
			Assert.True(Shown("MM_Credits_Button") && Shown("MM_Audio_Button") && Shown("MM_Localization_Button"));
			// The options fan out, and the audio button ends at y -1.
			Assert.Equal(-1f, GameObject.Find("MM_Audio_Button").transform.position.y, 3);

			Do("tap MM_Audio_Button", "wait 0.5");
			Assert.False(SoundManager.Instance.SoundActive);
			// Turning the sound off is saved as 0 in the prefs and also stops the music loop.
			Assert.Equal(0, PlayerPrefs.GetInt("OptionSoundActive"));
			Assert.Equal("Audio_Off", Picture("Audio_Image"));
			Assert.False(GameObject.Find("MusicLoop").GetComponent<AudioSource>().isPlaying);

			Do("tap MM_Localization_Button", "wait 0.5");
			// One tap moves from English to Spanish, and the flag and captions follow.
			Assert.Equal(LanguageCode.ES, Language.CurrentLanguage());
			Assert.Equal("Flag_ES", Picture("Localization_Image"));
			Assert.Equal("Partidas guardadas", Text("MM_SavedGame_Button/Caption"));

			// No Google account: Play Games sign-in fails and the game says so
			Do("tap MM_Achievemets_Button", "wait 1.5");
			Assert.Equal(AdviceManager.AdviceType.CONFIRM, Advice());
			Assert.Equal(Language.Get("ADV_ERROR_PROCESS", "TUT_BUTTONS"), Text("Advice_Message"));
			Do("tap Advice_Button_Confirm", "wait 1.5");
			Assert.Equal(AdviceManager.AdviceType.COUNT, Advice());

			// A second tap on options folds the three buttons away.
			Do("tap MM_Options_Button", "wait 1");
			Assert.False(Shown("MM_Credits_Button") || Shown("MM_Audio_Button") || Shown("MM_Localization_Button"));
		}
		finally
		{
			// Set back to English so later tests do not start in Spanish.
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}

	[Fact]
	public void TheCreditsScrollCanBeDraggedAndGoBackToTheMainMenu()
	{
		Start();
		Do("tap MM_Options_Button", "wait 1", "tap MM_Credits_Button", "wait 1.5");
		Assert.True(Shown("Credits"));
		Assert.False(Shown("MainMenu"));
		Transform oSlider = GameObject.Find("Credits_Slider").transform;
		float fStart = oSlider.position.y;
		Do("wait 2");
		// Left alone for 2 seconds, the credits scroll up by more than 1.5.
		Assert.True(oSlider.position.y > fStart + 1.5f);

		float fBefore = oSlider.position.y;
		// A drag of 144 upward moves the list more than 1.9 further.
		Do("drag Credits_Slider 0 144");
		Assert.True(oSlider.position.y > fBefore + 1.9f);

		Do("back", "wait 1.5");
		Assert.False(Shown("Credits"));
		Assert.True(Shown("MainMenu"));
	}

	[Fact]
	public void TheWikiShowsWhatIsUnlockedRefusesAnUnpaidTowerAndGoesBack()
	{
		Start("Enemy_0", 1, "PowerUp_1", 1);
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelMenuWikiButton", "wait 1.5");
		Assert.True(Shown("WikiGUI"));
		Assert.False(Shown("LevelsMenu"));
		// With Enemy_0 and PowerUp_1 saved, the entries without a saved key (enemy 1 and power-up
		// 0) expect the 2 × index + 1 frame, and the others expect 2 × index.
		Assert.Equal(new[] { 0, 6, 2 * 0, 2 * 1 + 1, 2 * 1, 2 * 0 + 1 }, new[] { "WikiTowerButton_0", "WikiTowerButton_1", "WikiEnemyButton_0", "WikiEnemyButton_1",
			"Wiki_PowerUp_1", "Wiki_PowerUp_0" }.Select(Frame));

		Do("tap WikiTowerButton_0", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.TOWER_WIKI, Advice());
		Assert.Equal("Basic Tower", Text("Advice_Title"));
		Assert.Equal("70", Text("TowerPriceLabel"));

		Do("tap WikiEnemyButton_0", "wait 1.5", "tap WikiEnemyButton_1", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.ENEMY_WIKI, Advice());
		Assert.Equal("Halfstep", Text("Advice_Title"));
		Assert.Equal("30", Text("EnergyLabel"));

		Do("tap Wiki_PowerUp_1", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.POWERUP, Advice());
		Assert.Equal("Freeze", Text("Advice_Title"));
		Assert.Equal("150", Text("Advice_SubTitle"));

		// The ice tower is bought, not unlocked: its purchase is asked for, and refused
		Do("tap WikiTowerButton_3", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.TOWER_STORE, Advice());
		Do("tap Advice_Button_YesOk", "wait 3");
		Assert.Equal(AdviceManager.AdviceType.CONFIRM, Advice());
		Assert.Equal(Language.Get("ADV_ERROR_PROCESS", "TUT_BUTTONS"), Text("Advice_Message"));
		// The purchase is refused, so TS_STOP stays NOTBUY, and the shown tower button keeps its
		// frame of 6.
		Assert.Equal((int)TowerXMLManager.eTowerState.NOTBUY, PlayerPrefs.GetInt("TS_STOP"));
		Assert.Equal(6, Frame("WikiTowerButton_1"));

		Do("tap Advice_Button_Confirm", "wait 1.5", "back", "wait 1.5");
		Assert.False(Shown("WikiGUI"));
		Assert.True(Shown("LevelsMenu"));
	}

	[Fact]
	public void TheBackKeyLeadsBackAndOnTheMainMenuAsksBeforeQuittingWithTheMenuBehindShut()
	{
		Start();
		// Back from the level menu returns to the main menu.
		Do("tap MonsterFace_EyeCenter", "wait 2", "back", "wait 1.5");
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("LevelsMenu"));

		Do("tap MM_Options_Button", "wait 1", "tap MM_Credits_Button", "wait 1.5", "back", "wait 1.5");
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("Credits"));

		Do("back", "wait 1.5");
		// On the main menu, back asks whether to quit instead of leaving at once.
		Assert.Equal(AdviceManager.AdviceType.YES_NO, Advice());
		Assert.Equal(Language.Get("ADV_QUIT_THE_GAME", "TUT_BUTTONS"), Text("Advice_Message"));
		Do("tap MM_Options_Button", "wait 1");	// behind the question: the card's backing takes the tap
		Assert.False(Shown("MM_Credits_Button"));
		Assert.Equal(AdviceManager.AdviceType.YES_NO, Advice());
		// Answering No closes the card, and no quit is requested from the host.
		Do("tap Advice_Button_NoCancel", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.COUNT, Advice());
		Assert.False(UnityHost.QuitRequested);
		Assert.True(Shown("MainMenu"));
	}

	[Fact]
	public void FacebookAndTwitterFailToLogInAndTheGameGoesOn()
	{
		Start();
		// The console is redirected to read the login messages, then set back in finally so later
		// output is not lost.
		TextWriter oOut = Console.Out;
		StringWriter oLog = new StringWriter();
		Console.SetOut(oLog);
		try
		{
			Do("tap MM_FB_Button", "wait 1", "tap MM_Twitter_Button", "wait 1");
		}
		finally
		{
			Console.SetOut(oOut);
		}
		Assert.Contains("Login failed: no Facebook account", oLog.ToString());
		Assert.Contains("Twitter - login failed", oLog.ToString());
		// Both failures leave the player logged out while the main menu stays up.
		Assert.False(FB.IsLoggedIn);
		Assert.True(Shown("MainMenu"));
	}

	[Fact]
	public void ALockedLevelOrAnEmptySpotChangesNothing()
	{
		Start();
		// A fresh phone saves no LEVEL_ key beyond the default, so LevelButton_5 is locked; the
		// star counter is a spot with no action.
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelButton_5", "tap StarCounter", "wait 1");
		// Neither tap writes SelectedLevel, and the scene stays MenuLevel.
		Assert.False(PlayerPrefs.HasKey("SelectedLevel"));
		Assert.Equal("MenuLevel", Application.loadedLevelName);
		Assert.True(Shown("LevelsMenu") && Shown("LevelButton_0"));
	}
}
