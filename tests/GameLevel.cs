/*
 * Checks loading and play of the game level itself: each level's data and rings, wave spawning and
 * skipping, building, upgrading, selling and refusing towers, turning a ring, and losing the last
 * life. Most tests start through Level or Play, which load the game scene from fresh PlayerPrefs
 * by way of Play.Level. They then step game time with RunUntil until an event or condition is
 * reached. Event handlers hooked onto managers (enemy death, skip, pause for rotation) count or
 * record what happened for the later asserts. DataRead loads level 2 on each call, so its culture
 * test compares two full loads.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameLevelTests
{
	// A fresh phone that has seen the first-time cards (new towers, combos); from Boot to the given level's start menu
	static void Level(int iLevel)
	{
		// Inside this class, the name Play means the method below, so global:: is needed to reach
		// the shared Play class.
		global::Play.Level(iLevel, Seen("NewTowerAvailable_0", "NewTowerAvailable_1", "ComboAdviceShowed"));
	}

	// Level 2: two rings, no tutorial; Play zooms out and starts the match
	static void Play()
	{
		Level(2);
		// Level 2 needs no tutorial, so Play alone starts the match.
		Do("tap StartInt_PlayButton", "wait 3");
	}

	static int Money { get { return StoreManager.Instance.m_oInMatchStore.Money; } }

	static void TapAt(GameObject o)
	{
		Host.Tap(o);
		// Half a second of game time lets the ring act on the tap before the result is read.
		UnityHost.Run(0.5f);
	}

	static BaseTower Build(string sSlot, TowerXMLManager.eTowerType eType)
	{
		Do("tap " + sSlot, "wait 0.5");
		// Ring buttons are matched by tower type, so the enum's value must equal the button's
		// element type. The slot's tower is read afterwards and stays null if the build was
		// refused.
		TapAt(RingButton((int)eType));
		return GameObject.Find(sSlot).GetComponent<Slot>().GetSlotTower();
	}

	[Fact]
	public void ALevelTappedInTheMenuLoadsWithItsLivesMoneyWavesTowersAndSlots()
	{
		// The prefs are written by hand here rather than through Play.Start, so only LEVEL_1 is
		// saved, and the level is reached by tapping through the menu.
		string sPrefs = BootTests.NewPrefsFile();
		UnityHost.PlayerPrefsFile = sPrefs;
		PlayerPrefs.SetInt("LEVEL_1", 1);
		PlayerPrefs.Save();
		Host.Start(sPrefs, null);
		UnityHost.Run(3f);
		Do("tap MonsterFace_EyeCenter", "wait 2", "tap LevelButton_1", "wait 3");

		Assert.Equal("GameLevel", Application.loadedLevelName);
		Assert.Equal(1, LevelsManager.Instance.GetCurrentLevel());
		Assert.Equal(10, LevelsManager.Instance.GetLevelLives());
		Assert.Equal(150, Money);
		Assert.Equal(3, SpawnManager.Instance.GetWaveCount());
		Assert.Equal(new[] { 0 }, LevelsManager.Instance.GetAvailableTowerList());
		Assert.Equal(1, CirclesManager.Instance.GetNumOfCircles());
		// Level 1 uses only slots 0 to 2. Find does not return inactive objects, so slots 3 and 4
		// read as missing.
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(0, 5).Select(i => GameObject.Find("Slot_" + i) != null));
		Assert.NotNull(GameObject.Find("StartInt_PlayButton"));
	}

	/// <summary>
	/// Range(0, 24) yields levels 0 to 23, one theory case each.
	/// </summary>
	public static TheoryData<int> Levels => new TheoryData<int>(Enumerable.Range(0, 24));

	// Every level's file loads on its background's rings and its start menu shows
	[Theory]
	[MemberData(nameof(Levels))]
	public void EveryLevelLoadsOnItsRingsAndShowsItsStartMenu(int iLevel)
	{
		Level(iLevel);
		Assert.Equal(iLevel, LevelsManager.Instance.GetCurrentLevel());
		// The ring count comes from the level's own data and must match the rings the scene
		// actually built.
		Assert.Equal(LevelsManager.Instance.GetLevelNumOfCircles(), CirclesManager.Instance.GetNumOfCircles());
		Assert.True(SpawnManager.Instance.GetWaveCount() > 0);
		Assert.NotNull(GameObject.Find("StartInt_PlayButton"));
	}

	// On a phone set to Italian, whose decimal mark is a comma, the data's dotted decimals read as in English
	[Fact]
	public void OnAPhoneInItalianTheDataReadsAsInEnglish()
	{
		float[] afEnglish = DataRead();
		CultureInfo oCulture = CultureInfo.CurrentCulture;
		// Italian formats decimals with a comma. If the data were parsed by the current culture, a
		// value such as "0.5" would read differently and the two arrays would differ.
		CultureInfo.CurrentCulture = new CultureInfo("it-IT");
		try
		{
			Assert.Equal(afEnglish, DataRead());
		}
		finally
		{
			// Restored in finally so that later tests on this thread do not run in Italian, even
			// when the assert fails.
			CultureInfo.CurrentCulture = oCulture;
		}
	}

	// Level 2's first wave times and a tower's reach, an enemy's speed and the combo timing, each with decimals in the data
	static float[] DataRead()
	{
		Level(2);
		// Each value read here has decimals in the data, so every one of them would change under a
		// comma culture.
		return LevelsManager.Instance.GetSpawnTimes(0).Concat(ComboManager.Instance.GetInitTimeAndMult(2))
			.Concat(new[] { TowerManager.Instance.GetDefenceDistance(1, -1), EnemyManager.Instance.GetEnemySpeed(0, "Normale") }).ToArray();
	}

	[Fact]
	public void WavesSpawnAtTheirPointsWalkToTheCentreAndCostLivesAndSkippingPays()
	{
		Play();
		// Level 2 starts with 12 lives.
		Assert.Equal(12, PlayerBase.Instance.CurrentPlayerLives);
		RunUntil(() => EnemyManager.Instance.GetActiveEnemies().Count > 0, 10f);
		Assert.Equal(0, SpawnManager.Instance.GetLastWave());
		Assert.Equal(EnemyManager.eEnemyType.HALFSTEP, EnemyManager.Instance.GetActiveEnemies()[0].m_eEnemyType);
		// The first enemy appears at its spawn point's first path node, within 0.05.
		Assert.True(Vector3.Distance(GameObject.Find("SpawnPoint_0/Path_0").transform.position, EnemyManager.Instance.GetActiveEnemies()[0].transform.position) < 0.05f);

		// The skip button shows for the second half of the wait; skipped, the next wave comes at once and the seconds left pay 3 each
		RunUntil(() => GameObject.Find("SGUI_Game").GetComponent<InGameGUI>().SkipIsActive && SpawnManager.Instance.GetLastWave() == 0 && SpawnManager.Instance.TimeBeforeNextWave < 8f, 20f);
		float fLeft = 0f;
		// The time left is read as the skip happens, since once the next wave starts the counter
		// no longer holds it.
		SpawnManager.Instance.OnSkipEvent += () => fLeft = SpawnManager.Instance.TimeBeforeNextWave;
		int iMoney = Money;
		Do("tap Ingame_SkipToNextWave");
		Assert.Equal(1, SpawnManager.Instance.GetLastWave());
		// RunUntil stops on the first frame below 8 seconds, so the time left is just under 8. At
		// 7.9, for example, (int)7.9 × 3 = 21 is paid.
		Assert.True(fLeft > 5f);
		Assert.Equal(iMoney + (int)fLeft * 3, Money);

		RunUntil(() => PlayerBase.Instance.CurrentPlayerLives < 12, 40f);
		// One enemy reaching the centre costs exactly one life, leaving 11.
		Assert.Equal(11, PlayerBase.Instance.CurrentPlayerLives);
	}

	[Fact]
	public void ATowerBuiltOnASlotShootsKillsAndPaysAndIsUpgradedAndSold()
	{
		Play();
		BaseTower oTower = Build("Circle_1/Slot_1", TowerXMLManager.eTowerType.BASE);
		Assert.True(oTower.IsActive());
		// Level 2 starts with 200, and the Basic tower costs 70.
		Assert.Equal(200 - 70, Money);

		int iKills = 0;
		EnemyManager.Instance.OnEnemyDead += () => iKills++;
		RunUntil(() => iKills > 0, 40f);
		// At least one kill pays at least 10.
		Assert.True(Money >= 130 + 10);

		int iMoney = Money;
		Do("tap Circle_1/Slot_1", "wait 0.5");
		TapAt(RingButton(999));
		Assert.Equal(0, oTower.CurrentUpgrade);
		Assert.Equal(iMoney - 50, Money);

		Do("tap Circle_1/Slot_1", "wait 0.5");
		TapAt(RingButton(0));	// sell: the tower's type, negated
		Assert.False(oTower.IsActive());
		Assert.Null(GameObject.Find("Circle_1/Slot_1").GetComponent<Slot>().GetSlotTower());
		// The sale refunds three quarters of all that was spent on the tower, in integer maths:
		// (70 + 50) × 3 / 4 = 90.
		Assert.Equal(iMoney - 50 + (70 + 50) * 3 / 4, Money);
	}

	[Fact]
	public void ATowerIsRefusedWithoutTheMoneyForIt()
	{
		Play();
		// One short of the Basic tower's 70, so Build returns null and nothing is spent.
		StoreManager.Instance.m_oInMatchStore.Money = 69;
		Assert.Null(Build("Circle_1/Slot_1", TowerXMLManager.eTowerType.BASE));
		Assert.Equal(69, Money);
	}

	[Fact]
	public void DraggingARingTurnsItWithItsTowersWhileTheGamePauses()
	{
		Play();
		BaseTower oTower = Build("Circle_1/Slot_1", TowerXMLManager.eTowerType.BASE);
		Vector3 v3Before = oTower.transform.position;
		bool bPaused = false;
		GameManager.Instance.OnPauseForCircleRotation += () => bPaused = true;
		// The drag is in screen units and turns the outer ring by about 45 degrees.
		Do("drag Circle_1 0 200", "wait 1");

		Assert.True(bPaused);
		// The pause fired during the drag and had ended by the time the wait was over.
		Assert.False(GameManager.Instance.IsPausedForCircleRotation());
		// An unchanged magnitude means the tower turned about the world origin; it also stays on
		// its slot, which turned with the ring.
		Assert.Equal(v3Before.magnitude, oTower.transform.position.magnitude, 3);
		Assert.Equal(45f, Vector3.Angle(v3Before, oTower.transform.position), 1);
		Assert.True(oTower.transform.position.y > v3Before.y);
		Assert.True(Vector3.Distance(oTower.transform.position, GameObject.Find("Circle_1/Slot_1").transform.position) < 0.001f);
	}

	[Fact]
	public void AnEnemyReachingTheCentreWithTheLastLifeEndsTheLevelInGameOver()
	{
		Play();
		PlayerBase.Instance.CurrentPlayerLives = 1;
		// With one life left, the first enemy to reach the centre ends the level.
		RunUntil(() => GameManager.Instance.IsLevelEnded(), 40f);
		Assert.Equal(0, PlayerBase.Instance.CurrentPlayerLives);
		// A lost level opens no later level.
		Assert.False(PlayerPrefs.HasKey("LEVEL_3"));
		// The final menu needs time to come in before its game-over face can be found.
		UnityHost.Run(3f);
		Assert.NotNull(GameObject.Find("FinalInterface_GameOverFace"));
	}
}
