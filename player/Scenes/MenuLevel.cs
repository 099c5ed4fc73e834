// The menu scene (MenuLevel): the main menu with its options fan and the monster face, the level menu and its wheel, the credits,
// and the pieces it shares with GameLevel (Common.cs). The menus' scripts sit on SGUI_Menu, whose Actions_Menu gets their taps.
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] m_asButtonClips = { "GUI_Button_In", "GUI_Button_Out", "GUI_Button_Up" };	// Shown, hidden, pressed

	static void MenuLevel()
	{
		Camera oCamera = GUICamera();
		LevelLoader oLoader = Loader();
		Sound();
		PowerUps();
		GameObject oCommon = Common();
		StoreManager oStore = Store(oCommon);

		GameObject oMenu = Obj("SGUI_Menu"), oLoading = Obj("LoadingGUI", oMenu);
		oMenu.layer = GUILayer;
		Add<sGUIRoot>(oMenu);
		Add<Actions_Menu>(oMenu);
		MainMenuGUI(oMenu);
		LevelsGUI(oMenu, oCamera, oLoader, oLoading, oCommon.GetComponent<Horns>());
		CreditsGUI(oMenu);

		// Built last, so that the screens have hidden themselves (their Start) before it shows the first one
		GameObject oManager = Menu(oCommon, oStore).gameObject;
		Add<MenuManager>(oManager, "m_oMainMenu", oMenu.GetComponent<MainMenu>(), "m_oLevelMenu", oMenu.GetComponent<LevelsMenu>(), "m_oLoadingGUI", oLoading,
			"m_oCredits", oMenu.GetComponent<Credits>(), "m_oMonsterFace", oMenu.GetComponent<MonsterFace>(), "m_oIntroVideo", Add<MeshRenderer>(Obj("IntroVideo", oMenu)),
			"m_oMusicAudioSource", Music("Music", oManager, false), "m_oMusicLoopAudioSource", Music("MusicLoop", oManager, true));
	}

	// The main menu with its options fan (OptionGUI and its two AnimationGUIBehaviours) and the monster face whose centre eye leads to the levels.
	static void MainMenuGUI(GameObject oMenu)
	{
		GameObject oMain = Obj("MainMenu", oMenu);
		GameObject oOptions = MenuButton("MM_Options_Button", oMain, -7.5f, -4f, m_asButtonClips), oCredits = MenuButton("MM_Credits_Button", oMain, -7.5f, -2.5f, m_asButtonClips[2]);
		GameObject oAudio = MenuButton("MM_Audio_Button", oMain, -7.5f, -1f, m_asButtonClips[2]), oLanguage = MenuButton("MM_Localization_Button", oMain, -7.5f, 0.5f, m_asButtonClips[2]);
		GameObject oAchievements = MenuButton("MM_Achievemets_Button", oMain, 7.5f, -4f, m_asButtonClips), oLeaderboard = MenuButton("MM_Leaderboard_Button", oMain, 6f, -4f, m_asButtonClips);
		GameObject oSaved = MenuButton("MM_SavedGame_Button", oMain, 4.5f, -4f, m_asButtonClips), oFB = MenuButton("MM_FB_Button", oMain, -4.5f, -4f, m_asButtonClips);
		GameObject oTwitter = MenuButton("MM_Twitter_Button", oMain, -3f, -4f, m_asButtonClips);
		Add<LocalizableLabel>(Label("Caption", oSaved).gameObject, "m_sLocalizationTag", "TITLE_SAVED_GAMES", "m_eSheet", 0);

		// The fan opens from the options button through the slots and folds back into it, where the buttons vanish
		AnimationGUIBehaviour oEntry = Add<AnimationGUIBehaviour>(Obj("Option_Entry", oMenu), "m_sAnimationGUIName", "Option_Entry", "m_ePositioningAnimation",
			PositioningAnimation.FROM_STARTPOSITION_TO_FIRST_SLOT_THROUGH_FOLLOWING_SLOTS_TO_NEWPOSITION, "m_eEasyType", iTween.EaseType.easeOutBack, "m_fTime", 0.4f, "m_oStartPosition", oOptions);
		AnimationGUIBehaviour oExit = Add<AnimationGUIBehaviour>(Obj("Option_Exit", oMenu), "m_sAnimationGUIName", "Option_Exit", "m_ePositioningAnimation",
			PositioningAnimation.FROM_SLOT_POSITION_THROUGH_PREVIOUS_SLOTS_TO_FINALPOSITION, "m_eEasyType", iTween.EaseType.easeInOutQuad, "m_fTime", 0.4f,
			"m_bFadeAtEndAnim", true, "m_fDistanceFromEnd", 0.3f, "m_oFinalPosition", oOptions);
		OptionGUI.LocalizationUnit[] aoLanguages = new OptionGUI.LocalizationUnit[3];
		for (int i = 0; i < aoLanguages.Length; i++)
		{
			aoLanguages[i] = new OptionGUI.LocalizationUnit();
			Set(aoLanguages[i], "m_eLanguageCode", (LanguageCode)i);
			Set(aoLanguages[i], "m_texLocalizationFlag", new Texture { name = "Flag_" + (LanguageCode)i });
		}
		OptionGUI oOptionGUI = Add<OptionGUI>(oMenu, "m_oCreditsButton", oCredits, "m_oAudioButton", oAudio, "m_oOptionsButton", oOptions, "m_oAchievementsButton", oAchievements,
			"m_oLeaderboardButton", oLeaderboard, "m_oSavedGamesButton", oSaved, "m_oLocalizationButton", oLanguage, "m_oAudio_Image", Add<sGUIImage>(Obj("Audio_Image", oAudio)),
			"m_oLocalization_Image", Add<sGUIImage>(Obj("Localization_Image", oLanguage)), "m_texAudioOn", new Texture { name = "Audio_On" },
			"m_texAudioOff", new Texture { name = "Audio_Off" }, "m_aoLanguages", aoLanguages, "m_oOption_Entry", oEntry, "m_oOption_Exit", oExit);

		MainMenu oMainMenu = Add<MainMenu>(oMenu, "m_oMainMenu", oMain, "m_oLogo", Anim(Obj("Logo", oMain), "GUI_MM_Logo_In", "GUI_MM_Logo_Out").gameObject,
			"m_aoButtons", new[] { oOptions, oAchievements, oLeaderboard, oSaved, oFB, oTwitter }, "m_oOptions", oOptionGUI, "m_oFBButton", oFB,
			"m_oTwitterButton", oTwitter, "m_oCreditsButton", oCredits);

		GameObject oCanvas = Obj("MonsterFace_Canvas", oMenu);
		GameObject oFace = Anim(Obj("MonsterFace", oCanvas), "CommonFace_MM_In", "CommonFace_MM_Out", "CommonFace_MM_Down", "CommonFace_MM_Up",
			"CommonFace_MM_idles_01", "CommonFace_MM_idles_02", "CommonFace_MM_idles_03").gameObject;
		GameObject[] aoEyes = new GameObject[3];
		string[] asEyes = { "Left", "Center", "Right" };
		for (int i = 0; i < aoEyes.Length; i++)
		{
			aoEyes[i] = Btn("MonsterFace_Eye" + asEyes[i], oCanvas, i - 1f, i == 1 ? 1f : 0.5f, "SGUI_Menu");
			Anim(aoEyes[i], "CommonFace_MM_Down", "CommonFace_MM_Up", "CommonFace_MM_Down_idle", "CommonFace_MM_Up_idle", "CommonEye_MM_idle_01", "CommonEye_MM_idle_02",
				"CommonEye_MM_idle_03", "CommonEye_MM_idle_04", "CommonEye_MM_idle_05", "CommonEye_MM_idle_06");
		}
		Set(oMainMenu, "m_oMonsterFace", Add<MonsterFace>(oMenu, "m_oRoot", oMenu.GetComponent<sGUIRoot>(), "m_oMonsterFace_Canvas", oCanvas, "m_oMonsterFace", oFace,
			"m_oMonsterMouth", Anim(Obj("MonsterMouth", oCanvas), "CommonFace_MM_Down", "CommonFace_MM_Up").gameObject, "m_oEyeLeft", aoEyes[0], "m_oEyeCenter", aoEyes[1],
			"m_oEyeRight", aoEyes[2], "m_fEyeMaxDelay", 1f, "m_sndEyePokeSounds", new[] { new AudioClip { name = "EyePoke" } },
			"m_sndEyePokeLoopSound", new AudioClip { name = "EyePokeLoop" }, "m_kfLoopDelayAfterPoke", 0.5f, "oMainMenuScritp", oMainMenu, "m_oUbaldoAudioSource", Add<AudioSource>(oMenu)));
	}

	// The level menu: the wheel of the 24 level buttons (each its stars, and its level number in Actions_Menu), the world names,
	// the star counter and the back and wiki buttons.
	static void LevelsGUI(GameObject oMenu, Camera oCamera, LevelLoader oLoader, GameObject oLoading, Horns oHorns)
	{
		GameObject oGUI = Obj("LevelsMenu", oMenu), oWheel = Obj("LevelsWheel", oGUI, 0f, -1f);
		Anim(oWheel, "GUI_LM_In", "GUI_LM_Out");
		Actions_Menu oActions = oMenu.GetComponent<Actions_Menu>();
		Texture oStarOff = new Texture { name = "Star_Off" }, oStarOn = new Texture { name = "Star_On" };
		float[] afDegrees = new float[24];
		GameObject[] aoLevels = new GameObject[afDegrees.Length];
		for (int i = 0; i < aoLevels.Length; i++)
		{
			afDegrees[i] = 17f + 12f * i;	// Turned to afDegrees[i], the wheel shows button i on top; world 6's middle is at LevelMenuSliceManager's 275°
			aoLevels[i] = Ring("LevelButton_" + i, oWheel, 3f, (90f - afDegrees[i]) / 360f, "SGUI_Menu");
			sGUIImage[] aoStars = new sGUIImage[3];
			for (int j = 0; j < aoStars.Length; j++) aoStars[j] = Add<sGUIImage>(Obj("Star_" + j, aoLevels[i]));
			Add<LevelButton>(aoLevels[i], "m_aoLevelStars", aoStars, "m_oStarOff", oStarOff, "m_oStarOn", oStarOn);
			Set(oActions, "iLevelButton_" + i + "_OnMouseUp_iLevelButton_par0", i);
		}
		Wheel(oWheel, 7f);

		Texture[] aoNames = new Texture[6];
		for (int i = 0; i < aoNames.Length; i++) aoNames[i] = new Texture { name = "World_Name_" + i };
		sGUIImage oName = Add<sGUIImage>(Obj("WorldName", oGUI), "m_texBase", aoNames[0]);
		Anim(oName.gameObject, "GUI_LM_World_Name_In", "GUI_LM_World_Name_Out");
		GameObject oBack = Btn("LevelsMenuInterface_BackButton", oGUI, -7.5f, -4.2f, "SGUI_Menu");	// The Amazon build's: hidden here
		Add<LevelsMenu>(oMenu, "m_oLevelsMenuGUI", oGUI, "m_oLoadingGUI", oLoading, "m_oLoadingLabel", Obj("LoadingLabel", oLoading), "m_aoButtons",
			new[] { oBack, MenuButton("LevelMenuWikiButton", oGUI, 7.5f, -4.2f, m_asButtonClips[0], m_asButtonClips[1]) }, "m_oLevelLoader", oLoader,
			"m_oSliceManager", Add<LevelMenuSliceManager>(oWheel, "m_oGUICamera", oCamera, "m_afButtonFocusDegrees", afDegrees), "m_oWorldWheel", oWheel,
			"m_aoLevelsButton", aoLevels, "m_oStarCounterLabel", Label("StarCounter", oGUI), "m_oWorldsNameImage", oName, "m_aoWorldsName", aoNames,
			"m_aiWorldsNameDegrees", new[] { 59, 107, 155, 203, 251 }, "m_sndWorldNameChangeSounds", new AudioClip[aoNames.Length], "m_oHorns", oHorns, "m_oBack", oBack);
	}

	// The credits: a slider that scrolls up and, once up, can be dragged (Swipe); its back button is the Amazon build's (hidden here).
	static void CreditsGUI(GameObject oMenu)
	{
		GameObject oCredits = Obj("Credits", oMenu);
		Add<Credits>(oMenu, "m_oCreditsInterface", oCredits, "m_oCreditsSlider", Add<Swipe>(Obj("Credits_Slider", oCredits, 0f, -5f)), "m_fScrollingSpeed", 1f,
			"m_fMinCreditsLength", -4f, "m_fMaxCreditsLength", 8f, "m_oBack", Btn("Credits_BackButton", oCredits, -7.5f, -4.2f, "MenuManager"));
	}

	static GameObject MenuButton(string sName, GameObject oParent, float x, float y, params string[] asClips)
	{
		return Anim(Btn(sName, oParent, x, y, "SGUI_Menu"), asClips).gameObject;
	}

	static AudioSource Music(string sName, GameObject oParent, bool bLoop)
	{
		return Add<AudioSource>(Obj(sName, oParent), "clip", new AudioClip { name = sName }, "loop", bLoop);
	}
}
