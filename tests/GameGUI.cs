/*
 * Drives the in-level interface the way a player would, from the start menu's tower slots through
 * the match, the pause and final menus, and the tower ring round a slot. Each test boots from a
 * fresh PlayerPrefs file through Play.Start, so no saved progress carries between tests. After
 * taps and waits, the tests read back state: the current FSM state names via reflection, the
 * in-match store's money, the tower types of the shown slot buttons, PlayerPrefs and the loaded
 * scene. Level must run first, since every other reading goes through manager singletons that
 * exist only once the game scene is up.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class GameGUITests
{
	// Level iLevel's start menu, reached from Boot through the level menu, with these PlayerPrefs saved before the start
	// besides the open level and the first two towers' cards and the tactical-pause and fast-forward tips already seen
	static void Level(int iLevel, params object[] aoPrefs)
	{
		// Pairs are set in order, so the caller's prefs come first, then LEVEL_n, then the seen
		// cards. Level(3, "TS_SLOWDOWN", 1, "NewTowerAvailable_6", 1) saves TS_SLOWDOWN,
		// NewTowerAvailable_6, LEVEL_3 and the four seen keys, all set to 1.
		Start(aoPrefs.Concat(new object[] { "LEVEL_" + iLevel, 1 }).Concat(Seen("NewTowerAvailable_0", "NewTowerAvailable_1", "PauseTutorial", "FastTutorial")).ToArray());
		// Play.Level loads the game scene directly; this one goes through the menu taps instead,
		// so the level loads just as a tapped level button loads it.
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelButton_" + iLevel, "wait 4");
	}

	static string State(FSM oMachine)
	{
		// The current state is a private field; if it is renamed, GetField returns null and the
		// test fails here with a NullReferenceException rather than at an assertion.
		object oState = typeof(FSM).GetField("m_oCurrentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(oMachine);
		// The name field is looked up on the state's runtime type with the default public-instance
		// binding, and its value is what the tests compare with names such as "StartMenu" or
		// "Match".
		return (string)oState.GetType().GetField("m_sStateName").GetValue(oState);
	}

	static int Money()
	{
		return StoreManager.Instance.m_oInMatchStore.Money;
	}

	// The shown buttons of a slot menu, by the type each shows
	static T[] ShownOf<T>() where T : ElementBaseGUI
	{
		// Only active objects are found, so a closed menu yields an empty array. Tests index this
		// array and compare it in order, so they depend on the order FindObjectsOfType returns.
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	static int[] Types<T>() where T : ElementBaseGUI
	{
		// One tower type per shown button. In the start menu, -1 marks the extra slot while it is
		// still empty.
		return ShownOf<T>().Select(o => o.GetElementType()).ToArray();
	}

	// The level end as the last wave beaten (or the last life lost) brings it
	static void End()
	{
		// Calls the level end straight away instead of playing out the waves. Whether it counts as
		// a win, and how many stars it gives, follows from the lives left at that moment.
		GameManager.Instance.LevelFinished();
		Do("wait 5");
	}

	[Fact]
	public void TheStartMenuFillsAnExtraSlotWithAnOwnedTowerAndPlayZoomsToTheMatch()
	{
		Level(3, "TS_SLOWDOWN", 1, "NewTowerAvailable_6", 1);	// level 3 has an extra slot
		Assert.Equal("StartMenu", State(MenuManager.Instance));
		// Towers 0 and 1 and the unlocked 6 fill the first three slots, and the extra fourth slot
		// starts empty (-1).
		Assert.Equal(new[] { 0, 1, 6, -1 }, Types<TowerStartGUI>());
		// At the start menu the camera sits at z -6. After Play it moves back to -10, which the
		// test checks as the zoom out.
		Assert.Equal(-6f, Camera.main.transform.position.z, 3);

		// The fourth button is the extra slot; tapping it opens the sub-selection of towers that
		// can fill it.
		Host.Tap(ShownOf<TowerStartGUI>()[3].gameObject);
		Assert.Equal(new[] { 2, 3, 7 }, Types<SubTowerStartGUI>());	// the owned Slowdown, the premium Ice and Laser
		// The sub-selection button puts the first offered tower, 2, into the extra slot and closes
		// the list.
		Do("tap StartInterface_TowerSubSelectionButton", "wait 1");
		Assert.False(Shown("StartInterface_TowerSubSelectionButton"));
		Assert.Equal(new[] { 0, 1, 6, 2 }, Types<TowerStartGUI>());

		Do("tap StartInt_PlayButton", "wait 4");
		Assert.Equal("Match", State(GameManager.Instance));
		Assert.Equal("PlayGame", State(MenuManager.Instance));
		Assert.False(Shown("StartInterface"));
		Assert.True(Shown("Ingame_RealPauseButton") && Shown("Ingame_LivesLabel"));
		Assert.Equal(-10f, Camera.main.transform.position.z, 3);
		// The four start-menu choices become the match's available towers, in the same order.
		Assert.Equal(new[] { 0, 1, 6, 2 }, StoreManager.Instance.m_oTowerStore.GetAvailableTowers());
	}

	[Fact]
	public void ThePauseMenuContinuesRestartsTheLevelAndGoesBackToTheLevelMenu()
	{
		Level(1);
		// A tower is built on slot 0 before pausing. That spends 70 of level 1's 150, which the
		// replay later has to undo.
		Do("tap StartInt_PlayButton", "wait 4", "tap Slot_0", "tap Ingame_TowerSelectionButton", "tap Ingame_RealPauseButton", "wait 1");
		Assert.Equal("Pause", State(GameManager.Instance));
		Assert.True(Shown("PauseInterface_ContinueButton") && !Shown("Ingame_RealPauseButton"));

		Do("tap PauseInterface_ContinueButton", "wait 1");
		Assert.Equal("Match", State(GameManager.Instance));
		Assert.True(Shown("Ingame_RealPauseButton") && !Shown("PauseInterface"));

		// Replay asks for confirmation on an advice card, and nothing happens until YesOk is
		// tapped.
		Do("tap Ingame_RealPauseButton", "wait 1", "tap PauseInterface_ReplayButton", "wait 2", "tap Advice_Button_YesOk", "wait 2");
		Assert.Equal("WaitingLevelStart", State(GameManager.Instance));
		Assert.True(Shown("StartInt_PlayButton") && !Shown("InGameInterface"));
		// The money is back to 150 instead of the 80 left after the build, so the replay restarts
		// the level's store.
		Assert.Equal(150, Money());

		// The menu button also asks first, then loads the MenuLevel scene.
		Do("tap StartInt_PlayButton", "wait 4", "tap Ingame_RealPauseButton", "wait 1", "tap PauseInterface_MenuButton", "wait 2", "tap Advice_Button_YesOk", "wait 3");
		Assert.Equal("MenuLevel", Application.loadedLevelName);
		Assert.True(Shown("LevelButton_1"));
	}

	[Fact]
	public void TacticalPauseAndFastForwardChangeThePace()
	{
		Level(2);
		Do("tap StartInt_PlayButton", "wait 4", "tap Ingame_FastForwardButton");
		// Fast forward runs the game at four times speed, and a second tap sets the scale back to
		// 1.
		Assert.Equal(4f, Time.timeScale);
		Do("tap Ingame_FastForwardButton");
		Assert.Equal(1f, Time.timeScale);

		Do("tap Ingame_PauseButton", "wait 1");
		Assert.True(GameManager.Instance.IsInTacticalPause());
		Assert.Equal("TactialPause", State(GameManager.Instance));
		// The skip-wave button is hidden while the tactical pause lasts.
		Assert.False(Shown("Ingame_SkipToNextWave"));
		Do("tap Ingame_PauseButton", "wait 3");
		Assert.False(GameManager.Instance.IsInTacticalPause());
		Assert.Equal("Match", State(GameManager.Instance));
	}

	[Fact]
	public void AWonLevelShowsItsStarsAndScoreGivesTheFuelOpensTheNextLevelAndNextLoadsIt()
	{
		Level(1);
		Do("tap StartInt_PlayButton", "wait 4");
		// Level 1 starts with 10 lives. Ending with 7 gives two stars, while the replay test ends
		// with all 10 and gets three.
		PlayerBase.Instance.CurrentPlayerLives = 7;
		End();
		Assert.Equal("FinalMenu", State(MenuManager.Instance));
		Assert.True(Shown("FinalInterface_Star_0") && Shown("FinalInterface_Star_1") && !Shown("FinalInterface_Star_2"));
		int iFuel = GameManager.Instance.GetEndLevelRewardReference().GetFuelReward();
		Assert.True(iFuel > 0);
		// Fuel had no saved value in the fresh prefs, so the stored Fuel equals this one reward,
		// and the score label shows the same number.
		Assert.Equal(iFuel.ToString(), GameObject.Find("FinalInterface_Score").GetComponent<sGUILabel>().text);
		Assert.Equal(iFuel, PlayerPrefs.GetInt("Fuel"));
		// Winning level 1 saves LEVEL_2 as 1, which opens it in the level menu.
		Assert.Equal(1, PlayerPrefs.GetInt("LEVEL_2"));
		Assert.Equal(2, PlayerPrefs.GetInt("kLevelStars1"));
		Assert.True(Shown("FinalInterface_NextLevelButton") && Shown("FinalInterface_ReplayButton") && Shown("FinalInterface_MenuButton"));

		Do("tap FinalInterface_NextLevelButton", "wait 2", "tap Advice_Button_Confirm", "wait 3", "tap Advice_Button_Confirm", "wait 5");	// the Power tower and a power-up, opened by level 2
		Assert.Equal("GameLevel", Application.loadedLevelName);
		// Next moves the current level from 1 to 2 and brings up its start menu rather than
		// starting the match.
		Assert.Equal(2, LevelsManager.Instance.GetCurrentLevel());
		Assert.Equal("StartMenu", State(MenuManager.Instance));
	}

	[Fact]
	public void ReplayFromTheFinalMenuRestartsTheLevelAndMenuGoesBackToTheLevelMenu()
	{
		Level(1, "TS_POWER", 1, "PowerUp_0", 1);	// nothing new for level 2 to open
		Do("tap StartInt_PlayButton", "wait 4");
		// Lives are untouched here, so the end is a win with all 10 lives. That is what saves
		// three stars for level 1.
		End();
		Do("tap FinalInterface_ReplayButton", "wait 2", "tap Advice_Button_YesOk", "wait 3");
		Assert.Equal("StartMenu", State(MenuManager.Instance));
		Assert.Equal("WaitingLevelStart", State(GameManager.Instance));
		Assert.False(Shown("FinalInterface"));
		Assert.Equal(3, PlayerPrefs.GetInt("kLevelStars1"));

		Do("tap StartInt_PlayButton", "wait 4");
		End();
		Do("tap FinalInterface_MenuButton", "wait 2", "tap Advice_Button_YesOk", "wait 4");
		Assert.Equal("MenuLevel", Application.loadedLevelName);
	}

	[Fact]
	public void LosingTheLastLifeShowsTheGameOverFaceWithOnlyReplayAndMenu()
	{
		Level(1);
		Do("tap StartInt_PlayButton", "wait 4");
		// The call leaves no lives here, so the level ends as a loss rather than a win.
		GameManager.Instance.EnemyReachCenter(-1);
		Do("wait 2");
		Assert.Equal("FinalMenu", State(MenuManager.Instance));
		Assert.True(Shown("FinalInterface_GameOverFace") && !Shown("FinalInterface_Ubaldo") && !Shown("FinalInterface_Star_0"));
		Assert.True(Shown("FinalInterface_ReplayButton") && Shown("FinalInterface_MenuButton") && !Shown("FinalInterface_NextLevelButton"));
		// A loss saves neither the next level nor any stars; both keys read their default 0.
		Assert.Equal(0, PlayerPrefs.GetInt("LEVEL_2"));
		Assert.Equal(0, PlayerPrefs.GetInt("kLevelStars1"));

		Do("tap FinalInterface_ReplayButton", "wait 2", "tap Advice_Button_YesOk", "wait 3");
		Assert.Equal("StartMenu", State(MenuManager.Instance));
		Do("tap StartInt_PlayButton", "wait 4");
		// After a replay the match starts again with level 1's full 10 lives.
		Assert.Equal(10, PlayerBase.Instance.CurrentPlayerLives);
	}

	[Fact]
	public void TheRingBuildsWhatMoneyPaysForThenUpgradesAndSellsTheTower()
	{
		Level(1);
		Do("tap StartInt_PlayButton", "wait 4", "tap Slot_0");
		// On an empty slot of level 1 the ring offers only type 0, the level's one tower, priced
		// at 70.
		Assert.Equal(new[] { 0 }, Types<TowerInGameGUI>());
		Assert.Equal("70", GameObject.Find("Ingame_TowerSelectionButton/Price").GetComponent<sGUILabel>().text);
		Do("tap Ingame_TowerSelectionButton", "tap Slot_1", "tap Ingame_TowerSelectionButton");
		// Two builds at 70 each: 150 − 70 − 70 = 10.
		Assert.Equal(10, Money());
		Do("tap Slot_2", "tap Ingame_TowerSelectionButton");	// 70 wanted, 10 had
		Assert.Equal(10, Money());
		// The refused build leaves the slot with no tower and the money at 10.
		Assert.Null(GameObject.Find("Slot_2").GetComponent<Slot>().GetSlotTower());
		// This brings the money to 110, enough for the upgrade that follows.
		StoreManager.Instance.m_oInMatchStore.EarnMoney(100);

		Do("tap Slot_0");
		Assert.Equal(new[] { 0, 999 }, Types<TowerInGameGUI>());	// sell the Basic tower, upgrade it
		// The second button, 999, is the upgrade; picking it by index relies on the find order.
		Host.Tap(ShownOf<TowerInGameGUI>()[1].gameObject);
		Do("wait 1");
		// 110 − 60 = 50, the upgrade's price.
		Assert.Equal(60, Money());
		Assert.Equal(0, GameObject.Find("Slot_0").GetComponent<Slot>().GetSlotTower().CurrentUpgrade);	// from -1, as built

		// On a built slot the first ring button sells the tower: the slot empties and the refund
		// lifts the money above 60.
		Do("tap Slot_0", "tap Ingame_TowerSelectionButton");
		Assert.True(Money() > 60);
		Assert.Null(GameObject.Find("Slot_0").GetComponent<Slot>().GetSlotTower());
	}

	[Fact]
	public void ASlotStillOpensTheRingOnceThePowerUpBarIsClosed()
	{
		Level(2, "PowerUp_0", 1, "PU_REWIND", 2);
		// The wait lets the match run before the power-up bar is opened; the bar's button shows
		// once it is open.
		Do("tap StartInt_PlayButton", "wait 8", "tap Ingame_PowerUpSelection_button", "wait 1");
		Assert.True(Shown("IngameInterface_PowerUpSelectionButton"));
		// A second tap on the same button closes the bar, and the slot tap that follows must still
		// open the tower ring.
		Do("tap Ingame_PowerUpSelection_button", "wait 1", "tap Slot_0");
		Assert.False(Shown("IngameInterface_PowerUpSelectionButton"));
		Assert.True(Shown("Ingame_TowerSelectionButton"));
	}
}
