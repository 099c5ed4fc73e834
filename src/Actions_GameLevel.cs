using UnityEngine;

public class Actions_GameLevel : MonoBehaviour {
	
	[HideInInspector]
	public int iLevelButton_1_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_2_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_3_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_4_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_5_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_6_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_7_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_8_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_9_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_10_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_11_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_12_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_13_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_14_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_15_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_16_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_17_OnMouseUp_iLevelButton_par0;
	[HideInInspector]
	public int iLevelButton_0_OnMouseUp_iLevelButton_par0;

	private static Actions_GameLevel s_Instance = null;

	public static Actions_GameLevel instance {
		get { 
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (Actions_GameLevel)) as Actions_GameLevel;
			}
			if (s_Instance == null) {
				GameObject obj = new GameObject("Actions_GameLevel");
				s_Instance = obj.AddComponent(typeof (Actions_GameLevel)) as Actions_GameLevel;
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	public void LevelButton_1_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_1_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_2_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_2_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_3_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_3_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_4_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_4_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_5_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_5_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_6_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_6_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_7_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_7_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_8_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_8_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_9_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_9_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_10_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_10_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_11_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_11_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_12_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_12_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_13_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_13_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_14_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_14_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_15_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_15_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_16_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_16_OnMouseUp_iLevelButton_par0);
	}

	public void LevelButton_17_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_17_OnMouseUp_iLevelButton_par0);
	}

	public void StartInterface_PowerUpSelectionButton_OnMouseUp(GameObject obj) {
		PowerUpStore script = (PowerUpStore) obj.GetComponent("PowerUpStore");		
		script.PowerUpButtonPressed();
	}

	public void LevelButton_0_OnMouseUp(GameObject obj) {
		LevelsMenu script = (LevelsMenu) obj.GetComponent("LevelsMenu");		
		script.LevelButtonPressed(instance.iLevelButton_0_OnMouseUp_iLevelButton_par0);
	}

	public void Ingame_TowerSelectionButton_OnMouseDown(GameObject obj) {
		TowerNewSelectionGUI script = (TowerNewSelectionGUI) obj.GetComponent("TowerNewSelectionGUI");		
		script.TowerSelectedDown();
	}

	public void Ingame_TowerSelectionButton_OnMouseUp(GameObject obj) {
		TowerNewSelectionGUI script = (TowerNewSelectionGUI) obj.GetComponent("TowerNewSelectionGUI");		
		script.TowerSelectedUp();
	}

	public void Ingame_TowerSelectionButton_OnMouseExit(GameObject obj) {
		TowerNewSelectionGUI script = (TowerNewSelectionGUI) obj.GetComponent("TowerNewSelectionGUI");		
		script.TowerSelectedExit();
	}

	public void MainMenuInterface_LevelsButton_OnMouseUp(GameObject obj) {
		MenuManager script = (MenuManager) obj.GetComponent("MenuManager");		
		script.LevelMenu();
	}

	public void StartInterface_TowerSelectionButton_OnMouseUp(GameObject obj) {
		StartTowerMenu script = (StartTowerMenu) obj.GetComponent("StartTowerMenu");		
		script.StartTowerButtonPressed();
	}

	public void StartInterface_TowerSubSelectionButton_OnMouseUp(GameObject obj) {
		TowerStore script = (TowerStore) obj.GetComponent("TowerStore");		
		script.TowerButtonPressed();
	}

	public void PauseInterface_MenuButton_OnMouseUp(GameObject obj) {
		MenuManager script = (MenuManager) obj.GetComponent("MenuManager");		
		script.BackToLevelMenuFromGameLevel();
	}

	public void PauseInterface_AudioButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.AudioOnOff();
	}

	public void StartInterface_BackButton_OnMouseUp(GameObject obj) {
		MenuManager script = (MenuManager) obj.GetComponent("MenuManager");		
		script.BackToLevelMenuFromGameLevel();
	}

	public void FinalInterface_MenuButton_OnMouseUp(GameObject obj) {
		MenuManager script = (MenuManager) obj.GetComponent("MenuManager");		
		script.BackToLevelMenuFromGameLevel();
	}

	public void IngameInterface_PowerUpSelectionButton_OnMouseUp(GameObject obj) {
		PowerUpManager script = (PowerUpManager) obj.GetComponent("PowerUpManager");		
		script.PowerUpLaunch();
	}

	public void Ingame_PowerUpSelection_button_OnMouseUp(GameObject obj) {
		PowerUpLaunchGUI script = (PowerUpLaunchGUI) obj.GetComponent("PowerUpLaunchGUI");		
		script.ShowAndHide();
	}

	public void Ingame_NewEnemy_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.ShowNewEnemyAdvice();
	}

	public void FinalInterface_NextLevelButton_OnMouseUp(GameObject obj) {
		GameManager script = (GameManager) obj.GetComponent("GameManager");		
		script.GoToNextLevel();
	}

	public void PauseInterface_ContinueButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.Continue();
	}

	public void FinalInterface_EveryPlay_Replay_OnMouseUp(GameObject obj) {
		FinalMenu script = (FinalMenu) obj.GetComponent("FinalMenu");		
	#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
		script.ShowEveryPlayReplay();
	#endif
	}

	public void Ingame_RealPauseButton_OnMouseUp(GameObject obj) {
		GameManager script = (GameManager) obj.GetComponent("GameManager");		
		script.Pause();
	}

	public void Ingame_SkipToNextWave_OnMouseUp(GameObject obj) {
		SpawnManager script = (SpawnManager) obj.GetComponent("SpawnManager");		
		script.SkipToNextWave();
	}

	public void PauseInterface_ReplayButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.Restart();
	}

	public void InGame_SkipToNextWave_OnMouseUp(GameObject obj) {
		SpawnManager script = (SpawnManager) obj.GetComponent("SpawnManager");		
		script.SkipToNextWave();
	}

	public void PauseInterface_WikiButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.GoToWiki();
	}

	public void StartInterface_WikiButton_OnMouseUp(GameObject obj) {
		StartMenu script = (StartMenu) obj.GetComponent("StartMenu");		
		script.GoToWiki();
	}

	public void Ingame_PauseButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.GoToTacticalPause();
	}

	public void Ingame_TowerSelectionButton_OnMouseEnter(GameObject obj) {
		TowerNewSelectionGUI script = (TowerNewSelectionGUI) obj.GetComponent("TowerNewSelectionGUI");		
		script.TowerSelectedEnter();
	}

	public void FinalInterface_FBShareButton_OnMouseDown(GameObject obj) {
		FinalMenu script = (FinalMenu) obj.GetComponent("FinalMenu");		
	#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
		script.FBShareBUttonPressed();
	#endif
	}

	public void FinalInterface_TwitterShareButton_OnMouseDown(GameObject obj) {
		FinalMenu script = (FinalMenu) obj.GetComponent("FinalMenu");		
	#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
		script.TwitterShareBUttonPressed();
	#endif
	}

	public void FinalInterface_FBShareButton_OnMouseUp(GameObject obj) {
		FinalMenu script = (FinalMenu) obj.GetComponent("FinalMenu");		
	#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8
		script.FBShareBUttonPressed();
	#endif
	}

	public void StartInt_PlayButton_OnMouseUp(GameObject obj) {
		StartMenu script = (StartMenu) obj.GetComponent("StartMenu");		
		script.CheckSlotTowersForStart();
	}

	public void FinalInterface_ReplayButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.Restart();
	}

	public void Ingame_TowerSelectionButton_OnMouseExitFromOver(GameObject obj) {
		TowerNewSelectionGUI script = (TowerNewSelectionGUI) obj.GetComponent("TowerNewSelectionGUI");		
		script.TowerSelectedExit();
	}

	public void Ingame_FastForwardButton_OnMouseUp(GameObject obj) {
		InGameGUI script = (InGameGUI) obj.GetComponent("InGameGUI");		
		script.FastForward();
	}

}
