// The services around the game, from the player's taps: statistics and achievements, saved games through Play Games, the fuel store,
// the premium towers, the power-ups bought with fuel and sharing; the stand-ins answer as with no account unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static Play;

public class ServicesTests
{
	// Level 2 (two rings, no tutorial), its first-time cards seen, played from the level menu with two Basic towers on the outer ring
	static void Play(params object[] aoPrefs)
	{
		// The test's prefs come first and these defaults after, so a test cannot override these
		// keys.
		List<object> aoAll = new List<object>(aoPrefs) { "LEVEL_2", 1, "NewTowerAvailable_0", 1, "NewTowerAvailable_1", 1, "PauseTutorial", 1, "FastTutorial", 1, "ComboAdviceShowed", 1 };
		Start(aoAll.ToArray());
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelButton_2", "wait 4", "tap StartInt_PlayButton", "wait 4",
			"tap Circle_1/Slot_0", "tap Ingame_TowerSelectionButton", "wait 1", "tap Circle_1/Slot_1", "tap Ingame_TowerSelectionButton");
	}

	static AdviceManager.AdviceType Advice()
	{
		return GameObject.Find("SGUI_Common").GetComponent<AdviceManager>().GetAdviceType();
	}

	static string Text(string sLabel)
	{
		return GameObject.Find(sLabel).GetComponent<sGUILabel>().text;
	}

	static string Tut(string sKey)
	{
		return Language.Get(sKey, GameManager.sk_sTUTADV_SHEET);
	}

	static int Fuel { get { return StoreManager.Instance.m_oMainStore.Fuel; } }

	[Fact]
	public void PlayingALevelCountsTheStatisticsAndWithNoAccountReportsNothing()
	{
		// A week ago in ticks, as a string, the form the WeekPlayed_ keys hold.
		string sLastWeek = (DateTime.UtcNow - TimeSpan.FromDays(7)).Ticks.ToString();
		Play("EnemiesKilled_0", 49, "Stars", 9, "WeekPlayed_0", sLastWeek);
		int[] aiKills = new int[(int)EnemyManager.eEnemyType.COUNT];
		// Kills counted per enemy type, by the type's index.
		EnemyManager.Instance.OnEnemyDeadOfType += i => aiKills[i]++;
		// Up to 200 s for the level to end by itself.
		RunUntil(() => GameManager.Instance.IsLevelEnded(), 200f);
		RunUntil(() => GameObject.Find("FinalInterface_ReplayButton") != null, 15f);	// the stars and the score count first

		int iStars = PlayerPrefs.GetInt("Stars2");
		// Kills of both types and at least one star, so every sum below moves.
		Assert.True(iStars > 0 && aiKills[0] > 0 && aiKills[1] > 0);
		Assert.Equal(new[] { 49 + aiKills[0], aiKills[1], 9 + iStars }, new[] { PlayerPrefs.GetInt("EnemiesKilled_0"), PlayerPrefs.GetInt("EnemiesKilled_1"), PlayerPrefs.GetInt("Stars") });
		Assert.True(PlayerPrefs.HasKey("LevelsFinished_2"));
		// This week's play is kept beside last week's, toward the once-a-week achievement
		Assert.Equal(new[] { DateTime.UtcNow.Date, new DateTime(long.Parse(sLastWeek)) }, new[] { new DateTime(long.Parse(PlayerPrefs.GetString("WeekPlayed_0"))).Date, new DateTime(long.Parse(PlayerPrefs.GetString("WeekPlayed_1"))) });
		// Half-steps and stars past their first thresholds (50, 10), but no account to report them to
		Assert.False(AchievementManager.IsAchievementDone(AchievementType.KILLHALFSTEPS_0) || AchievementManager.IsAchievementDone(AchievementType.STARS1));
	}

	[Fact]
	public void AnAchievementReachedIsReportedOnceAndOneAlreadyDoneNotAgain()
	{
		List<string> asReported = new List<string>();
		// Held in a variable so the same delegate can be removed in the finally block.
		Action<string, bool> fReported = (s, b) => asReported.Add(s);
		// Signed in only until the finally block, so a failure does not leave later tests signed
		// in.
		PlayGameServices.SetSignedInForTest(true);
		GPGManager.unlockAchievementSucceededEvent += fReported;
		try
		{
			// Counts just under their thresholds: 49 plus two kills passes 50, and 29 plus this
			// level's stars passes 30.
			Play("EnemiesKilled_0", 49, "EnemiesKilled_1", 60, "AchievementDone_" + (int)AchievementType.KILLSHORTSTEPS_0, 1,
				"Stars", 29, "AchievementDone_" + (int)AchievementType.STARS1, 1);
			int[] aiKills = new int[(int)EnemyManager.eEnemyType.COUNT];
			EnemyManager.Instance.OnEnemyDeadOfType += i => aiKills[i]++;
			// At least two kills of type 0 and one of type 1.
			RunUntil(() => aiKills[0] >= 2 && aiKills[1] >= 1, 200f);
			GameManager.Instance.LevelFinished();	// as the last wave beaten does
			Do("wait 1");
		}
		finally
		{
			GPGManager.unlockAchievementSucceededEvent -= fReported;
			PlayGameServices.SetSignedInForTest(false);
		}
		// The Play Games ids of KILLHALFSTEPS_0 (50 half-steps), STARS2 (30 stars) and ONELEVELINTIME (a level won within 5 minutes);
		// KILLSHORTSTEPS_0 and STARS1 were done before
		Assert.Equal(new[] { "CgkIn6-Km-gMEAIQSA", "CgkIn6-Km-gMEAIQAg", "CgkIn6-Km-gMEAIQCA" }, asReported.ToArray());
		Assert.True(AchievementManager.IsAchievementDone(AchievementType.KILLHALFSTEPS_0) && AchievementManager.IsAchievementDone(AchievementType.STARS2));
	}

	[Fact]
	public void SavedGamesNeedAnAccountAndGiveBackTheSavedProgress()
	{
		// Progress saved before the start, to be checked after the load.
		Start("LEVEL_1", 1, "kLevelStars0", 3, "Fuel", 250, "EnemiesKilled_0", 40);
		Do("tap MM_SavedGame_Button", "wait 1.5");
		// Not signed in, the button only shows the error advice.
		Assert.Equal(Tut("ADV_ERROR_PROCESS"), Text("Advice_Message"));
		Do("tap Advice_Button_Confirm", "wait 1.5");

		PlayGameServices.SetSignedInForTest(true);
		try
		{
			// Signed in, the plugin's list of snapshots opens; the test answers for the player in it: a new snapshot, then, the progress gone, that one
			Do("tap MM_SavedGame_Button", "wait 1");
			// Raised directly, as if the player chose a new snapshot in the plugin's list.
			GPGManager.snapshotListUserRequestedNewSnapshotEvent();
			Do("wait 3");
			Assert.Equal(Tut("ADV_SAVED_GAME"), Text("Advice_Message"));
			Do("tap Advice_Button_Confirm", "wait 1.5");

			// The progress is wiped here, fuel included, so only the load can bring it back.
			PlayerPrefs.DeleteKey("LEVEL_1");
			PlayerPrefs.DeleteKey("kLevelStars0");
			PlayerPrefs.DeleteKey("EnemiesKilled_0");
			StoreManager.Instance.m_oMainStore.SubtractFuel(250);
			// The snapshot is chosen by the name the save left under SnapshotLoaded.
			GPGManager.snapshotListUserSelectedSnapshotEvent(new GPGSnapshotMetadata { name = PlayerPrefs.GetString("SnapshotLoaded") });
			Do("wait 3");
			Assert.Equal(Tut("ADV_LOADED_GAME"), Text("Advice_Message"));
			Assert.Equal(new[] { 1, 3, 40, 250 }, new[] { PlayerPrefs.GetInt("LEVEL_1"), PlayerPrefs.GetInt("kLevelStars0"), PlayerPrefs.GetInt("EnemiesKilled_0"), Fuel });
		}
		finally
		{
			PlayGameServices.SetSignedInForTest(false);
		}
	}

	[Fact]
	public void TheFuelStoreShowsTheFuelAndAnUnpaidPackAddsNone()
	{
		Start("Fuel", 120);
		Do("tap MonsterFace_EyeCenter", "wait 2");
		Assert.Equal("120", Text("FuelLabel"));
		Do("tap StoreInterface_FuelButton", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.FUEL_STORE, Advice());
		Assert.Equal(Tut("COIN_PACK_NAME_1"), Text("StorePack1Label"));

		Do("tap Advice_StoreFuelButton_2", "wait 3");
		Assert.Equal(AdviceManager.AdviceType.CONFIRM, Advice());
		Assert.Equal(Tut("ADV_ERROR_PROCESS"), Text("Advice_Message"));
		Assert.Equal(120, Fuel);
		Assert.Equal("120", Text("FuelLabel"));
	}

	[Fact]
	public void PremiumTowersUnlockOnlyThroughAPaidPurchase()
	{
		Start("Enemy_0", 1);
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelMenuWikiButton", "wait 1.5");
		Assert.True(GameObject.Find("IceBeansBuy") != null && GameObject.Find("LaserBeansBuy") != null);
		// Purchases succeed only inside the try; the finally block puts back the failing default
		// for later tests.
		Unibiller.SetPurchaseSucceedsForTest(true);
		try
		{
			Do("tap WikiTowerButton_3", "wait 1.5", "tap Advice_Button_YesOk", "wait 3");
		}
		finally
		{
			Unibiller.SetPurchaseSucceedsForTest(false);
		}
		Assert.Equal(Tut("ADV_CONGRATULATION"), Text("Advice_Title"));
		Assert.Equal(TowerXMLManager.Instance.GetName(3), Text("Advice_Message"));
		// Only the bought tower changes state; the laser stays unbought.
		Assert.Equal((int)TowerXMLManager.eTowerState.BUY, PlayerPrefs.GetInt("TS_STOP"));
		Assert.Equal((int)TowerXMLManager.eTowerState.NOTBUY, PlayerPrefs.GetInt("TS_LASER"));

		// Now owned, the ice tower's button shows its card instead of the store
		Do("tap Advice_Button_Confirm", "wait 1.5", "tap WikiTowerButton_3", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.TOWER_WIKI, Advice());
	}

	[Fact]
	public void PowerUpsAreBoughtWithFuelFromTheWikiAndRefusedWithTooLittle()
	{
		Start("Fuel", 400, "PowerUp_1", 1, "Enemy_0", 1);
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelMenuWikiButton", "wait 1.5", "tap Wiki_PowerUp_1", "wait 1.5", "tap Advice_PU_Buy", "wait 1.5");
		Assert.Equal(AdviceManager.AdviceType.PLUS_MINUS, Advice());
		Do("tap Advice_Button_Plus", "wait 0.5", "tap Advice_Button_YesOk", "wait 3");
		// Plus raises the quantity to two, at 150 fuel each: 400 - 300 = 100.
		Assert.Equal(400 - 2 * 150, Fuel);
		Assert.Equal(2, PowerUpManager.Instance.GetPowerUpNumber((int)PowerUpManager.ePowerUpType.FREEZING));
		Assert.Equal(AdviceManager.AdviceType.POWERUP, Advice());

		// One more costs 150 with only 100 left, so the fuel store opens instead and nothing
		// changes.
		Do("tap Advice_PU_Buy", "wait 1.5", "tap Advice_Button_YesOk", "wait 3");
		Assert.Equal(AdviceManager.AdviceType.FUEL_STORE, Advice());
		Assert.Equal(100, Fuel);
		Assert.Equal(2, PlayerPrefs.GetInt("PU_FREEZING"));
	}

	[Fact]
	public void TheFinalMenuSharesThroughServicesWithNoAccountAndTheGameGoesOn()
	{
		// The counter stands at 1 before this win.
		Play("RateThisAppCounter", 1);
		GameManager.Instance.LevelFinished();
		RunUntil(() => GameObject.Find("FinalInterface_MenuButton") != null, 15f);	// the stars and the score count first
		Do("wait 1");
		// A second win of two stars or more asks for a review (the phone's dialog: logged here) and counts again from naught
		Assert.Equal(0, PlayerPrefs.GetInt("RateThisAppCounter"));
		// No Everyplay on this phone: no replay; the Twitter share is kept hidden on the final menu (FinalMenu.cs:874)
		Assert.Null(GameObject.Find("FinalInterface_EveryPlay_Replay"));
		Assert.Null(GameObject.Find("FinalInterface_TwitterShareButton"));

		// Console output is captured only around the share tap and restored in the finally block,
		// even on failure.
		TextWriter oOut = Console.Out;
		StringWriter oLog = new StringWriter();
		Console.SetOut(oLog);
		try
		{
			Do("tap FinalInterface_FBShareButton", "wait 1");
		}
		finally
		{
			Console.SetOut(oOut);
		}
		// Exactly one log line with the failed login.
		Assert.Single(oLog.ToString().Split('\n'), s => s.Contains("Login failed: no Facebook account"));	// one login a tap
		Do("tap FinalInterface_MenuButton", "wait 2");
		Assert.Equal(Tut("ADV_BACK_TO_MAINMENU"), Text("Advice_Message"));
	}

	// Statistics' rule: a level past the tutorial won with towers of one type only counts toward that tower's achievement
	[Fact]
	public void ALevelWonWithOnlyPowerTowersCountsTowardTheOnlyPowerAchievement()
	{
		// The shared Play.Level, not this class's Play, so the towers can be chosen here.
		Level(2, Seen("NewTowerAvailable_0", "NewTowerAvailable_1", "ComboAdviceShowed", "PauseTutorial", "FastTutorial"));
		Do("tap StartInt_PlayButton", "wait 3", "tap Circle_1/Slot_1", "wait 0.5");
		// Only a Power tower is placed.
		Host.Tap(RingButton((int)TowerXMLManager.eTowerType.POWER));
		UnityHost.Run(1f);
		GameManager.Instance.LevelFinished();
		UnityHost.Run(5f);
		Assert.Equal(1, PlayerPrefs.GetInt("OnlyOrNoTower_1"));
	}
}
