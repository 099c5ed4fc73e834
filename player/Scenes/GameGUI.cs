// The game scene's GUI, "SGUI_Game": start menu, in-game HUD and pause menu, tower ring, power-up launcher and final menu.
// GameLevel() calls it once the world, "SGUI_Common", "Pfb_GUICamera" and "MenuManager" are built: it also wires their references into this GUI.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// Builds the HUD, then the start menu, then the final menu, and only then sets fields on world
	/// objects. By that point every GameObject.Find and GuiFind below has the objects it looks for,
	/// and SetFields can be given the finished components. Zoom, BackgroundInGame and the
	/// AdviceManager are created or fetched once here and shared by all three builders.
	/// </summary>
	static void GameGUI()
	{
		GameObject oGUI = Obj("SGUI_Game");
		oGUI.layer = GUILayer;
		Add<sGUIRoot>(oGUI);
		Add<Actions_GameLevel>(oGUI);
		// GameObject.Find only sees active objects, so "SGUI_Common" must already exist and be
		// active; otherwise Find returns null and GetComponent throws before any of this GUI is
		// finished.
		AdviceManager oAdvice = GameObject.Find("SGUI_Common").GetComponent<AdviceManager>();
		// This one Zoom, with a one-second zoom time, is handed to the start menu, GameManager and
		// MenuManager, so all three drive the same component.
		Zoom oZoom = Add<Zoom>(oGUI, "m_fZoomTime", 1f);
		GameObject oBackground = Obj("BackgroundInGame", oGUI, 0f, 0f, 1f);
		// The same BackgroundInGame is passed to the HUD, the start menu and the final menu, so
		// they all show and hide one background object.
		BackgroundInGame oBackgroundInGame = Add<BackgroundInGame>(oGUI, "m_oBackgroundInGame", oBackground, "m_oBackgroundInGameImage", Drawn("BackgroundInGameImage", oBackground));
		InGameGUI oInGameGUI = GameHUD(oGUI, oBackgroundInGame, oAdvice);
		StartMenu oStartMenu = GameStartMenu(oGUI, oBackgroundInGame, oZoom, oAdvice);
		// The final menu is built last, but nothing in GameStartMenu or GameHUD depends on it;
		// only the SetFields calls below use oFinalMenu.
		FinalMenu oFinalMenu = GameFinalMenu(oGUI, oBackgroundInGame);

		// The world's references into this GUI
		SetFields(GuiFind<GameManager>(), "m_oZoom", oZoom, "m_oStartTowerMenu", oGUI.GetComponent<StartTowerMenu>(), "m_oFinalMenu", oFinalMenu);
		// GuiFind returns the first active MenuManager that Unity finds, or null if there is none,
		// so exactly one should be built before this runs.
		SetFields(GuiFind<MenuManager>(), "m_oZoom", oZoom, "m_oStartMenu", oStartMenu, "m_oInGameGUI", oInGameGUI, "m_oFinalMenu", oFinalMenu);
		// Looked up by name rather than passed back from GameHUD, so the HUD's skip button must
		// stay active and its name unique at this point.
		GameObject oSkip = GameObject.Find("Ingame_SkipToNextWave");
		// GetComponentInChildren checks the button itself before its children. m_oTimeImage is
		// therefore the first sGUIImage found there, such as the one added on Ingame_SkipTimeImage
		// in GameHUD.
		SetFields(GuiFind<SpawnManager>(), "m_oInGameGUI", oInGameGUI, "m_oTimeImage", oSkip.GetComponentInChildren<sGUIImage>(), "m_oLastWave", GameObject.Find("Ingame_FinalWaveCanvas"));
		SetFields(GuiFind<InGameTutorial>(), "m_oSkipWaveButton", oSkip, "m_oInGameGUI", oInGameGUI);
		// Set fills a single field, where SetFields takes name/value pairs.
		Set(GuiFind<RewindPowerUp>(), "m_oInGameGUI", oInGameGUI);
	}

	// The HUD ("InGameInterface": buttons, labels, tower ring, power-up launcher, pause menu) and InGameGUI
	static InGameGUI GameHUD(GameObject oGUI, BackgroundInGame oBackground, AdviceManager oAdvice)
	{
		GameObject oHUD = Obj("InGameInterface", oGUI);
		// Of the HUD buttons, this is the one whose messages reach GameManager. The pause,
		// fast-forward and launcher buttons target "SGUI_Game", whose Actions_GameLevel receives
		// them.
		GameObject oRealPause = GuiButton("Ingame_RealPauseButton", oHUD, 8.2f, 3.2f, "GameManager", s_asButtonClips);
		GameObject oPause = GuiButton("Ingame_PauseButton", oHUD, 8.2f, -4.3f, oGUI.name, s_asButtonClips);
		GameObject oFastForward = GuiButton("Ingame_FastForwardButton", oHUD, 6.8f, -4.3f, oGUI.name, s_asButtonClips);
		GameObject oSkip = GuiButton("Ingame_SkipToNextWave", oHUD, -8.2f, -4.3f, "SpawnManager", s_asButtonClips);
		Add<sGUIImage>(Drawn("Ingame_SkipTimeImage", oSkip));
		// No clips are passed, so GuiButton adds no Animation to the launcher button.
		GameObject oLauncher = GuiButton("Ingame_PowerUpSelection_button", oHUD, 5.4f, -4.3f, oGUI.name);
		// This button has its own In/Out/Idle clips instead of s_asButtonClips; InGameGUI is given
		// five seconds for it through m_fNewEnemyButtonTime.
		GameObject oNewEnemy = GuiButton("Ingame_NewEnemy", oHUD, -8.2f, 2f, oGUI.name, "GUI_IG_NewEnemies_In", "GUI_IG_NewEnemies_Out", "GUI_IG_NewEnemies_Idle");
		GameObject oFinalWave = Obj("Ingame_FinalWaveCanvas", oHUD);
		Drawn("Image", oFinalWave);
		GameObject oCombo = Obj("Ingame_ComboCanvas", oHUD);
		GameObject oPauseMenu = Obj("PauseInterface", oHUD);
		// The order matters: index 4, the audio button, receives the m_oAudioImage child further
		// down.
		GameObject[] aoPauseButtons =
		{
			GuiButton("PauseInterface_ContinueButton", oPauseMenu, -6.5f, 2.5f, oGUI.name, s_asButtonClips),
			GuiButton("PauseInterface_ReplayButton", oPauseMenu, -6.5f, 1f, oGUI.name, s_asButtonClips),
			GuiButton("PauseInterface_MenuButton", oPauseMenu, -6.5f, -0.5f, "MenuManager", s_asButtonClips),
			GuiButton("PauseInterface_WikiButton", oPauseMenu, -6.5f, -2f, oGUI.name, s_asButtonClips),
			GuiButton("PauseInterface_AudioButton", oPauseMenu, -5f, -2f, oGUI.name, s_asButtonClips)
		};
		// Created before the tower ring and the launcher so GameLauncher can store it in
		// PowerUpLaunchGUI.m_oInGameGUI.
		InGameGUI oInGameGUI = Add<InGameGUI>(oGUI);
		GameTowerRing(oGUI, oHUD);
		GameLauncher(oGUI, oLauncher, oInGameGUI);
		// Fills InGameGUI with everything built above. Textures("TacticalPause_", 2) and
		// Textures("FastForward_", 2) each supply two textures for the pause and fast-forward
		// button images. The lives heart sits 0.8 to the left of the lives label, and the wave
		// label is in the top-left corner.
		return Add<InGameGUI>(oGUI, "m_oInGameGUI", oHUD, "m_aoInGameButtons", new[] { oRealPause, oPause, oFastForward }, "m_aoPauseButtons", aoPauseButtons,
			"m_oBackgroundInGame", oBackground, "m_oPowerUpLauncherButton", oLauncher, "m_oPauseInterface", oPauseMenu, "m_oPauseButton", oPause,
			"m_oFastForwardButton", oFastForward, "m_oComboCanvas", oCombo, "m_oSkipNextWave", oSkip, "m_oRealPauseButton", oRealPause,
			"m_oPauseButtonImage", Add<sGUIImage>(oPause), "m_oFastForwardButtonImage", Add<sGUIImage>(oFastForward), "m_oFinalWave", oFinalWave,
			"m_atexTacticalPauseButtonImage", Textures("TacticalPause_", 2), "m_atexFastForwardButtonImage", Textures("FastForward_", 2),
			"m_oTutorial", GuiFind<InGameTutorial>(), "m_oAdviceManager", oAdvice, "m_oNewEnemyButton", oNewEnemy, "m_oNewEnemyButtonImage", Add<TPSprite>(oNewEnemy),
			"m_oWiki", oAdvice.GetComponent<Wiki>(), "m_fNewEnemyButtonTime", 5f, "m_oWaveLabel", Add<sGUILabel>(Obj("Ingame_WaveLabel", oHUD, -7.5f, 4.5f)),
			"m_oPlayerLifeLabel", Add<sGUILabel>(Obj("Ingame_LivesLabel", oHUD, 0f, 4.5f)), "m_oLivesHeartImage", Add<sGUIImage>(Obj("Ingame_LivesHeart", oHUD, -0.8f, 4.5f)),
			"m_oAudioImage", Add<sGUIImage>(Obj("Image", aoPauseButtons[4])), "m_texAudioOn", new Texture { name = "Audio_On" }, "m_texAudioOff", new Texture { name = "Audio_Off" },
			"m_fDangerBouncingHeartScale", 1.3f, "m_fDangerBouncingHeartTime", 0.3f);
	}

	// The ring of tower buttons round a tapped slot: the towers to build with their prices, or sell and upgrade
	static void GameTowerRing(GameObject oGUI, GameObject oHUD)
	{
		// The ring's canvas sits at local z -1, in front of the HUD buttons' plane.
		GameObject oCanvas = Obj("Ingame_TowerSelection", oHUD, 0f, 0f, -1f);
		// A single button serves as the slot prefab; its taps and its "Button_Scale" clip go to
		// SGUI_Game's scripts.
		GameObject oButton = GuiButton("Ingame_TowerSelectionButton", oCanvas, 0f, 0f, oGUI.name, "Button_Scale");
		oButton.transform.localScale = Vector3.one * 0.6f;	// six of them round a slot
		sGUIButton oEvents = oButton.GetComponent<sGUIButton>();
		// Besides taps, this button sends enter, exit and exit-from-over messages, all routed to
		// the same "SGUI_Game" target.
		oEvents.m_bOnMouseEnter = oEvents.m_bOnMouseExit = oEvents.m_bOnMouseExitFromOver = true;
		oEvents.m_strMouseEnter = oEvents.m_strMouseExit = oEvents.m_strMouseExitFromOver = oGUI.name;
		TowerNewSelectionGUI oRing = Add<TowerNewSelectionGUI>(oGUI);
		GameObject oJoint = Obj("Ingame_TowerSelectionJoint", oCanvas);
		Add<MeshFilter>(oJoint);
		// The two angle tables are six entries each, one per slot. Total angles step by 60°
		// (0..300) and offsets by -30° (90..-60), at radius 1.2. Tower textures come from
		// GuiPaths, nine each ("GUI/InGame/TowerButton_0".."_8"). Array.ConvertAll turns nine
		// default colors into nine Color.white.
		Add<TowerNewSelectionGUI>(oGUI, "m_oSlotGUI_Prefab", Add<TowerInGameGUI>(oButton, "m_oElementImage", Add<sGUIImage>(oButton), "m_oPrice", Label("Price", oButton),
				"m_oUnderImage", Add<sGUIImage>(Drawn("UnderImage", oButton)), "m_oTowerSelection", oRing),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oCanvas), "m_fRadius", 1.2f, "m_afTotAngleAvailable", new[] { 0f, 60f, 120f, 180f, 240f, 300f },
			"m_afOffsetAngle", new[] { 90f, 60f, 30f, 0f, -30f, -60f }, "m_bFlipOnY", true, "m_oImageJoint", Add<TPSpriteEx>(oJoint),
			"m_stexTowerButton", GuiPaths("GUI/InGame/TowerButton_", 9), "m_stexButtonDisabled", GuiPaths("GUI/InGame/TowerButtonDisabled_", 9),
			"m_acolAttak", Array.ConvertAll(new Color[9], c => Color.white), "m_stexUpgradeButton", "GUI/InGame/UpgradeButton",
			"m_stexDisabledUpgradeButton", "GUI/InGame/UpgradeButtonDisabled", "m_stexDisabledButton", "GUI/InGame/SellButton");
	}

	// The bar of power-ups to launch, sliding up from the bottom (its canvas's parent moves); under the launcher button, which InGameGUI
	// hides and shows with it ("the PowerUp button and its panel")
	static void GameLauncher(GameObject oGUI, GameObject oLauncher, InGameGUI oInGameGUI)
	{
		// The local x of -5.4 offsets the launcher button's x of 5.4. As long as the launcher
		// keeps unit scale, this puts the power-up bar at the HUD's horizontal centre.
		GameObject oCanvas = Obj("Ingame_PowerUpCanvas", Obj("Ingame_PowerUpSelection", oLauncher, -5.4f, 0f));
		// Power-up slot taps go to PowerUpManager, not to SGUI_Game.
		GameObject oButton = GuiButton("IngameInterface_PowerUpSelectionButton", oCanvas, 0f, 0f, "PowerUpManager");
		Add<PowerUpLaunchGUI>(oGUI, "m_oSlotGUI_Prefab", Add<PUInGameGUI>(oButton, "m_oElementImage", Add<sGUIImage>(oButton), "m_oPUNum", Label("Num", oButton)),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oCanvas), "m_fXDistanceBetweenSlots", 0.25f, "m_oImageJoint", Drawn("Ingame_PowerUpJoint", oCanvas),
			"m_fTimeAnimation", 0.5f, "m_oInGameGUI", oInGameGUI);
	}

	// The start menu: the level's towers and extra slots (with the list of owned towers for a slot), the power-ups, Play, Wiki and Back
	static StartMenu GameStartMenu(GameObject oGUI, BackgroundInGame oBackground, Zoom oZoom, AdviceManager oAdvice)
	{
		// The tower popup sits 1.5 above the start interface's centre and the power-up popup 1.5
		// below it.
		GameObject oStart = Obj("StartInterface", oGUI);
		GameObject oTowers = Obj("StartInterface_TowersPopUp", oStart, 0f, 1.5f);
		Anim(oTowers, "GUI_ST_Towers_In", "GUI_ST_Towers_Out");
		GameObject oTowersCanvas = Obj("StartInterface_TowersCanvas", oTowers);
		GameObject oTower = GuiButton("StartInterface_TowerSelectionButton", oTowersCanvas, 0f, 0f, oGUI.name);
		// This StartTowerMenu is given as m_oStartGUI to both the tower slot prefab and the
		// sub-tower slot prefab.
		StartTowerMenu oTowerMenu = Add<StartTowerMenu>(oGUI);
		Add<StartTowerMenu>(oGUI, "m_oSlotGUI_Prefab", Add<TowerStartGUI>(oTower, "m_oElementImage", Add<sGUIImage>(oTower), "m_oPlus", Add<sGUIImage>(Obj("Plus", oTower)), "m_oStartGUI", oTowerMenu),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oTowersCanvas), "m_fXDistanceBetweenSlots", 0.25f, "m_stexTowerAvailable", GuiPaths("GUI/StartMenu/Tower_", 9),
			"m_stexTowerGrayed", GuiPaths("GUI/StartMenu/TowerGrayed_", 9), "m_stexJoints", GuiPaths("GUI/StartMenu/Joint_", 6), "m_texExtraSlot", new Texture { name = "ExtraSlot" },
			"m_oJoint", Add<sGUIImage>(Drawn("StartInterface_TowersJoint", oTowers)));

		// Sub-tower slots send their taps to StoreManager, while main tower slots send theirs to
		// SGUI_Game.
		GameObject oSubTowers = Obj("StartInterface_SubTowers", oStart);
		GameObject oMove = Obj("StartInterface_SubTowersMove", oSubTowers);
		GameObject oSubTower = GuiButton("StartInterface_TowerSubSelectionButton", oMove, 0f, 0f, "StoreManager");
		// m_oGUICamera is the "Pfb_GUICamera" GameObject found by name, so the GUI camera must be
		// built and active first.
		Add<StartSubTowerMenu>(oGUI, "m_oSlotGUI_Prefab", Add<SubTowerStartGUI>(oSubTower, "m_oElementImage", Add<sGUIImage>(oSubTower), "m_oLock", Add<sGUIImage>(Obj("Lock", oSubTower)), "m_oStartGUI", oTowerMenu),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oSubTowers), "m_fXDistanceBetweenSlots", 0.25f, "m_oJoint", Add<sGUIImage>(Obj("StartInterface_SubTowerJoint", oMove)),
			"m_oJointUp", Add<sGUIImage>(Obj("StartInterface_SubTowerJointUp", oSubTowers, 0f, 0.75f)), "m_oMoveCanvas", Add<sGUICanvas>(oMove), "m_oGUICamera", GameObject.Find("Pfb_GUICamera"));

		GameObject oPowerUps = Obj("StartInterface_PowerUpsPopUp", oStart, 0f, -1.5f);
		Anim(oPowerUps, "GUI_ST_PowerUp_In", "GUI_ST_PowerUp_Out");
		GameObject oPowerUpsCanvas = Obj("StartInterface_PowerUpsCanvas", oPowerUps);
		GameObject oPowerUp = GuiButton("StartInterface_PowerUpSelectionButton", oPowerUpsCanvas, 0f, 0f, "StoreManager");
		Add<StartPowerUpMenu>(oGUI, "m_oSlotGUI_Prefab", Add<PUStartGUI>(oPowerUp, "m_oElementImage", Add<sGUIImage>(oPowerUp), "m_oPUNum", Label("Num", oPowerUp), "m_oPlus", Add<sGUIImage>(Obj("Plus", oPowerUp))),
			"m_oSlotGUI_Canvas", Add<sGUICanvas>(oPowerUpsCanvas), "m_fXDistanceBetweenSlots", 0.25f, "m_oJoint", Add<sGUIImage>(Drawn("StartInterface_PowerUpsJoint", oPowerUps)));

		// The Back button is stored twice, as m_oBack and as the last of m_aoButtons, and its
		// messages go to MenuManager. Play and Wiki go to SGUI_Game.
		GameObject oBack = GuiButton("StartInterface_BackButton", oStart, -7.5f, 3f, "MenuManager", s_asButtonClips);
		return Add<StartMenu>(oGUI, "m_oAdviceManager", oAdvice, "m_oStartInterfaceGUI", Add<sGUICanvas>(oStart), "m_oBackgroundInGame", oBackground,
			"m_oTowersPopUp", oTowers, "m_oPowerUpPopUp", oPowerUps, "m_oZoom", oZoom, "m_oBack", oBack,
			"m_aoButtons", new[] { GuiButton("StartInt_PlayButton", oStart, 7.5f, -3f, oGUI.name, s_asButtonClips), GuiButton("StartInterface_WikiButton", oStart, -7.5f, -3f, oGUI.name, s_asButtonClips), oBack });
	}

	// The final menu: Ubaldo, the stars, the score, the game-over face and the buttons; its three AudioSources on SGUI_Game
	static FinalMenu GameFinalMenu(GameObject oGUI, BackgroundInGame oBackground)
	{
		// The final menu reuses positions to swap pieces on game over. The game-over face takes
		// Ubaldo's spot at (0, 3), and Ubaldo is listed in m_aoFinalObjToHideForGameOver.
		GameObject oFinal = Obj("FinalInterface", oGUI);
		GameObject oUbaldo = Obj("FinalInterface_Ubaldo", oFinal, 0f, 3f);
		Anim(oUbaldo, "CommonFace_SM_In", "CommonFace_SM_idle", "CommonFace_SM_smiling");
		GameObject[] aoStars = new GameObject[3], aoEmptyStars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Each empty star shares the position of its full star: x = 1.5i - 1.5 gives -1.5, 0
			// and 1.5 at y = 1.
			Add<sGUIImage>(aoEmptyStars[i] = Obj("FinalInterface_EmptyStar_" + i, oFinal, 1.5f * i - 1.5f, 1f));
			Anim(aoStars[i] = Obj("FinalInterface_Star_" + i, oFinal, 1.5f * i - 1.5f, 1f), "GUI_FI_Star_Appear");
		}
		// The score image sits at (-1.5, -1), to the left of the FinalInterface_Score label at (1,
		// -1).
		GameObject oScoreImage = Obj("FinalInterface_ScoreImage", oFinal, -1.5f, -1f);
		Anim(oScoreImage, "GUI_FI_ScoreImage");
		GameObject oGameOverImage = Obj("FinalInterface_GameOverImage", oFinal, 0f, 1f);
		Anim(oGameOverImage, "GUI_FI_GameOverImage_In");
		GameObject oGameOverFace = Obj("FinalInterface_GameOverFace", oFinal, 0f, 3f);
		Anim(oGameOverFace, "GUI_FI_GameOverFace_In");
		// Next reaches GameManager and Menu reaches MenuManager. Replay and the share and
		// replay-video buttons go to SGUI_Game.
		GameObject oNext = GuiButton("FinalInterface_NextLevelButton", oFinal, 3f, -3f, "GameManager", s_asButtonClips);
		GameObject oReplay = GuiButton("FinalInterface_ReplayButton", oFinal, 0f, -3f, oGUI.name, s_asButtonClips);
		// Menu carries the three usual clips plus "Button_Scale", so it cannot use
		// s_asButtonClips.
		GameObject oMenu = GuiButton("FinalInterface_MenuButton", oFinal, -3f, -3f, "MenuManager", "GUI_Button_In", "GUI_Button_Out", "GUI_Button_Up", "Button_Scale");
		GameObject oFacebook = GuiButton("FinalInterface_FBShareButton", oFinal, 6f, -3f, oGUI.name, s_asButtonClips);
		Set(oFacebook.GetComponent<sGUIButton>(), "m_bOnMouseDown", false);	// it shares on release only, as the other final buttons
		GameObject oTwitter = GuiButton("FinalInterface_TwitterShareButton", oFinal, 7.5f, -3f, oGUI.name, s_asButtonClips);
		GameObject oVideo = GuiButton("FinalInterface_EveryPlay_Replay", oFinal, -6f, -3f, oGUI.name, s_asButtonClips);
		// This array is both m_aoFinalButtons and m_aoWinButtons, whereas the lose set holds only
		// Replay and Menu.
		GameObject[] aoButtons = { oNext, oReplay, oMenu, oFacebook, oTwitter, oVideo };
		// These three AudioSources go straight onto SGUI_Game, and m_aoStarHighLight is a
		// three-element array with every clip null.
		for (int i = 0; i < 3; i++)
			oGUI.AddComponent<AudioSource>();
		// GuiPaths also builds the non-path names: m_asWorldFBNames becomes "World_0".."World_5",
		// and the empty-star textures "GUI/FinalMenu/EmptyStar_0".."_5".
		return Add<FinalMenu>(oGUI, "m_oFinalMenu", oFinal, "m_oBackgroundInGame", oBackground, "m_oUbaldo", oUbaldo, "m_oFBShareButton", oFacebook,
			"m_oTwitterShareButton", oTwitter, "m_oFinalFuelReward", Add<sGUILabel>(Obj("FinalInterface_Score", oFinal, 1f, -1f)), "m_oFinalScoreImage", Add<sGUIImage>(oScoreImage),
			"m_oGameOverImage", oGameOverImage, "m_oGameOverFace", oGameOverFace, "m_oNextButton", oNext, "m_oReplayButton", oReplay, "m_oMenuButton", oMenu,
			"m_aoFinalButtons", aoButtons, "m_aoWinButtons", aoButtons, "m_aoLoseButtons", new[] { oReplay, oMenu }, "m_atexScore", Textures("Score_", 3),
			"m_oFinalGameOverObjects", new[] { oGameOverImage, oGameOverFace }, "m_aoFinalObjToHideForGameOver", new[] { oUbaldo }, "m_aoFinalScoreStars", aoStars,
			"m_aoFinalEmptyScoreStars", aoEmptyStars, "m_atexFinalEmptyScoreStars", GuiPaths("GUI/FinalMenu/EmptyStar_", 6), "m_sFinalJingleName", "Sounds/FinalJingle",
			"m_sPerfectJingleName", "Sounds/PerfectJingle", "m_aoStarHighLight", new AudioClip[3], "m_oFinalWatchReplayButton", oVideo, "m_asWorldFBNames", GuiPaths("World_", 6));
	}

	#region Game GUI helpers

	/// <summary>
	/// One shared array is passed as the params argument, so every button given it gets the same
	/// three clip names.
	/// </summary>
	static readonly string[] s_asButtonClips = { "GUI_Button_In", "GUI_Button_Out", "GUI_Button_Up" };

	// A button of SGUI_Game whose messages reach the scripts of sTarget, with its blank clips if the scripts play any
	static GameObject GuiButton(string sName, GameObject oParent, float x, float y, string sTarget, params string[] asClips)
	{
		GameObject o = Btn(sName, oParent, x, y, sTarget);
		// With no clip names, the button gets no Animation from this helper.
		if (asClips.Length > 0)
			Anim(o, asClips);
		return o;
	}

	/// <summary>
	/// Appends 0..iCount-1 to the prefix, e.g. ("Score_", 3) gives "Score_0", "Score_1", "Score_2".
	/// A count of 0 gives an empty array, and a negative count makes the array allocation throw.
	/// </summary>
	static string[] GuiPaths(string sPrefix, int iCount)
	{
		string[] asPaths = new string[iCount];
		for (int i = 0; i < iCount; i++)
			asPaths[i] = sPrefix + i;
		return asPaths;
	}

	/// <summary>
	/// FindObjectOfType looks only at active objects and returns null when none exists; the cast
	/// then yields null instead of throwing.
	/// </summary>
	static T GuiFind<T>() where T : Component
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	#endregion
}
