using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class PowerUpsTests
{
	/// <summary>
	/// Index i gives the PowerUp_i unlock key and the PU_ count key; the tests also build "PU_" +
	/// e, so these names follow the enum's names.
	/// </summary>
	static readonly string[] s_asNames = { "REWIND", "FREEZING", "FIRERAIN", "GOODNIGHT", "CENTRIFUGE", "LEVELUP" };

	// Level iLevel's start menu on a phone that has seen the first-time cards, with every power-up unlocked and two of each owned,
	// then these prefs set
	static void Level(int iLevel = 2, params object[] aoPrefs)
	{
		// Each power-up is unlocked (PowerUp_i = 1) and owned twice (PU_name = 2).
		object[] aoOwned = Enumerable.Range(0, s_asNames.Length).SelectMany(i => new object[] { "PowerUp_" + i, 1, "PU_" + s_asNames[i], 2 }).ToArray();
		// The test's prefs come after the defaults, so a pair such as "PU_GOODNIGHT", 0 overrides
		// the two owned.
		global::Play.Level(iLevel, Seen("NewTowerAvailable_0", "NewTowerAvailable_1", "ComboAdviceShowed").Concat(aoOwned).Concat(aoPrefs).ToArray());
	}

	// Level 2 played, with a Basic tower on the inner ring's Slot_1 before the first wave, until enemies are on the outer ring
	static void Play()
	{
		Level();
		Begin();
	}

	static void Begin()
	{
		Do("tap StartInt_PlayButton", "wait 3", "tap Circle_1/Slot_1", "wait 0.5");
		TapRing(0);
		// Up to 40 s for at least three enemies on the outer ring.
		RunUntil(() => EnemyManager.Instance.GetActiveEnemies().Count(o => Ring(o) == 2) >= 3, 40f);
	}

	// The ring button of a tower type (0 sells a Basic tower)
	static void TapRing(int iType)
	{
		Host.Tap(RingButton(iType));
		UnityHost.Run(0.5f);
	}

	// Opens the launcher (a second tap when a power-up's end left only its button up)
	static void Open()
	{
		PowerUpLaunchGUI oLauncher = GameObject.Find("SGUI_Game").GetComponent<PowerUpLaunchGUI>();
		// At most two taps, stopping as soon as the launcher shows.
		for (int i = 0; i < 2 && !oLauncher.IsShown(); i++) Do("tap Ingame_PowerUpSelection_button", "wait 1");
	}

	static void Tap(PowerUpManager.ePowerUpType e)
	{
		// Throws when no launcher button of that type is shown, so the launcher must be open
		// first.
		Host.Tap(UnityEngine.Object.FindObjectsOfType(typeof(PUInGameGUI)).Cast<PUInGameGUI>().First(o => o.GetElementType() == (int)e).gameObject);
	}

	static void Launch(PowerUpManager.ePowerUpType e)
	{
		Open();
		Tap(e);
	}

	static bool Alive(BaseEnemy o)
	{
		return EnemyManager.Instance.GetActiveEnemies().Contains(o);
	}

	static int Ring(BaseEnemy o)
	{
		Circle oCircle = o.EnemyMovement.GetParentCircle(o.gameObject);
		// An enemy with no parent circle counts as ring 0, never as the outer ring.
		return oCircle != null ? oCircle.m_iCircleIndex : 0;
	}

	static int Money { get { return StoreManager.Instance.m_oInMatchStore.Money; } }
	static int Lives { get { return PlayerBase.Instance.CurrentPlayerLives; } }
	static Dictionary<string, int> Combos { get { return ComboManager.Instance.GetComboMatch(); } }
	static BaseTower Tower { get { return GameObject.Find("Circle_1/Slot_1").GetComponent<Slot>().GetSlotTower(); } }

	[Theory]
	[InlineData(PowerUpManager.ePowerUpType.REWIND)]
	[InlineData(PowerUpManager.ePowerUpType.FREEZING)]
	[InlineData(PowerUpManager.ePowerUpType.FIRERAIN)]
	[InlineData(PowerUpManager.ePowerUpType.GOODNIGHT)]
	[InlineData(PowerUpManager.ePowerUpType.CENTRIFUGE)]
	[InlineData(PowerUpManager.ePowerUpType.LEVELUP)]
	public void EachPowerUpLaunchedFromTheMatchDoesItsWorkForAWhileAndCostsOneOwned(PowerUpManager.ePowerUpType e)
	{
		Level();
		PUStartGUI oOffered = UnityEngine.Object.FindObjectsOfType(typeof(PUStartGUI)).Cast<PUStartGUI>().Single(o => o.GetElementType() == (int)e);
		Assert.Equal("2", oOffered.transform.Find("Num").GetComponent<sGUILabel>().text);	// on the start menu, with the number owned
		Begin();
		PowerUpManager oPowerUps = PowerUpManager.Instance;
		// Hard-coded from level 2's figures, so it must follow them if they change.
		int iMoney = 200 - 70, iLives = Lives;	// as the first wave began
		if (e == PowerUpManager.ePowerUpType.REWIND)
		{
			// Since the wave began: a combo, and the tower sold
			Launch(PowerUpManager.ePowerUpType.FIRERAIN);
			// Waits for the fire rain to end with a combo recorded, so the rewind has a combo to
			// take back.
			RunUntil(() => !oPowerUps.IsPowerUpLaunched() && Combos.Count > 0, 10f);
			Do("tap Circle_1/Slot_1", "wait 0.5");
			TapRing(0);
			// The tower is gone and the money differs from the wave's start. The rewind's equality
			// checks then prove a restore, not an unchanged state.
			Assert.Null(Tower);
			Assert.NotEqual(iMoney, Money);
		}
		// Opened before the snapshot, so the enemies are taken just before the tap.
		Open();
		// Snapshot of every enemy, and of those on the outer ring, before the launch.
		BaseEnemy[] aoEnemies = EnemyManager.Instance.GetActiveEnemies().ToArray(), aoOuter = aoEnemies.Where(o => Ring(o) == 2).ToArray();
		// The slot's place before the ring spins.
		Vector3 v3Slot = GameObject.Find("Circle_2/Slot_0").transform.position;
		List<float> afOuterKills = new List<float>();
		// The time of each outer enemy's death, for the one-by-one check.
		EnemyManager.Instance.OnEnemyDeadWithObj += o => { if (aoOuter.Any(x => x.gameObject == o)) afOuterKills.Add(Time.time); };
		Tap(e);
		Assert.True(oPowerUps.IsPowerUpActive((int)e));
		// The tap itself takes one of the two owned.
		Assert.Equal(1, PlayerPrefs.GetInt("PU_" + e));

		switch (e)
		{
			case PowerUpManager.ePowerUpType.REWIND:	// back to the wave's start: its money, lives, combos and towers; no enemies while the clock turns
				Assert.Equal(iMoney, Money);
				Assert.Equal(iLives, Lives);
				Assert.Empty(Combos);
				Assert.Equal(TowerXMLManager.eTowerType.BASE, Tower.eTowerType);
				Assert.Empty(EnemyManager.Instance.GetActiveEnemies());
				Assert.NotNull(GameObject.Find("Rewind_Clock"));
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 6f);
				// No wave has started while the clock turned.
				Assert.Equal(-1, SpawnManager.Instance.GetLastWave());
				RunUntil(() => SpawnManager.Instance.GetLastWave() == 0, 30f);
				break;
			case PowerUpManager.ePowerUpType.FREEZING:	// every enemy stands still, then walks on
				Do("wait 1");
				Vector3[] av3Frozen = aoEnemies.Select(o => o.transform.position).ToArray();
				Do("wait 2");
				// Moved less than 0.01 between one and three seconds after the tap.
				Assert.All(aoEnemies, o => Assert.True(Vector3.Distance(av3Frozen[Array.IndexOf(aoEnemies, o)], o.transform.position) < 0.01f));
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 3f);
				Do("wait 5");
				// Only survivors are checked, since dead enemies no longer walk.
				Assert.All(aoEnemies.Where(Alive), o => Assert.True(Vector3.Distance(av3Frozen[Array.IndexOf(aoEnemies, o)], o.transform.position) > 0.1f));
				break;
			case PowerUpManager.ePowerUpType.FIRERAIN:	// the cloud knocks out every enemy there was
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 3f);
				Assert.DoesNotContain(aoEnemies, Alive);
				break;
			case PowerUpManager.ePowerUpType.GOODNIGHT:	// three hearts fall onto the monster: three lives more
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 4f);
				Assert.Equal(iLives + 3, Lives);
				break;
			case PowerUpManager.ePowerUpType.CENTRIFUGE:	// the outer ring spins and throws off the enemies on it, one by one
				Do("wait 2");
				Assert.True(Vector3.Distance(v3Slot, GameObject.Find("Circle_2/Slot_0").transform.position) > 0.1f);
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 4f);
				Assert.DoesNotContain(aoOuter, Alive);
				Assert.Equal(aoOuter.Length, afOuterKills.Count);
				// Each kill time is paired with the one before it. Kills at 1.0, 1.7 and 2.4 give
				// gaps of 0.7 and 0.7, both over 0.5.
				Assert.All(afOuterKills.Skip(1).Zip(afOuterKills), p => Assert.True(p.First - p.Second > 0.5f));
				break;
			case PowerUpManager.ePowerUpType.LEVELUP:	// the tower one level up, and untouchable, for a while
				// The boost shows as CurrentUpgrade 0; once it ends, the tower is back at -1.
				Assert.Equal(0, Tower.CurrentUpgrade);
				Do("wait 1", "tap Circle_1/Slot_1", "wait 0.5");
				// A tap on the boosted tower opens no ring.
				Assert.Null(GameObject.Find("Ingame_TowerSelectionButton"));
				RunUntil(() => !oPowerUps.IsPowerUpActive((int)e), 5f);
				Assert.Equal(-1, Tower.CurrentUpgrade);
				break;
		}
		// Whatever the branch, nothing is left launched.
		Assert.False(oPowerUps.IsPowerUpLaunched());
	}

	[Fact]
	public void APowerUpUnlockedByALevelComesWithItsFirstFreeOne()
	{
		// Level 4 won opens the Freezing power-up of level 5, after the Rewind of level 2 came with its free one
		Level(4, "PowerUp_1", 0, "PU_FREEZING", 0, "FirstPowerUpGift_0", "No", "NewTowerAvailable_2", 1, "NewTowerAvailable_6", 1);
		Do("tap StartInt_PlayButton", "wait 1", "tap Advice_Button_YesOk", "wait 4");	// its extra slot left empty
		// The level is ended by this call instead of by beating its waves.
		GameManager.Instance.LevelFinished();
		Do("wait 5");
		Assert.Equal(1, PlayerPrefs.GetInt("PowerUp_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("PU_FREEZING"));
	}

	[Fact]
	public void CombosOfQuickKillsShowAndCountTowardTheFuelReward()
	{
		Play();
		Open();
		int iKills = 0;
		EnemyManager.Instance.OnEnemyDead += () => iKills++;
		List<string> asShown = new List<string>();
		ComboManager.Instance.OnComboFinishedOfType += i => asShown.Add("done x" + i);
		Tap(PowerUpManager.ePowerUpType.FIRERAIN);
		// At most 150 frames. The labels are read every frame because each combo's label is only
		// up for a while.
		for (int i = 0; i < 150 && Combos.Count == 0; i++)
		{
			UnityHost.Step(Host.Frame);
			foreach (ComboGUI o in UnityEngine.Object.FindObjectsOfType(typeof(ComboGUI))) asShown.Add(o.transform.Find("Ingame_ComboLabel").GetComponent<sGUILabel>().text);
		}
		// Distinct keeps the order first shown: four kills give "x2", "x3", "x4", "done x4".
		Assert.Equal(Enumerable.Range(2, iKills - 1).Select(i => "x" + i).Concat(new[] { "done x" + iKills }), asShown.Distinct());
		// Combos are keyed by their kill count as a string.
		Assert.Equal(1, Combos[iKills.ToString()]);

		PlayerBase.Instance.CurrentPlayerLives = 12;
		GameManager.Instance.LevelFinished();
		Do("wait 5");
		EndLevelReward oReward = GameManager.Instance.GetEndLevelRewardReference();
		// The combo reward equals that of one combo of iKills kills.
		Assert.Equal(oReward.GetComboReward(iKills), oReward.GetComboReward());
		Assert.True(oReward.GetComboReward() > 0);
		// The fuel reward is the sum of the life, coin and combo parts.
		Assert.Equal(oReward.GetLifeReward() + oReward.GetCoinsReward() + oReward.GetComboReward(), oReward.GetFuelReward());
	}

	[Fact]
	public void ACoinDropsWhereAnEnemyDiesAndATapOnItAddsItsMoney()
	{
		Play();
		// Seeded before the kills, so which death drops a coin is repeatable.
		UnityEngine.Random.seed = 1;	// one of the five dead drops a coin (one in five does)
		List<Vector3> av3Deaths = new List<Vector3>();
		EnemyManager.Instance.OnEnemyDeadWithObj += o => av3Deaths.Add(o.transform.position);
		Launch(PowerUpManager.ePowerUpType.FIRERAIN);
		InGameCoin oCoin = null;
		RunUntil(() => (oCoin = (InGameCoin)UnityEngine.Object.FindObjectOfType(typeof(InGameCoin))) != null, 10f);
		UnityHost.Run(0.5f);
		Assert.Contains(av3Deaths, v => Vector3.Distance(v, oCoin.transform.position) < 0.3f);

		int iMoney = Money, iTouched = 0;
		// Hooked after the coin is found, so only the tap is counted.
		InGameCoinsManager.Instance.OnCoinTouched += () => iTouched++;
		Host.Tap(oCoin.gameObject);
		Assert.Equal(1, iTouched);
		Assert.Equal(iMoney + 5, Money);
		Assert.False(oCoin.gameObject.activeSelf);
	}

	[Fact]
	public void WithNoneLeftAPowerUpOpensItsStoreInsteadAndThePausedMatchGoesOnWhenClosed()
	{
		// Goodnight unlocked, but none owned.
		Level(2, "PU_GOODNIGHT", 0);
		Do("tap StartInt_PlayButton", "wait 3");
		// Waits for the first wave, so the launch happens mid-match.
		RunUntil(() => SpawnManager.Instance.GetLastWave() == 0, 20f);
		int iLives = Lives;
		Launch(PowerUpManager.ePowerUpType.GOODNIGHT);
		Do("wait 1");
		Assert.False(PowerUpManager.Instance.IsPowerUpActive((int)PowerUpManager.ePowerUpType.GOODNIGHT));
		Assert.True(GameManager.Instance.IsPaused());
		Assert.NotNull(GameObject.Find("Advice_Button_NoCancel"));

		Do("tap Advice_Button_NoCancel", "wait 2");
		Assert.False(GameManager.Instance.IsPaused());
		// Closing the store buys nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("PU_GOODNIGHT"));
		Do("wait 3");
		// No hearts fell while the store was open or after it closed.
		Assert.Equal(iLives, Lives);
	}

	[Fact]
	public void APowerUpIsNotLaunchedWhileAnotherRunsNorLaterIfTheMatchRestartedMeanwhile()
	{
		Play();
		Launch(PowerUpManager.ePowerUpType.FREEZING);
		Do("wait 1");
		Launch(PowerUpManager.ePowerUpType.FIRERAIN);
		Assert.False(PowerUpManager.Instance.IsPowerUpActive((int)PowerUpManager.ePowerUpType.FIRERAIN));
		Assert.True(PowerUpManager.Instance.IsPowerUpActive((int)PowerUpManager.ePowerUpType.FREEZING));
		// A refused launch costs nothing.
		Assert.Equal(2, PlayerPrefs.GetInt("PU_FIRERAIN"));

		// Restarted while the Freezing runs, the match launches power-ups again
		Do("tap Ingame_RealPauseButton", "wait 1", "tap PauseInterface_ReplayButton", "wait 2", "tap Advice_Button_YesOk", "wait 3", "tap StartInt_PlayButton", "wait 3");
		RunUntil(() => SpawnManager.Instance.GetLastWave() == 0, 20f);
		Launch(PowerUpManager.ePowerUpType.FIRERAIN);
		Assert.True(PowerUpManager.Instance.IsPowerUpActive((int)PowerUpManager.ePowerUpType.FIRERAIN));
		Assert.Equal(1, PlayerPrefs.GetInt("PU_FIRERAIN"));
	}
}
