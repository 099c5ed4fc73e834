// The game scene's GUI, "SGUI_Game": start menu, in-game HUD and pause menu, tower ring, power-up launcher and final menu.
// GameLevel() calls it once the world, "SGUI_Common", "Pfb_GUICamera" and "MenuManager" are built: it also wires their references into this GUI.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	static void GameGUI()
	{
		GameObject oGUI = new GameObject("SGUI_Game");
		oGUI.layer = GUILayer;
		Add<sGUIRoot>(oGUI);
		Add<Actions_GameLevel>(oGUI);
		Zoom oZoom = Add<Zoom>(oGUI, "m_fZoomTime", 1f);
		GameObject oBackground = Obj("BackgroundInGame", oGUI, 0f, 0f, 1f);
		BackgroundInGame oBackgroundInGame = Add<BackgroundInGame>(oGUI, "m_oBackgroundInGame", oBackground, "m_oBackgroundInGameImage", GuiImage("BackgroundInGameImage", oBackground, 0f, 0f, true).gameObject);
		InGameGUI oInGameGUI = GameHUD(oGUI, oBackgroundInGame);
		StartMenu oStartMenu = GameStartMenu(oGUI, oBackgroundInGame, oZoom);
		FinalMenu oFinalMenu = GameFinalMenu(oGUI, oBackgroundInGame);

		// The world's references into this GUI
		GameObject oCommon = GameObject.Find("SGUI_Common");
		Set(GuiFind<GameManager>(), "m_oZoom", oZoom);
		Set(GuiFind<GameManager>(), "m_oStartTowerMenu", oGUI.GetComponent<StartTowerMenu>());
		Set(GuiFind<GameManager>(), "m_oFinalMenu", oFinalMenu);
		Add<MenuManager>(GameObject.Find("MenuManager"), "m_oZoom", oZoom, "m_oStartMenu", oStartMenu, "m_oInGameGUI", oInGameGUI, "m_oFinalMenu", oFinalMenu,
			"m_oStore", GuiFind<StoreManager>(), "m_oWikiMenu", oCommon.GetComponent<Wiki>(), "m_oAdviceManager", oCommon.GetComponent<AdviceManager>());
		GameObject oSkip = GameObject.Find("Ingame_SkipToNextWave");
		Add<SpawnManager>(GuiFind<SpawnManager>().gameObject, "m_oInGameGUI", oInGameGUI, "m_oTimeImage", oSkip.GetComponentInChildren<sGUIImage>(), "m_oLastWave", GameObject.Find("Ingame_FinalWaveCanvas"));
		Add<InGameTutorial>(GuiFind<InGameTutorial>().gameObject, "m_oSkipWaveButton", oSkip, "m_oInGameGUI", oInGameGUI);
		if (GuiFind<RewindPowerUp>() != null)
			Set(GuiFind<RewindPowerUp>(), "m_oInGameGUI", oInGameGUI);
	}

	// The HUD ("InGameInterface": buttons, labels, tower ring, power-up launcher, pause menu) and InGameGUI
	static InGameGUI GameHUD(GameObject oGUI, BackgroundInGame oBackground)
	{
		GameObject oHUD = Obj("InGameInterface", oGUI);
		GameObject oRealPause = GuiButton("Ingame_RealPauseButton", oHUD, 1.6f, 0.85f, "GameManager");
		GameObject oPause = GuiButton("Ingame_PauseButton", oHUD, 1.6f, -0.85f, oGUI.name);
		GameObject oFastForward = GuiButton("Ingame_FastForwardButton", oHUD, 1.3f, -0.85f, oGUI.name);
		GameObject oSkip = GuiButton("Ingame_SkipToNextWave", oHUD, -1.6f, -0.85f, GuiName<SpawnManager>());
		GuiImage("Ingame_SkipTimeImage", oSkip, 0f, 0f, true);
		GameObject oLauncher = GuiButton("Ingame_PowerUpSelection_button", oHUD, 1f, -0.85f, oGUI.name);
		GameObject oNewEnemy = GuiButton("Ingame_NewEnemy", oHUD, -1.6f, 0.5f, oGUI.name, "GUI_IG_NewEnemies_In", "GUI_IG_NewEnemies_Out", "GUI_IG_NewEnemies_Idle");
		GuiImage("Image", Obj("Ingame_FinalWaveCanvas", oHUD), 0f, 0f, true);
		GameObject oCombo = Obj("Ingame_ComboCanvas", oHUD);
		GameObject oPauseMenu = Obj("PauseInterface", oHUD);
		GameObject[] aoPauseButtons =
		{
			GuiButton("PauseInterface_ContinueButton", oPauseMenu, -1.3f, 0.5f, oGUI.name),
			GuiButton("PauseInterface_ReplayButton", oPauseMenu, -1.3f, 0.2f, oGUI.name),
			GuiButton("PauseInterface_MenuButton", oPauseMenu, -1.3f, -0.1f, "MenuManager"),
			GuiButton("PauseInterface_WikiButton", oPauseMenu, -1.3f, -0.4f, oGUI.name),
			GuiButton("PauseInterface_AudioButton", oPauseMenu, -1f, -0.4f, oGUI.name)
		};
		InGameGUI oInGameGUI = Add<InGameGUI>(oGUI);
		GameTowerRing(oGUI, oHUD);
		GameLauncher(oGUI, oHUD, oInGameGUI);
		GameObject oCommon = GameObject.Find("SGUI_Common");
		return Add<InGameGUI>(oGUI, "m_oInGameGUI", oHUD, "m_aoInGameButtons", new[] { oRealPause, oPause, oFastForward }, "m_aoPauseButtons", aoPauseButtons,
			"m_oBackgroundInGame", oBackground, "m_oPowerUpLauncherButton", oLauncher, "m_oPauseInterface", oPauseMenu, "m_oPauseButton", oPause,
			"m_oFastForwardButton", oFastForward, "m_oComboCanvas", oCombo, "m_oSkipNextWave", oSkip, "m_oRealPauseButton", oRealPause,
			"m_oPauseButtonImage", Add<sGUIImage>(oPause), "m_oFastForwardButtonImage", Add<sGUIImage>(oFastForward), "m_oFinalWave", GameObject.Find("Ingame_FinalWaveCanvas"),
			"m_atexTacticalPauseButtonImage", GuiTextures("TacticalPause_On", "TacticalPause_Off"), "m_atexFastForwardButtonImage", GuiTextures("FastForward_Off", "FastForward_On"),
			"m_oTutorial", GuiFind<InGameTutorial>(), "m_oAdviceManager", oCommon.GetComponent<AdviceManager>(), "m_oNewEnemyButton", oNewEnemy,
			"m_oNewEnemyButtonImage", Add<TPSprite>(oNewEnemy), "m_oWiki", oCommon.GetComponent<Wiki>(), "m_fNewEnemyButtonTime", 5f,
			"m_oWaveLabel", Add<sGUILabel>(Obj("Ingame_WaveLabel", oHUD, -1.5f, 0.9f)), "m_oPlayerLifeLabel", Add<sGUILabel>(Obj("Ingame_LivesLabel", oHUD, 0f, 0.9f)),
			"m_oLivesHeartImage", GuiImage("Ingame_LivesHeart", oHUD, -0.15f, 0.9f, false), "m_oAudioImage", GuiImage("Image", aoPauseButtons[4], 0f, 0f, false),
			"m_texAudioOn", GuiTextures("Audio_On")[0], "m_texAudioOff", GuiTextures("Audio_Off")[0], "m_fDangerBouncingHeartScale", 1.3f, "m_fDangerBouncingHeartTime", 0.3f);
	}

	// The ring of tower buttons around a tapped slot: build (price), or sell and upgrade
	static void GameTowerRing(GameObject oGUI, GameObject oHUD)
	{
		GameObject oCanvas = Obj("Ingame_TowerSelection", oHUD, 0f, 0f, -1f);
		GameObject oButton = GuiButton("Ingame_TowerSelectionButton", oCanvas, 0f, 0f, oGUI.name);
		sGUIButton oEvents = oButton.GetComponent<sGUIButton>();
		oEvents.m_bOnMouseEnter = oEvents.m_bOnMouseExit = oEvents.m_bOnMouseExitFromOver = true;
		oEvents.m_strMouseEnter = oEvents.m_strMouseExit = oEvents.m_strMouseExitFromOver = oGUI.name;
		TowerNewSelectionGUI oRing = Add<TowerNewSelectionGUI>(oGUI);
		GameObject oJoint = Obj("Ingame_TowerSelectionJoint", oCanvas);
		Add<MeshFilter>(oJoint);
		Add<TowerNewSelectionGUI>(oGUI, "m_oSlotGUI_Prefab", Add<TowerInGameGUI>(oButton, "m_oElementImage", Add<sGUIImage>(oButton), "m_oPrice", Add<sGUILabel>(Obj("Price", oButton)),
				"m_oUnderImage", GuiImage("UnderImage", oButton, 0f, 0f, true), "m_oTowerSelection", oRing),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oCanvas), "m_fRadius", 0.3f, "m_afTotAngleAvailable", new[] { 0f, 60f, 120f, 180f, 240f, 300f },
			"m_afOffsetAngle", new[] { 90f, 60f, 30f, 0f, -30f, -60f }, "m_bFlipOnY", true, "m_oImageJoint", Add<TPSpriteEx>(oJoint),
			"m_stexTowerButton", GuiPaths("GUI/InGame/TowerButton_", 9), "m_stexButtonDisabled", GuiPaths("GUI/InGame/TowerButtonDisabled_", 9),
			"m_acolAttak", Array.ConvertAll(new Color[9], c => Color.white), "m_stexUpgradeButton", "GUI/InGame/UpgradeButton",
			"m_stexDisabledUpgradeButton", "GUI/InGame/UpgradeButtonDisabled", "m_stexDisabledButton", "GUI/InGame/SellButton");
	}

	// The bar of power-ups to launch, sliding up from the bottom (its canvas's parent moves)
	static void GameLauncher(GameObject oGUI, GameObject oHUD, InGameGUI oInGameGUI)
	{
		GameObject oCanvas = Obj("Ingame_PowerUpCanvas", Obj("Ingame_PowerUpSelection", oHUD, 0f, -0.85f));
		GameObject oButton = GuiButton("IngameInterface_PowerUpSelectionButton", oCanvas, 0f, 0f, GuiName<PowerUpManager>());
		Add<PowerUpLaunchGUI>(oGUI, "m_oSlotGUI_Prefab", Add<PUInGameGUI>(oButton, "m_oElementImage", Add<sGUIImage>(oButton), "m_oPUNum", Add<sGUILabel>(Obj("Num", oButton))),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oCanvas), "m_fXDistanceBetweenSlots", 0.05f, "m_oImageJoint", GuiImage("Ingame_PowerUpJoint", oCanvas, 0f, 0f, true).gameObject,
			"m_fTimeAnimation", 0.5f, "m_oInGameGUI", oInGameGUI);
	}

	// The start menu: the level's towers and extra slots (with the list of owned towers for a slot), the power-ups, Play, Wiki and Back
	static StartMenu GameStartMenu(GameObject oGUI, BackgroundInGame oBackground, Zoom oZoom)
	{
		GameObject oStart = Obj("StartInterface", oGUI);
		GameObject oTowers = Obj("StartInterface_TowersPopUp", oStart, 0f, 0.3f);
		Anim(oTowers, "GUI_ST_Towers_In", "GUI_ST_Towers_Out");
		GameObject oTowersCanvas = Obj("StartInterface_TowersCanvas", oTowers);
		GameObject oTower = GuiButton("StartInterface_TowerSelectionButton", oTowersCanvas, 0f, 0f, oGUI.name);
		StartTowerMenu oTowerMenu = Add<StartTowerMenu>(oGUI);
		Add<StartTowerMenu>(oGUI, "m_oSlotGUI_Prefab", Add<TowerStartGUI>(oTower, "m_oElementImage", Add<sGUIImage>(oTower), "m_oPlus", GuiImage("Plus", oTower, 0.3f, 0.3f, false), "m_oStartGUI", oTowerMenu),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oTowersCanvas), "m_fXDistanceBetweenSlots", 0.05f, "m_stexTowerAvailable", GuiPaths("GUI/StartMenu/Tower_", 9),
			"m_stexTowerGrayed", GuiPaths("GUI/StartMenu/TowerGrayed_", 9), "m_stexJoints", GuiPaths("GUI/StartMenu/Joint_", 6), "m_texExtraSlot", GuiTextures("ExtraSlot")[0],
			"m_oJoint", GuiImage("StartInterface_TowersJoint", oTowers, 0f, 0f, true));

		GameObject oSubTowers = Obj("StartInterface_SubTowers", oStart);
		GameObject oMove = Obj("StartInterface_SubTowersMove", oSubTowers);
		GameObject oSubTower = GuiButton("StartInterface_TowerSubSelectionButton", oMove, 0f, 0f, GuiName<TowerStore>());
		Add<StartSubTowerMenu>(oGUI, "m_oSlotGUI_Prefab", Add<SubTowerStartGUI>(oSubTower, "m_oElementImage", Add<sGUIImage>(oSubTower), "m_oLock", GuiImage("Lock", oSubTower, 0f, 0f, false), "m_oStartGUI", oTowerMenu),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oSubTowers), "m_fXDistanceBetweenSlots", 0.05f, "m_oJoint", GuiImage("StartInterface_SubTowerJoint", oMove, 0f, 0f, false),
			"m_oJointUp", GuiImage("StartInterface_SubTowerJointUp", oSubTowers, 0f, 0.15f, false), "m_oMoveCanvas", Add<sGUICanvas>(oMove), "m_oGUICamera", GameObject.Find("Pfb_GUICamera"));

		GameObject oPowerUps = Obj("StartInterface_PowerUpsPopUp", oStart, 0f, -0.35f);
		Anim(oPowerUps, "GUI_ST_PowerUp_In", "GUI_ST_PowerUp_Out");
		GameObject oPowerUpsCanvas = Obj("StartInterface_PowerUpsCanvas", oPowerUps);
		GameObject oPowerUp = GuiButton("StartInterface_PowerUpSelectionButton", oPowerUpsCanvas, 0f, 0f, GuiName<PowerUpStore>());
		Add<StartPowerUpMenu>(oGUI, "m_oSlotGUI_Prefab", Add<PUStartGUI>(oPowerUp, "m_oElementImage", Add<sGUIImage>(oPowerUp), "m_oPUNum", Add<sGUILabel>(Obj("Num", oPowerUp)), "m_oPlus", GuiImage("Plus", oPowerUp, 0.3f, 0.3f, false)),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oPowerUpsCanvas), "m_fXDistanceBetweenSlots", 0.05f, "m_oJoint", GuiImage("StartInterface_PowerUpsJoint", oPowerUps, 0f, 0f, true));

		GameObject oBack = GuiButton("StartInterface_BackButton", oStart, -1.5f, 0.8f, "MenuManager");
		return Add<StartMenu>(oGUI, "m_oAdviceManager", GameObject.Find("SGUI_Common").GetComponent<AdviceManager>(), "m_oStartInterfaceGUI", Add<sGUICanvas>(oStart),
			"m_oBackgroundInGame", oBackground, "m_oTowersPopUp", oTowers, "m_oPowerUpPopUp", oPowerUps, "m_oZoom", oZoom, "m_oBack", oBack,
			"m_aoButtons", new[] { GuiButton("StartInt_PlayButton", oStart, 1.4f, -0.8f, oGUI.name), GuiButton("StartInterface_WikiButton", oStart, -1.4f, -0.8f, oGUI.name), oBack });
	}

	// The final menu: Ubaldo, the stars, the score, the game-over face and the buttons; its three AudioSources on SGUI_Game
	static FinalMenu GameFinalMenu(GameObject oGUI, BackgroundInGame oBackground)
	{
		GameObject oFinal = Obj("FinalInterface", oGUI);
		GameObject oUbaldo = Obj("FinalInterface_Ubaldo", oFinal, 0f, 0.5f);
		Anim(oUbaldo, "CommonFace_SM_In", "CommonFace_SM_idle", "CommonFace_SM_smiling");
		GameObject[] aoStars = new GameObject[3];
		sGUIImage[] aoEmptyStars = new sGUIImage[3];
		for (int i = 0; i < 3; i++)
		{
			aoEmptyStars[i] = GuiImage("FinalInterface_EmptyStar_" + i, oFinal, 0.3f * i - 0.3f, 0.1f, false);
			Anim(aoStars[i] = Obj("FinalInterface_Star_" + i, oFinal, 0.3f * i - 0.3f, 0.1f), "GUI_FI_Star_Appear");
		}
		sGUIImage oScoreImage = GuiImage("FinalInterface_ScoreImage", oFinal, -0.3f, -0.2f, false);
		Anim(oScoreImage.gameObject, "GUI_FI_ScoreImage");
		GameObject oGameOverImage = Obj("FinalInterface_GameOverImage", oFinal, 0f, 0.2f);
		Anim(oGameOverImage, "GUI_FI_GameOverImage_In");
		GameObject oGameOverFace = Obj("FinalInterface_GameOverFace", oFinal, 0f, 0.5f);
		Anim(oGameOverFace, "GUI_FI_GameOverFace_In");
		GameObject oNext = GuiButton("FinalInterface_NextLevelButton", oFinal, 0.6f, -0.8f, "GameManager");
		GameObject oReplay = GuiButton("FinalInterface_ReplayButton", oFinal, 0f, -0.8f, oGUI.name);
		GameObject oMenu = GuiButton("FinalInterface_MenuButton", oFinal, -0.6f, -0.8f, "MenuManager", "GUI_Button_In", "GUI_Button_Out", "GUI_Button_Up", "Button_Scale");
		GameObject oFacebook = GuiButton("FinalInterface_FBShareButton", oFinal, 1.2f, -0.8f, oGUI.name);
		GameObject oTwitter = GuiButton("FinalInterface_TwitterShareButton", oFinal, 1.5f, -0.8f, oGUI.name);
		GameObject oVideo = GuiButton("FinalInterface_EveryPlay_Replay", oFinal, -1.2f, -0.8f, oGUI.name);
		GameObject[] aoButtons = { oNext, oReplay, oMenu, oFacebook, oTwitter, oVideo };
		for (int i = 0; i < 3; i++)
			oGUI.AddComponent<AudioSource>();
		return Add<FinalMenu>(oGUI, "m_oFinalMenu", oFinal, "m_oBackgroundInGame", oBackground, "m_oUbaldo", oUbaldo, "m_oFBShareButton", oFacebook,
			"m_oTwitterShareButton", oTwitter, "m_oFinalFuelReward", Add<sGUILabel>(Obj("FinalInterface_Score", oFinal, 0.2f, -0.2f)), "m_oFinalScoreImage", oScoreImage,
			"m_oGameOverImage", oGameOverImage, "m_oGameOverFace", oGameOverFace, "m_oNextButton", oNext, "m_oReplayButton", oReplay, "m_oMenuButton", oMenu,
			"m_aoFinalButtons", aoButtons, "m_aoWinButtons", aoButtons, "m_aoLoseButtons", new[] { oReplay, oMenu }, "m_atexScore", GuiTextures("Score_Lives", "Score_Combos", "Score_Coins"),
			"m_oFinalGameOverObjects", new[] { oGameOverImage, oGameOverFace }, "m_aoFinalObjToHideForGameOver", new[] { oUbaldo }, "m_aoFinalScoreStars", aoStars,
			"m_aoFinalEmptyScoreStars", Array.ConvertAll(aoEmptyStars, o => o.gameObject), "m_atexFinalEmptyScoreStars", GuiPaths("GUI/FinalMenu/EmptyStar_", 6),
			"m_sFinalJingleName", "Sounds/FinalJingle", "m_sPerfectJingleName", "Sounds/PerfectJingle", "m_aoStarHighLight", new AudioClip[3],
			"m_oFinalWatchReplayButton", oVideo, "m_asWorldFBNames", GuiPaths("World_", 6));
	}

	#region Game GUI helpers

	// A button of SGUI_Game (a fifth of a GUI unit) sending its messages with the object named sTarget, and its blank clips
	static GameObject GuiButton(string sName, GameObject oParent, float x, float y, string sTarget, params string[] asClips)
	{
		sGUIButton oButton = Target(Button(sName, oParent, x, y), sTarget);
		oButton.transform.localScale = Vector3.one * 0.2f;
		Anim(oButton.gameObject, asClips.Length > 0 ? asClips : new[] { "GUI_Button_In", "GUI_Button_Out", "GUI_Button_Up" });
		return oButton.gameObject;
	}

	// An sGUIImage, with a renderer where the scripts use its material
	static sGUIImage GuiImage(string sName, GameObject oParent, float x, float y, bool bRenderer)
	{
		GameObject o = Obj(sName, oParent, x, y);
		if (bRenderer)
			Add<MeshRenderer>(o);
		return Add<sGUIImage>(o);
	}

	static Texture[] GuiTextures(params string[] asNames)
	{
		return Array.ConvertAll(asNames, s => new Texture { name = s });
	}

	static string[] GuiPaths(string sPrefix, int iCount)
	{
		string[] asPaths = new string[iCount];
		for (int i = 0; i < iCount; i++)
			asPaths[i] = sPrefix + i;
		return asPaths;
	}

	static T GuiFind<T>() where T : Component
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	// The name of the GameObject holding a manager a button sends to
	static string GuiName<T>() where T : Component
	{
		return GuiFind<T>() != null ? GuiFind<T>().name : typeof(T).Name;
	}

	#endregion
}
