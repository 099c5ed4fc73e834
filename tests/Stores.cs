// The stores' rules through the game's callers: the match money (towers, kills, skips), the fuel (level reward, fuel packs),
// and a level load through LevelLoader; each scene holds only the managers that the callers reach.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoresTests
{
	#region Scene pieces

	static void Load(string sScene, Action fBuild)
	{
		// Clears the previous test's scenes before registering this one.
		UnityHost.Reset();
		UnityHost.RegisterScene(sScene, fBuild);
		UnityHost.LoadLevel(sScene);
		// One frame after the load, so the scene's objects have run their first frame before the
		// test.
		UnityHost.Step(Host.Frame);
	}

	// A manager held disabled: it keeps its data without running its own frames (which need the whole game level).
	static T Held<T>(string sName, params object[] aFields) where T : Behaviour
	{
		T c = Scenes.Add<T>(Scenes.Obj(sName), aFields);
		// Disabled after it is added, so only its data is used.
		c.enabled = false;
		return c;
	}

	// LevelsManager with level 5 loaded, as its level file gives it: the money values, and waves of one half-step each, 20 s apart.
	static LevelsManager Level(int iInitialMoney, int iMoneyForSkip, int iWaves, params object[] aFields)
	{
		LevelsManager.LevelInfo oInfo = new LevelsManager.LevelInfo();
		oInfo.m_iInitialMoney = iInitialMoney;
		oInfo.m_iMoneyForSkip = iMoneyForSkip;
		oInfo.m_aoWaves = new List<LevelsManager.Wave>();
		for (int i = 0; i < iWaves; i++)
		{
			// One half-step (enemy type 0) at spawn point 0, 2 s into the wave.
			LevelsManager.Spawn oSpawn = new LevelsManager.Spawn { m_iPoint = 0, m_iEnemyType = 0, m_sEnemyStage = "Normale", m_fTime = 2f };
			oInfo.m_aoWaves.Add(new LevelsManager.Wave { m_aoSpawn = new List<LevelsManager.Spawn> { oSpawn }, m_fTimeBeforeStart = 20f });
		}
		LevelsManager oLevels = Held<LevelsManager>("LevelsManager", aFields);
		// Level 5 set straight into the fields, as if read from its file.
		Scenes.Set(oLevels, "m_iCurrentLevel", 5);
		Scenes.Set(oLevels, "m_oLevelsInfo", oInfo);
		return oLevels;
	}

	// StoreManager with its stores, and the fuel counter of MainStore.
	static void Stores()
	{
		GameObject oStores = Scenes.Obj("StoreManager");
		GameObject oFuelButton = Scenes.Obj("FuelButton");
		Scenes.Add<MainStore>(oStores, "m_oFuelButton", oFuelButton, "m_oFuelLabel", Scenes.Add<sGUILabel>(Scenes.Obj("FuelLabel", oFuelButton)));
		Scenes.Add<TowerStore>(oStores);
		Scenes.Add<InMatchStore>(oStores);
		Scenes.Add<StoreManager>(oStores);
	}

	// The advice popups of SGUI_Common that the fuel store uses: the wait and the confirm advice.
	static void Advices()
	{
		GameObject oCommon = Scenes.Obj("SGUI_Common");
		GameObject oBase = Scenes.Obj("AdviceBase", oCommon);
		Scenes.Add<MeshRenderer>(oBase);
		Scenes.Add<BoxCollider>(oBase);
		GameObject oBkg = Scenes.Obj("AdviceBkg", oBase);
		Scenes.Anim(oBkg, "GUI_AD_PopUp_In", "GUI_AD_PopUp_Out");
		Scenes.Add<AdviceManager>(oCommon, "m_oAdviceBase", oBase, "m_oAdviceBkg", oBkg, "m_oAdviceFuelBkg", Scenes.Obj("AdviceFuelBkg", oBase),
			"m_oAdviceNewBkg", Scenes.Obj("AdviceNewBkg", oBase), "m_oAdvicePowerUpBkg", Scenes.Obj("AdvicePowerUpBkg", oBase),
			"m_oAdviceWikiBkg", Scenes.Obj("AdviceWikiBkg", oBase), "m_oAdviceBackButton", Scenes.Obj("AdviceBackButton", oCommon),
			"m_aoAdvicesInfo", new[] { Advice(AdviceManager.AdviceType.WAIT, oBase), Advice(AdviceManager.AdviceType.CONFIRM, oBase) });
	}

	static AdviceManager.AdviceInfo Advice(AdviceManager.AdviceType eType, GameObject oBase)
	{
		AdviceManager.AdviceInfo oInfo = new AdviceManager.AdviceInfo();
		oInfo.m_eAdviceType = eType;
		// Labels are named after the type, for example "CONFIRM_Message", which the fuel pack test
		// finds.
		oInfo.m_oTitleLabel = Scenes.Add<sGUILabel>(Scenes.Obj(eType + "_Title", oBase));
		oInfo.m_oMessageLabel = Scenes.Add<sGUILabel>(Scenes.Obj(eType + "_Message", oBase));
		oInfo.m_aoAdviceObjects = new[] { oInfo.m_oTitleLabel.gameObject, oInfo.m_oMessageLabel.gameObject };
		return oInfo;
	}

	/// <summary>
	/// Index i is the eEnemyType and the value is its ID. The IDs skip numbers, so type 8 has ID 9.
	/// </summary>
	static readonly int[] s_aiEnemyIDs = { 0, 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 14, 19, 20, 22, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36 };

	// What GameLevel holds for the waves, the enemies and the match money: three waves, ten spawn points (the first with a path),
	// EnemyManager with its catalogue (IDs in eEnemyType order) and the half-step prefab.
	static void Match()
	{
		Load("GameLevel", () =>
		{
			UnityHost.RegisterPrefab("Enemies/HalfStep", HalfStep);
			Stores();
			// 100 to start, 10 a second for a skip, three waves.
			Level(100, 10, 3, "m_aoAudioSource", new[] { Scenes.Add<AudioSource>(Scenes.Obj("Music")), Scenes.Add<AudioSource>(Scenes.Obj("Intro")) });
			Held<GameManager>("GameManager");
			List<EnemyManager.Enemy> aoEnemies = new List<EnemyManager.Enemy>();
			for (int i = 0; i < s_aiEnemyIDs.Length; i++)
				aoEnemies.Add(new EnemyManager.Enemy { m_eType = (EnemyManager.eEnemyType)i, m_iID = s_aiEnemyIDs[i], m_sEnemyPrefabName = i == 0 ? "HalfStep" : "Enemy" + i, m_iPoolSize = 2 });
			Scenes.Add<EnemyManager>(Scenes.Obj("EnemyManager"), "m_aoEnemies", aoEnemies);
			GameObject oTimeImage = Scenes.Obj("TimeImage");
			Scenes.Add<MeshRenderer>(oTimeImage);
			GameObject oLastWave = Scenes.Obj("LastWave");
			Scenes.Obj("LastWaveImage", oLastWave);
			GameObject oSkip = Scenes.Obj("InGame_SkipToNextWave");
			Scenes.Add<BoxCollider>(oSkip);
			Scenes.Anim(oSkip, "GUI_Button_In", "GUI_Button_Out");
			SpawnManager oSpawn = Held<SpawnManager>("SpawnManager", "m_oTimeImage", Scenes.Add<sGUIImage>(oTimeImage), "m_oInGameGUI", Held<InGameGUI>("InGameGUI", "m_oSkipNextWave", oSkip),
				"m_oInGameTutorial", Held<InGameTutorial>("InGameTutorial"), "m_oLastWave", oLastWave, "sndArrowAudio", new AudioClip[2]);
			Scenes.Set(oSpawn, "m_oWaveAudioSource", Scenes.Add<AudioSource>(oSpawn.gameObject));	// as its Start does
			// A path from x = -6 to x = -1, shared by every spawn point.
			GameObject[] aoPath = { Scenes.Obj("Path_0", null, -6f, 0f), Scenes.Obj("Path_1", null, -1f, 0f) };
			for (int i = 0; i < 10; i++)
				Scenes.Add<SpawnPoint>(Scenes.Obj("SpawnPoint_" + i), "m_iID", i, "m_aoPath", aoPath);
		});
	}

	// The Enemies/HalfStep prefab: body sprite, life bars, money label, movement and projectile target.
	static GameObject HalfStep()
	{
		GameObject o = Scenes.Obj("HalfStep");
		GameObject oBody = Scenes.Obj("Body", o);
		Scenes.Add<MeshRenderer>(oBody);
		Scenes.Add<AnimationManager>(oBody);
		GameObject oGreen = Scenes.Obj("GreenLifeBar", o), oRed = Scenes.Obj("RedLifeBar", o);
		Scenes.Add<MeshRenderer>(oGreen);
		Scenes.Add<MeshRenderer>(oRed);
		Scenes.Add<BaseEnemy>(o, "m_oGreenLifeBar", oGreen, "m_oRedLifeBar", oRed, "m_oMoneyLabel", Scenes.Add<sGUILabel>(Scenes.Obj("MoneyLabel", o)),
			"m_oMovementLogicObj", Scenes.Obj("Movement", o), "m_oProjectileTarget", Scenes.Obj("ProjectileTarget", o), "m_eEnemyType", EnemyManager.eEnemyType.HALFSTEP);
		return o;
	}

	#endregion

	#region Match money

	[Fact]
	public void AKillEarnsTheEnemysMoney()
	{
		Match();
		InMatchStore oStore = StoreManager.Instance.m_oInMatchStore;
		oStore.Money = 50;
		EnemyManager.Instance.InitializeEnemyPools();	// as LevelsManager does once it has read the level
		BaseEnemy oEnemy = EnemyManager.Instance.SpawnEnemyOnPoint(GameObject.Find("SpawnPoint_0").GetComponent<SpawnPoint>(), 0, "Normale", 0).GetComponent<BaseEnemy>();

		// EnemyData_J: a "Normale" half-step has 30 life points and is worth 10
		oEnemy.EnemyHitForDamage(20f, TowerXMLManager.eTowerType.BASE);
		// 20 of 30 life points: still alive, nothing earned.
		Assert.Equal(50, oStore.Money);
		oEnemy.EnemyHitForDamage(20f, TowerXMLManager.eTowerType.BASE);
		// 40 damage reaches 30: the kill pays 10.
		Assert.Equal(60, oStore.Money);
		oEnemy.EnemyHitForDamage(20f, TowerXMLManager.eTowerType.BASE);
		// A hit on the dead enemy pays nothing more.
		Assert.Equal(60, oStore.Money);
	}

	[Fact]
	public void ASkipEarnsTheLevelsMoneyForEachSecondLeft()
	{
		Match();
		InMatchStore oStore = StoreManager.Instance.m_oInMatchStore;
		oStore.Money = 50;
		int iEarned = 0;
		oStore.OnMoneyEarned += () => iEarned++;
		SpawnManager oSpawn = SpawnManager.Instance;
		oSpawn.LevelSelected();		// as on LevelsManager.OnLevelSelected
		oSpawn.StartSpawn(0);		// as on GameManager.OnMatchStarted

		// No wave is running yet, so there are no seconds to pay for.
		oSpawn.SkipToNextWave();	// the first wave called early: no wave is skipped
		Assert.Equal(50, oStore.Money);
		Assert.Equal(0, oSpawn.GetLastWave());
		oSpawn.SkipToNextWave();	// the second wave, 20 s early, at 10 a second
		Assert.Equal(1, oSpawn.GetLastWave());
		// 20 s left at 10 a second: 50 + 200 = 250.
		Assert.Equal(50 + 20 * 10, oStore.Money);
		// The whole skip payment raises the event once.
		Assert.Equal(1, iEarned);
	}

	[Fact]
	public void ATowerBoughtWithTooLittleMoneyIsRefusedAndNothingIsPaid()
	{
		Load("Match", () =>
		{
			Stores();
			Scenes.Add<TowerXMLManager>(Scenes.Obj("TowerXMLManager"));
			Scenes.Add<TowerManager>(Scenes.Obj("TowerManager"));
		});
		InMatchStore oStore = StoreManager.Instance.m_oInMatchStore;
		int iTower = (int)TowerXMLManager.eTowerType.POWER;
		int iCost = TowerXMLManager.Instance.m_aoTowerInfo[iTower].m_iCost;

		// One short of the cost: refused, no tower given, and the money untouched.
		oStore.Money = iCost - 1;
		Assert.False(oStore.CanBuyTower(iTower));
		Assert.Null(TowerManager.Instance.GetNewTower(iTower));
		Assert.Equal(iCost - 1, oStore.Money);

		oStore.Money = iCost;
		Assert.True(oStore.CanBuyTower(iTower));
		Assert.True(oStore.BuyTower(iTower));
		// The exact cost leaves zero.
		Assert.Equal(0, oStore.Money);
	}

	#endregion

	#region Fuel

	[Fact]
	public void TheEndOfLevelRewardAddsToTheFuel()
	{
		Load("Match", () =>
		{
			Stores();
			Level(100, 10, 0);
			Held<PlayerBase>("PlayerCenter");
			Held<ComboManager>("ComboManager");
			GameObject oGame = Scenes.Obj("GameManager");
			Scenes.Add<GameManager>(oGame).enabled = false;
			Scenes.Add<EndLevelReward>(oGame);
		});
		MainStore oFuel = StoreManager.Instance.m_oMainStore;
		oFuel.AddFuel(100);
		PlayerBase.Instance.CurrentPlayerLives = 3;
		StoreManager.Instance.m_oInMatchStore.Money = 300;
		ComboManager.Instance.SetComboMatch(new Dictionary<string, int> { { "2", 2 }, { "6", 1 } });

		EndLevelReward oReward = GameObject.Find("GameManager").GetComponent<EndLevelReward>();
		oReward.CalculateFuelReward();
		// FuelRewardData_J, for a level with no rewards of its own: 2 a life, a tenth of the coins up to 50, 1 a 2-combo and 5 a 6-combo
		Assert.Equal(3 * 2 + 30 + 2 * 1 + 5, oReward.GetFuelReward());
		// 6 + 30 + 2 + 5 = 43, added onto the 100 already held.
		Assert.Equal(100 + oReward.GetFuelReward(), oFuel.Fuel);
	}

	[Fact]
	public void AFuelPackWhosePurchaseFailsAddsNoFuel()
	{
		Load("MenuLevel", () =>
		{
			Stores();
			Advices();
		});
		// Set to fail here rather than left to the default.
		Unibiller.SetPurchaseSucceedsForTest(false);
		UnityHost.Run(0.2f);
		MainStore oFuel = StoreManager.Instance.m_oMainStore;
		oFuel.AddFuel(100);

		// The first pack.
		oFuel.BuyFuelPackPressed(0);
		UnityHost.Run(2f);
		Assert.Equal(100, oFuel.Fuel);
		AdviceManager oAdvice = StoreManager.Instance.oAdviceManager;
		Assert.True(oAdvice.IsAdviceOfType(AdviceManager.AdviceType.CONFIRM));
		Assert.Equal(Language.Get("ADV_ERROR_PROCESS", GameManager.sk_sTUTADV_SHEET), GameObject.Find("CONFIRM_Message").GetComponent<sGUILabel>().text);
	}

	#endregion

	#region Level load

	[Fact]
	public void LevelLoaderAnnouncesTheLoadThenLoadsTheScene()
	{
		Load("GameLevel", () =>
		{
			GameObject oLoading = Scenes.Obj("LoadingGUI");
			oLoading.SetActive(false);
			Level(100, 10, 0, "m_oLoadingGUI", oLoading, "m_oLevelLoader", Scenes.Add<LevelLoader>(Scenes.Obj("LevelLoader")));
		});
		// Registered after the load, so BackToMenu has a scene to go to.
		UnityHost.RegisterScene("MenuLevel", () => Scenes.Obj("MenuManager"));
		List<string> asAnnounced = new List<string>();
		// Records which scene is loaded when the load is announced.
		GameObject.Find("LevelLoader").GetComponent<LevelLoader>().OnBeforeLoadLevel += () => asAnnounced.Add(Application.loadedLevelName);

		LevelsManager.Instance.BackToMenu();
		// Announced while still in GameLevel, before the scene changes.
		Assert.Equal(new[] { "GameLevel" }, asAnnounced);
		Assert.True(GameObject.Find("LoadingGUI").activeSelf);
		// The new scene takes over on the next frame.
		UnityHost.Step(Host.Frame);
		Assert.Equal("MenuLevel", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("MenuManager"));
		// The old scene's objects are gone.
		Assert.Null(GameObject.Find("LevelsManager"));
		// Announced only once for the whole load.
		Assert.Single(asAnnounced);
	}

	#endregion
}
