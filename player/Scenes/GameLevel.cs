// The game scene (GameLevel): the managers of a match, the sleeping monster, the spawn points and their paths; and the level
// backgrounds ("Bkg/<name>") that LevelsManager instantiates, which hold the rings with their slots and paths.
// The world lies in the plane z = 0 round the monster at the origin, seen by a perspective "Main Camera" from z = -10.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const int IgnoreRaycastLayer = 2, CircleLayer = 9, SlotLayer = 10, UbaldoLayer = 11;

	// The game's 24 levels (6 worlds of 4): the first two with one ring, the others two
	const int LevelCount = 24;
	static readonly string[] s_asBackgrounds = { "World1_OneRing", "World1_TwoRings" };

	static void GameLevel()
	{
		Camera oGUICamera = GUICamera();
		LevelLoader oLoader = Loader();
		Sound();
		GameObject oCommon = Common();
		StoreManager oStore = Store(oCommon);
		Menu(oCommon, oStore);
		AdviceManager oAdvice = oCommon.GetComponent<AdviceManager>();

		// The perspective camera that Zoom moves between its own place and MainCameraLimit's
		Camera oCamera = Cam("Main Camera", "MainCamera", ~(1 << GUILayer | 1 << SliceLayer), 0f);
		oCamera.orthographic = false;
		Obj("MainCameraLimit", null, 0f, 0f, -6f);

		InGameTutorial oTutorial = Tutorial(oGUICamera);
		PlayerBase oPlayer = Player(oGUICamera);
		GameObject oAttackDistance = Drawn("AttackDistance");
		Add<EndLevelReward>(Add<GameManager>(Obj("GameManager"), "m_oLevelLoader", oLoader, "m_oInGameTutorial", oTutorial, "m_oAdvice", oAdvice,
			"m_oAttackDistanceGraphic", oAttackDistance, "m_asndPlayerCommonHit", new[] { Snd("Ubaldo_Hit_0"), Snd("Ubaldo_Hit_1") },
			"m_sndPlayerThirdLastHit", Snd("Ubaldo_ThirdLastHit"), "m_sndPlayerSecondLastHit", Snd("Ubaldo_SecondLastHit"), "m_sPlayerLastHit", "Sounds/Ubaldo_LastHit").gameObject);

		GameObject oLevels = Obj("LevelsManager"), oVideo = Drawn("IntroVideo", null, 0f, 0f, -1f);
		string[] asBackgrounds = new string[LevelCount];
		CirclesManager.LevelCircles[] aoLevels = new CirclesManager.LevelCircles[LevelCount];
		for (int i = 0; i < LevelCount; i++)	// the rings register in entry 0 (one room for the first); the level's entry gets them
		{
			asBackgrounds[i] = s_asBackgrounds[i < 2 ? 0 : 1];
			aoLevels[i] = new CirclesManager.LevelCircles { m_oLevelXML = Resources.Load("Levels/Levels_Data_" + i) as TextAsset, m_ascpCircles = new Circle[i == 0 ? 1 : 0] };
		}
		Add<LevelsManager>(oLevels, "m_asLevelBackgrounds", asBackgrounds, "m_oAdviceManager", oAdvice, "m_oLevelLoader", oLoader,
			"m_oWaitingPlayLoop", Snd("WaitingPlayLoop"), "m_oIntroMusic", Snd("IntroMusic"), "m_oFinalWaveStartSound", Snd("FinalWaveStart"), "m_oIntroBellsAudio", Snd("IntroBells"),
			"m_aoAudioSource", new[] { oLevels.AddComponent<AudioSource>(), oLevels.AddComponent<AudioSource>() }, "m_oEchoFilter", Add<AudioEchoFilter>(oLevels),
			"m_oHighPassFilter", Add<AudioHighPassFilter>(oLevels), "m_oUbaldoAudioSource", oPlayer.GetComponent<AudioSource>(), "m_oVideoTarget", oVideo,
			"m_oIntroVideo", oVideo.GetComponent<MeshRenderer>(), "m_fFadeOutMusicTime", 1f, "m_fFadeOutMusicTimeForPause", 0.5f, "m_fTacticalPauseMusicDumpenedValue", 0.3f);

		Add<SpawnManager>(Obj("SpawnManager"), "m_oInGameTutorial", oTutorial, "m_fAnticipationTime", 3f, "m_fRotationTime", 1f, "m_fFadeInTime", 0.5f, "m_fFadeOutTime", 0.5f,
			"sndArrowAudio", new[] { Snd("WaveArrow"), Snd("WaveArrowLeader") });
		SpawnPoints();
		Enemies();
		GameObject oTowers = Obj("TowerManager");
		Add<BarrierManager>(oTowers, "m_iBarrierPoolNum", 5, "m_asBarrier_Prefab", s_asBarriers);
		TowerManager oTowerManager = Add<TowerManager>(oTowers, "m_asTowerPrefabName", s_asTowers, "m_oAdviceManager", oAdvice, "m_oWiki", oCommon.GetComponent<Wiki>(),
			"m_aoTowerColors", new[] { Color.white, Color.red, Color.green, new Color(0f, 1f, 1f), new Color(1f, 1f, 0f), Color.black, new Color(1f, 0f, 1f), Color.blue, new Color(0.5f, 0.5f, 0.5f) });
		Add<CirclesManager>(Obj("CirclesManager"), "m_aoLevelCircles", aoLevels, "m_oMovementPitchCurve", new AnimationCurve(new Keyframe(0f, 1.2f), new Keyframe(0.3f, 0.8f)));
		SpecialElements(oGUICamera);
		PowerUpManager oPowerUps = PowerUps(PowerUpScripts(oGUICamera));
		int[] aiUnlockLevels = { 2, 5, 9, 13, 17, 21 };
		for (int i = 0; i < aiUnlockLevels.Length; i++)
			SetFields(oPowerUps.GetPowerUp(i), "m_iAvailableFromLevelUnlock", aiUnlockLevels[i], "m_sTexturePU", "GUI/PowerUps/PU_" + i, "m_sTextureGrayedPU", "GUI/PowerUps/PU_Grayed_" + i);
		ComboManager oCombos = Add<ComboManager>(Obj("ComboManager"), "m_iPoolSize", 5, "m_oAdviceManager", oAdvice, "m_oComboTexture", new Texture { name = "Combo" });
		Add<InGameCoinsManager>(Obj("InGameCoinsManager"), "m_sndCoinSpawn", Snd("CoinSpawn"), "m_sndCoinTouch", Snd("CoinTouch"));
		Statistics();
		Add<TacticalPauseEffect>(Obj("TacticalPauseEffect"));
		SFX();

		GameGUI();

		// The world's references into the game GUI
		GameObject oGUI = GameObject.Find("SGUI_Game"), oLives = GameObject.Find("Ingame_LivesLabel"), oLoading = Obj("LoadingGUI", oGUI);
		Set(oLevels.GetComponent<LevelsManager>(), "m_oLoadingGUI", oLoading);
		Set(oTowerManager, "m_oSelectionInterface", oGUI.GetComponent<TowerNewSelectionGUI>());
		Set(oPlayer, "m_oLivesLabel", oLives.GetComponent<sGUILabel>());
		Set(oPowerUps.GetPowerUp((int)PowerUpManager.ePowerUpType.GOODNIGHT).m_oPowerUp, "m_oLifeGUI", oLives);
		GameObject oCombo = Obj("Ingame_Combo", GameObject.Find("Ingame_ComboCanvas"));
		GameObject oComboImage = Drawn("Ingame_ComboImage", oCombo);
		Add<ComboGUI>(oCombo, "m_oComboLabel", Add<sGUILabel>(Drawn("Ingame_ComboLabel", oCombo)), "m_oComboImage", Add<sGUIImage>(oComboImage));
		Set(oCombos, "m_oComboPrefab", Add<sGUICanvas>(oCombo));
	}

	#region Managers

	// The sleeping monster: its frame animations, its voice, its heart popup (a template for the pool), its touch collider
	static PlayerBase Player(Camera oGUICamera)
	{
		GameObject o = Drawn("PlayerCenter");
		o.layer = UbaldoLayer;
		Add<BoxCollider>(o, "size", new Vector3(0.6f, 0.6f, 0.2f));
		FrameAnims(o, "Sleep", "Disgusted0", "Disgusted1", "Disgusted2", "Fart");
		Add<AudioSource>(o);
		Add<Animation>(o);
		GameObject oHeart = Obj("HeartAndLives", o, 0f, 0.5f);
		GameObject oHeartLabel = Drawn("Lives", oHeart, 0.2f);
		Add<HeartAndLives>(oHeart, "m_objImage", Drawn("Heart", oHeart), "m_objLabel", oHeartLabel, "m_fBounceScale", 1.3f, "m_fBounceTime", 0.2f, "m_fWaitTillNextLostLifeTime", 0.5f);
		Add<sGUILabel>(oHeartLabel);
		oHeart.SetActive(false);
		return Add<PlayerBase>(o, "m_fBounceScale", 1.3f, "m_fBounceTime", 0.2f, "m_oSoulTarget", Obj("SoulTarget", o, 0f, 0.1f), "m_oHeartAndLives", oHeart,
			"m_oGUICamera", oGUICamera.gameObject, "m_aoSleepAudios", new[] { Snd("Snore_0"), Snd("Snore_1") }, "m_oFartAudios", new[] { Snd("Fart_0"), Snd("Fart_1") },
			"m_oUbaldoLayer", (LayerMask)(1 << UbaldoLayer));
	}

	// The tutorial's own GUI: a panel with its text and skip button, the hands that point at a slot, a special element or the power-up button,
	// the ring's arrow. It lies under SGUI_Common, whose Actions_Common gets the skip button's taps.
	static InGameTutorial Tutorial(Camera oGUICamera)
	{
		GameObject o = Obj("InGameTutorial", GameObject.Find("SGUI_Common"));
		GameObject oInterface = Obj("Tutorial_Interface", o), oPanel = Obj("Tutorial_PanelInfo", oInterface, 0f, 3.5f);
		Anim(oPanel, "GUI_TU_PopUp_In", "GUI_TU_PopUp_Out");
		Btn("Tutorial_SkipButton", oPanel, 5f, 0f, "InGameTutorial");
		GameObject oSlotHand = Drawn("Tutorial_SlotHand", oInterface), oSEHand = Drawn("Tutorial_SpecialElementHand", oInterface);
		Add<BoxCollider>(oSlotHand);
		FrameAnims(oSlotHand);
		Add<BoxCollider>(oSEHand);
		oSlotHand.layer = oSEHand.layer = IgnoreRaycastLayer;	// their colliders only size them (SetupTutorialHand): the button a hand points at takes the tap
		return Add<InGameTutorial>(o, "m_oTutorialInterface", oInterface, "m_oTutorialPanelInfo", oPanel, "m_oTutorialLabel", Add<sGUILabel>(Obj("Tutorial_Label", oPanel)),
			"m_oGUICamera", oGUICamera.gameObject, "m_oSlotHand", oSlotHand, "m_oSpecialElementHand", oSEHand, "m_oPowerUpHand", Drawn("Tutorial_PowerUpHand", oInterface),
			"m_oArrow", Anim(Drawn("Tutorial_Arrow", oInterface), "ArrowCircle").gameObject, "m_iNumOfEnemyDiedBeforeUpgradeT", 2, "m_fTimeForSkiptTutorial", 15f,
			"m_fTimeBeforePowerUpTutorial", 3f, "m_fTimeBeforeCircleTutorial", 10f, "m_iWaveWhereStartTutorial", 1, "m_iRemovalTutStartWave", 3);
	}

	// Ten entrances round the rings (SpawnManager keeps ten), each with its path from outside to the outer ring's edge
	static void SpawnPoints()
	{
		GameObject oPoints = Obj("SpawnPoints");
		for (int i = 0; i < 10; i++)
		{
			GameObject o = Obj("SpawnPoint_" + i, oPoints);
			// Its warning arrow where the path comes in: hidden until a wave is about to come from it; a pulse and a glow over blank art
			GameObject oArrow = Point("AnticipationArrow", o, 3.4f, 36f * i);
			Add<MeshRenderer>(oArrow).material = new Material();
			Add<AnticipationArrowPulse>(oArrow, "m_fPulseTime", 0.5f);
			Add<AnticipationArrowGlow>(Drawn("AnticipationArrow_Glow", oArrow), "m_fGlowTime", 0.5f);
			oArrow.SetActive(false);
			Add<SpawnPoint>(o, "m_aoPath", new[] { Point("Path_0", o, 4f, 36f * i), Point("Path_1", o, 2.7f, 36f * i) }, "m_iID", i, "m_oAnticipationArrow", oArrow);
		}
	}

	// The enemy list, in eEnemyType order with the ids that the level files spawn; the bosses' own paths. A ghost's path runs from
	// its spawn point through the rings to just before the monster, where DisappearEnemyMovement puts it back at its distance.
	static void Enemies()
	{
		int[] aiIDs = { 0, 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 14, 19, 20, 22, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36 };
		List<EnemyManager.Enemy> aoEnemies = new List<EnemyManager.Enemy>();
		for (int i = 0; i < aiIDs.Length; i++)
		{
			EnemyManager.eEnemyType e = (EnemyManager.eEnemyType)i;
			bool bBoss = e.ToString().Contains("BOSS") && e != EnemyManager.eEnemyType.SPLITBOSS_3 && e != EnemyManager.eEnemyType.SPLITBOSS_4;	// a split boss's quarters and eighths come four and eight at once
			aoEnemies.Add(new EnemyManager.Enemy { m_eType = e, m_iID = aiIDs[i], m_sEnemyPrefabName = "Enm_" + e, m_iPoolSize = bBoss ? 3 : 12 });
		}
		GameObject o = Obj("EnemyManager");
		Add<EnemyManager>(o, "m_fDelayTimeForAppear", 1f, "m_aoEnemies", aoEnemies, "m_afLevelMaxOffset", new[] { 0.05f, 0.05f, 0.05f },
			"m_aoGhostPathElements", new[] { Path("GhostPath_0", o, 0f, false, 4f, 0.3f), Path("GhostPath_1", o, 36f, false, 4f, 0.3f) },
			"m_aoGeneratorPathElements", new[] { Path("GeneratorPath_0", o, 180f, false, 4f, 2.7f), Path("GeneratorPath_1", o, 180f, false, 2.7f, 2.6f) },
			"m_oInhibitorPathElement", Path("InhibitorPath", o, 90f, false, 4f, 2.7f));
	}

	// The special elements (their prefabs by SEType) and the coin and "+N" label that fly to the GUI when one is tapped
	static void SpecialElements(Camera oGUICamera)
	{
		GameObject o = Obj("SEManager");
		Add<AudioSource>(o);
		SEManager.SEData[] aoData = new SEManager.SEData[(int)SEManager.SEType.COUNT];
		for (int i = 0; i < aoData.Length; i++) aoData[i] = new SEManager.SEData { m_eType = (SEManager.SEType)i, m_sSEPrefab = ((SEManager.SEType)i).ToString() };
		GameObject oCoin = Drawn("SE_Coin", o), oTarget = Obj("SE_CoinTarget", o, 7.5f, 4f);
		oCoin.layer = oTarget.layer = GUILayer;
		Add<BoxCollider>(oCoin, "size", new Vector3(0.5f, 0.5f, 0.1f));
		GameObject oLabel = Drawn("SE_MoneyLabel", oCoin, 0.5f);
		Add<SEManager>(o, "m_aoSEDatas", aoData, "m_oSpecialElementLayer", (LayerMask)(1 << SELayer), "m_fMinLimitPercentHeigthFromTop", 0.1f,
			"m_fMaxLimitPercentHeigthFromTop", 0.3f, "m_oSpawnElementsSound", Snd("SESpawn"), "m_oTapElementSound", Snd("SETap"), "m_oQuickElementSound", Snd("SEQuick"),
			"m_oSEMoneyLabel", Add<sGUILabel>(oLabel), "m_oSECoinImage", oCoin, "m_oSECoinTarget", oTarget, "m_oGUICamera", oGUICamera);
	}

	// The power-up scripts, by ePowerUpType, with what each shows: the clock of Rewind, the hearts and "good night" of GoodNight...
	static BasePowerUp[] PowerUpScripts(Camera oGUICamera)
	{
		GameObject o = Obj("PowerUps");
		GameObject oRewind = Obj("PU_Rewind", o), oGoodNight = Obj("PU_GoodNight", o), oFireRain = Obj("PU_FireRain", o), oEffect = Drawn("GoodNight_Effect", oGoodNight);
		GameObject oClock = Drawn("Rewind_Clock", oRewind), oHand = Drawn("Rewind_ClockHand", oClock);
		Drawn("GoodNight_Text", oEffect);
		oClock.SetActive(false);
		BasePowerUp[] ao =
		{
			Add<RewindPowerUp>(oRewind, "m_oSFX_PlayPosition", Obj("Rewind_SFX", oRewind), "m_oClock", oClock, "m_oClockHand", oHand, "m_iWavesRewinded", 1),
			Add<FreezingPowerUp>(Obj("PU_Freezing", o)),
			Add<FireRainPowerUp>(oFireRain, "m_fTotTimeForEnemiesKill", 2f, "m_oFartFXPosition", Obj("FireRain_FX", oFireRain, 0f, 0.3f)),
			Add<GoodNightPowerUp>(oGoodNight, "m_iExtraLives", 3, "m_aoHearts", new[] { Drawn("Heart_0", oGoodNight), Drawn("Heart_1", oGoodNight), Drawn("Heart_2", oGoodNight) },
				"m_fFallTime", 1f, "m_oGoodNight_Effect", oEffect, "m_oGUICamera", oGUICamera.gameObject),
			Add<CentrifugePowerUp>(Obj("PU_Centrifuge", o), "m_fAngleToRotate", 720f),
			Add<LevelUpPowerUp>(Obj("PU_LevelUp", o), "m_fEmptySlotFXDuration", 2f)
		};
		foreach (BasePowerUp oPowerUp in ao) SetFields(oPowerUp, "m_fPowerUpDuration", 5f, "m_oPowerUpSound", Snd(oPowerUp.name));
		return ao;
	}

	// The particle effects, one template (tagged SFX) for each kind, that SFXManager pools
	static void SFX()
	{
		GameObject o = Obj("SFXManager");
		Add<SFXManager>(o);
		foreach (SFXEnum e in Enum.GetValues(typeof(SFXEnum)))
		{
			if (e == SFXEnum.EMPTY) continue;
			GameObject oEffect = Obj("SFX_" + e, o);
			oEffect.tag = "SFX";
			Add<ParticleSystem>(oEffect, "duration", 1f, "startLifetime", 0.5f);
			Add<SFXData>(oEffect, "m_eEmitterType", e, "m_iEmitterCount", 4);
		}
	}

	// The achievements' thresholds
	static void Statistics()
	{
		Statistics o = Add<Statistics>(Obj("Statistics"), "m_iStarsOne", 10, "m_iStarsTwo", 30, "m_iStarsThree", 60, "m_iWorld1Hours", 2, "m_iWorld3Hours", 6,
			"m_iWorld6Hours", 12, "m_iWeeks", 4, "m_iMinutesForFinishOneLevel", 5, "m_iEnemiesDeadInTime", 30, "m_iMinutesOfEnemiesDeadInTime", 1,
			"m_iLevelsWithoutTowers", 1, "m_iSpecialElements", 20, "m_iCoinTouched", 20, "m_iComboInOneLevel", 10, "m_iComboWithEnemies", 5, "m_iFuelInOneLevel", 100,
			"m_iEnemiesKilledWithFireRain_0", 10, "m_iEnemiesKilledWithFireRain_1", 20);
		foreach (string s in new[] { "HalfStep", "ShortStep", "BigFoot", "HeavyFoot", "PigDog", "Boardog", "Yak", "BigYak", "TinyWings", "AngryBird", "Mosquito", "TigerMosquito", "IronShell", "ShellReactor" })
			SetFields(o, "m_i" + s + "_0", 50, "m_i" + s + "_1", 200, "m_i" + s + "_2", 500);
		foreach (string s in new[] { "OnlyBasicTower", "OnlyPowerTower", "OnlyWaveGeneratorTower", "NoSlowTower", "OnlyLaserTower" }) Set(o, "m_i" + s + "ForLevels", 5);
		foreach (string s in new[] { "Rewind", "FreezingPower", "GoodNight", "LevelUp", "Centrifuge" }) Set(o, "m_i" + s, 10);
	}

	#endregion

	#region Backgrounds

	// A level background: its rings, and where split bosses' pieces land on them: an entry for each piece that splits in a match
	// (GetSplit gives each once): a boss of the first size, its two halves, their four; each entry's two halves land on opposite paths.
	static GameObject Background(int iRings)
	{
		GameObject o = Obj(s_asBackgrounds[iRings - 1]);
		for (int i = 0; i < iRings; i++) Ring(o, i);
		int[] aiSizes = { 0, 1, 1, 2, 2, 2, 2 };
		SplitTransformations.Split[] aoSplits = new SplitTransformations.Split[aiSizes.Length];
		for (int i = 0; i < aoSplits.Length; i++)
		{
			int iCircle = aiSizes[i] < 2 ? iRings - 1 : 0;
			aoSplits[i] = new SplitTransformations.Split { m_aoNextSplitEnemies_Circle = new[] { iCircle, iCircle }, m_aoNextSplitEnemies_PathElement = new[] { i % 2, i % 2 + 2 },
				m_aoNextSplitEnemies_PointOnPath = new[] { "P" + i / 3 % 2, "P" + i / 3 % 2 } };
			Set(aoSplits[i], "m_eSplitType", EnemyManager.eEnemyType.SPLITBOSS_1 + aiSizes[i]);
		}
		Add<SplitTransformations>(Obj("SplitTransformations", o), "m_aoSplit", aoSplits);
		return o;
	}

	// Ring i (the inner one first), between radii 0.5 + i and 1.5 + i: turned as Circle turns it (about the view axis, Euler(angle, 90, -90)),
	// its collider on a patch of it; its slots (5 on the inner ring, 2 on the outer), each linked to the next ones round; four paths inwards.
	// Slot_1 and Slot_3, the tutorial's, and the outer ring's Slot_0 flank the paths by which the first spawn point's enemies come in.
	static void Ring(GameObject oBackground, int i)
	{
		float[] afSlots = i == 0 ? new[] { 108f, 36f, 180f, 324f, 252f } : new[] { 20f, 200f };
		float fRadius = 1f + i;
		GameObject o = Obj("Circle_" + (i + 1), oBackground);
		o.layer = CircleLayer;
		Add<BoxCollider>(o, "center", new Vector3(0f, 0f, fRadius), "size", new Vector3(0.9f, 0.1f, 0.9f));
		Add<SlotsManager>(o, "m_sndTowerCreation", Snd("TowerCreation"), "m_sndSlotTowerSelection", Snd("SlotSelection"), "m_sndTowerDestruction", Snd("TowerDestruction"),
			"m_oSlotHitMask", (LayerMask)(1 << SlotLayer));
		Slot[] aoSlots = new Slot[afSlots.Length];
		for (int s = 0; s < aoSlots.Length; s++)
		{
			GameObject oSlot = Point("Slot_" + s, o, fRadius, afSlots[s], true);
			oSlot.layer = SlotLayer;
			Add<MeshRenderer>(oSlot);
			Add<BoxCollider>(oSlot, "size", new Vector3(0.4f, 0.1f, 0.4f));
			aoSlots[s] = Add<Slot>(oSlot, "m_oBaseSlotTexture", new Texture { name = "Slot" }, "m_aoSlotTowerFrontTextures", Textures("TowerFront_", 4));
		}
		for (int s = 0; s < aoSlots.Length; s++)
			Set(aoSlots[s], "m_aoSlotToLink", Array.FindAll(aoSlots, o => o != aoSlots[s] && Mathf.Abs(Mathf.Repeat(afSlots[s] - afSlots[Array.IndexOf(aoSlots, o)] + 180f, 360f) - 180f) <= 361f / aoSlots.Length));
		PathElement[] aoPaths = new PathElement[4];
		for (int p = 0; p < aoPaths.Length; p++) aoPaths[p] = Path("Path_" + p, o, 90f * p, true, fRadius + 0.45f, fRadius, fRadius - 0.45f);
		o.transform.localRotation = Quaternion.Euler(0f, 90f, -90f);	// turned once built, so that its slots and paths (P0.. under Path_n) turn with it
		Add<Circle>(o, "m_iCircleIndex", i + 1, "m_oCircleMovementSound", Snd("CircleMovement"), "m_oLevelMusic", Snd("LevelMusic"), "m_oLevelFinalMusic", Snd("LevelFinalMusic"),
			"m_aoPathElements", aoPaths);
	}

	// A path: waypoints P0, P1... at the given radii along a direction
	static PathElement Path(string sName, GameObject oParent, float fAngle, bool bOnRing, params float[] afRadii)
	{
		GameObject o = Obj(sName, oParent);
		GameObject[] aoPoints = new GameObject[afRadii.Length];
		for (int i = 0; i < afRadii.Length; i++) aoPoints[i] = Point("P" + i, o, afRadii[i], fAngle, bOnRing);
		return Add<PathElement>(o, "m_aoPathObj", aoPoints);
	}

	// A point at a radius and angle (degrees from +x) in the plane of the view; on a ring, in the ring's turned frame
	static GameObject Point(string sName, GameObject oParent, float fRadius, float fAngle, bool bOnRing = false)
	{
		float f = fAngle * Mathf.Deg2Rad, x = fRadius * Mathf.Cos(f), y = fRadius * Mathf.Sin(f);
		GameObject o = Obj(sName, oParent);
		o.transform.localPosition = bOnRing ? new Vector3(-y, 0f, x) : new Vector3(x, y, 0f);
		return o;
	}

	#endregion
}
