/*
 * Runs one level's lifecycle as a state machine with these states: loading, waiting for start,
 * zoom, match, ordinary, tactical and circle-rotation pause, and level end. Public methods such as
 * Pause, Match, LevelFinished and RestartMatch request state changes, and the state handlers raise
 * GameEvent events for other components. The scene object named GameManager is found on first
 * access and cached in statics for global use. Enemies reaching the centre drain lives, and a win
 * saves progress and unlocks items in PlayerPrefs. After a restart, next-level or menu request,
 * CheckNewWorld and CheckNewItems show the unlock pop-ups one at a time before the chosen action
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : FSM
{
    // definitions
    private const string                        m_csFSM_WaitingLevelStart       = "WaitingLevelStart";
    private const string                        m_csFSM_Match                   = "Match";
    private const string                        m_csFSM_Pause                   = "Pause";
    private const string                        m_csFSM_TacticalPause           = "TactialPause";
    private const string                        m_csFSM_PauseForCircleRotation  = "PauseForCircleRotation";
    private const string                        m_csFSM_LevelEnd                = "LevelEnd";
    private const string                        m_csFSM_LoadingLevel            = "LoadingLevel";
    private const string                        m_csFSM_Zooming                 = "Zooming";
    
    /// <summary>
    /// PlayerPrefs key holding the number of the world to highlight, written by UpdateNewWorld.
    /// </summary>
    private const string                        m_ksNewWorldToFocusOn           = "NewWorldToFocusOn";
    /// <summary>
    /// Prefix for each power-up's gift flag: the prefix, an underscore and the id form the key, so
    /// id 3 gives "FirstPowerUpGift_3".
    /// </summary>
    private const string                        m_ksFirstPowerUp                = "FirstPowerUpGift";
    
    private const string                        m_ksLevel                       = "Level:";
    private const string                        m_ksLevelNum                    = "Level_";
    private const string                        m_ksReplayLevel                 = "ReplayedLevel";
    private const string                        m_ksMenuLevel                   = "MenuLevel";
    /// <summary>
    /// Prefix for per-level completion flags: the prefix plus the 1-based level number is set to 1
    /// when that level is won.
    /// </summary>
    private const string                        m_ksLevelSave                   = "LEVEL_";
    
    private const string                        m_ksGameOver                    = "GameOver";

    private const float                         mc_fTitleFontSize               = 0.55f;                        // The default size of the title font size
    /// <summary>
    /// Message size for both the tower and the power-up unlock pop-ups.
    /// </summary>
    private const float                         mc_fMessageFontSize             = 0.45f;
	/// <summary>
	/// Localization key for the new-tower title, also used to look up that title's font size.
	/// </summary>
	private const string						m_skNewTower					= "ADV_NEW_TOWER";

    public  delegate void                       GameEvent                       ();
    
    /// <summary>
    /// Localization sheet that every advice text in this class is read from.
    /// </summary>
    public static string                        sk_sTUTADV_SHEET                = "TUT_BUTTONS";
    public static string                        sk_sTOWERS_SHEET                = "TOWERS";
    public static string                        sk_sENEMIES_SHEET               = "ENEMIES";
    public static string                        sk_sPU_SHEET                    = "POWER_UP";
    public static string                        sk_sSOCIAL_SHEET                = "SOCIAL";

    // events
    public event GameManager.GameEvent          OnMatchStarted                  = null;
    /// <summary>
    /// Raised from LevelEnd_Enter after any win rewards are saved and the level music is stopped.
    /// </summary>
    public event GameManager.GameEvent          OnMatchFinished                 = null;
    public event GameManager.GameEvent          OnMatchEnter                    = null;
    public event GameManager.GameEvent          OnMatchExit                     = null;
    public event GameManager.GameEvent          OnRestartMatch                  = null;
    /// <summary>
    /// Raised only when the first circle starts rotating, because the state is entered only when
    /// the active-circle count is zero.
    /// </summary>
    public event GameManager.GameEvent          OnPauseForCircleRotation        = null;
    public event GameManager.GameEvent          OnUnpauseForCircleRotation      = null;
    public event GameManager.GameEvent          OnPause                         = null;
    public event GameManager.GameEvent          OnUnpause                       = null;
    public event GameManager.GameEvent          OnTacticalPause                 = null;
    public event GameManager.GameEvent          OnTacticalUnpause               = null;
    

    // publics GameObject
    [SerializeField]
    private LevelLoader                         m_oLevelLoader                  = null;
    [SerializeField]
    private InGameTutorial                      m_oInGameTutorial               = null;
    [SerializeField]
    private AdviceManager                       m_oAdvice                       = null;             // This is the system for show tutorial and other advice's
    [SerializeField]
    private StartTowerMenu                      m_oStartTowerMenu                = null;
    [SerializeField]
    private FinalMenu                           m_oFinalMenu                    = null;
    // privates GameObject
    
    [SerializeField]
    private GameObject                          m_oAttackDistanceGraphic        = null;             // The prefab that shows attackdistance

    /// <summary>
    /// Its OnZoomFinished event drives Zooming_Exit, so the end of the zoom animation is what moves
    /// the state machine on.
    /// </summary>
    [SerializeField]
    private Zoom                                m_oZoom;                                            // Reference to the zoom script
   
    
    /// <summary>
    /// FastForward applies this scale, and IsInFastForward compares Time.timeScale against it
    /// exactly; with the default 4.0 the Z debug key also counts as fast forward.
    /// </summary>
    [SerializeField]
    private float                               m_fFastForwardTimeScale         = 4.0f;
   
    /// <summary>
    /// Added in Start; plays the final-hit clip and is stopped by InternalRestartMatch.
    /// </summary>
    private AudioSource                         m_oPlayerAudioSource            = null;
    /// <summary>
    /// Clips played at random while more than two lives remain; Start sizes m_oHitRndUtils to this
    /// array's length, so the array must be assigned.
    /// </summary>
    [SerializeField]
    private AudioClip[]                         m_asndPlayerCommonHit           = null;
    [SerializeField]
    private AudioClip                           m_sndPlayerThirdLastHit         = null;
    [SerializeField]
    private AudioClip                           m_sndPlayerSecondLastHit        = null;
    /// <summary>
    /// Resource path that is loaded into m_sndPlayerLastHit only at the moment the last life is
    /// lost.
    /// </summary>
    [SerializeField]
    private string                              m_sPlayerLastHit                = null;
    private AudioClip                           m_sndPlayerLastHit              = null;
    private RandomUtils                         m_oHitRndUtils                  = new RandomUtils();
    private TowerStore                          m_oTowerStore                   = null;
    private EndLevelReward                      m_oEndLevelReward               = null;
    
    // privates vars
    private bool                                m_bWasTacticalPause             = false;        // tells if the game manager "tactical interruption" has been activated.
    /// <summary>
    /// Incremented by PauseForCircleRotation and decremented by UnpauseAfterCirlceRotation; only
    /// the changes from zero and back to zero switch state.
    /// </summary>
    private int                                 m_iNumOfActiveCircles           = 0;            // counts the amount of active circles.
    /// <summary>
    /// Read by CheckNewItems after all pop-ups: a restart wins over a next-level request, and with
    /// neither set the menu level loads.
    /// </summary>
    private bool                                m_bNeedToGoToNextLevel          = false;
    private bool                                m_bNeedToGoToRestart            = false;
    private bool                                m_bPause                        = false;        // tells if game has been paused.
    private bool                                m_bPauseForCircleRotation       = false;        // tells if game has been paused because of a circle rotation.
    private bool                                m_bLevelEnded                   = false;        // tells if game has finished a level.
	/// <summary>
	/// World unlocked by the latest win, set in LevelEnd_Enter and reset to NONE once CheckNewWorld
	/// has shown its advice.
	/// </summary>
	private World								m_eWorld						= World.NONE;
    /// <summary>
    /// Incremented on each RestartMatch; LevelAttempts adds one, so the first play reports 1.
    /// </summary>
    private int                                 m_iNumberOfLevelReplay          = 0;
    /// <summary>
    /// Seconds of unscaled time spent in Match or in the circle-rotation pause, so fast forward
    /// does not inflate it; reset when waiting for level start and when leaving the level end.
    /// </summary>
    private float                               m_fGameTimer                    = 0.0f;
    private TimerUtils                          m_oTimer                        = null;
    /// <summary>
    /// One entry per OnWaveStarted call, cleared when a match starts.
    /// </summary>
    private List<PlayWaveStatistics>            m_aoPlayWaveStatistics          = new List<PlayWaveStatistics>();
    /// <summary>
    /// Realtime of the last memory cleanup; 0 means none has run yet.
    /// </summary>
    private float                               m_fLastMemoryWarningReceivedTime = 0.0f;
    
    private static GameManager                  m_scpInstance;                                          // A copy of the instance of this static class
    private static GameObject                   m_oInstance;                                            // A copy of the instance of the gameObject of this game manager
    public static bool                          m_bUnlockAll                    = false;
    
    // properties
    public static bool IsAvailable { get { return m_oInstance != null && m_scpInstance != null; } }
    /// <summary>
    /// Triggers the lazy scene search on first use.
    /// </summary>
    public static GameObject ObjectInstance { get { LookForData(); return m_oInstance; } }
    public static GameManager Instance { get { LookForData(); return m_scpInstance; } }
    public GameObject AttackDistanceGraphic { get { return m_oAttackDistanceGraphic; } }
    public int LevelAttempts { get { return m_iNumberOfLevelReplay + 1; } }
    public float GameTimer { get { return m_fGameTimer; } }
    // Methods

    private GameManager()
    {
    }

    // Find the GameManager gameObject
    private static void LookForData()
    {
        // Searches only while nothing is cached; once the object is found no further Find calls
        // happen until OnDestroy clears the cache.
        if (m_oInstance == null)
        {
            // GameObject.Find returns only an active object with exactly this name.
            m_oInstance = GameObject.Find("GameManager");
            if (m_oInstance != null)
            {
                m_scpInstance = m_oInstance.GetComponent<GameManager>();
                // The object was found but has no component, so m_scpInstance stays null while
                // m_oInstance is set, and IsAvailable reports false.
                if (m_scpInstance == null)
                    Debug.LogError("GameManager - GameManager has no script attached.");
            }
        }
    }

    /// <summary>
    /// Clears the statics so a later scene's GameManager is searched for afresh.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(gameObject);
        m_oInstance = null;
        m_scpInstance = null;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, and removed again in OnDisable.
        m_oZoom.OnZoomFinished += Zooming_Exit;
    }

    private void OnDisable()
    {
        m_oZoom.OnZoomFinished -= Zooming_Exit;
    }

    private void OnApplicationPause(bool bPause)
    {
        // Sending the app to the background during a match pauses it; returning does not unpause,
        // so the player must resume.
        if (bPause && IsInState(m_csFSM_Match))
            Pause();
    }
    
    // Use this for initialization
    protected override void Start()
    {
        // The base Start runs before CreateFSM registers any state.
        base.Start();
        m_oTowerStore = Singleton<StoreManager>.Instance.m_oTowerStore;
        m_oEndLevelReward = gameObject.GetComponent<EndLevelReward>();
        // The final menu on the scene object named SGUI_Game gets the reward component; if that
        // object is absent, GetComponent is called on null and throws.
        FinalMenu oFinalMenu = GameObject.Find("SGUI_Game").GetComponent<FinalMenu>();
        oFinalMenu.SetEndLevelReward(m_oEndLevelReward);
        // Timer used to delay restarts by 0.66 seconds; RestartMatch ignores calls while it runs.
        m_oTimer = gameObject.AddComponent<TimerUtils>();
        // Orthographic sorting orders transparent objects by depth along the camera's view
        // direction rather than by distance to the camera position.
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
        CreateFSM();
        m_oHitRndUtils.SetRandomArray(m_asndPlayerCommonHit.Length);
        m_oPlayerAudioSource = gameObject.AddComponent<AudioSource>();
        Resources.UnloadUnusedAssets();
        // Lets the device sleep outside a match; Match and MatchStarting switch to NeverSleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        m_iNumberOfLevelReplay = 0;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Keyboard time-scale shortcuts. D and S are checked independently, while Z, X and C form
        // one chain that runs after them, so pressing D and Z in the same frame leaves 4.0.
        if ( Input.GetKeyDown( KeyCode.D ) )
            Time.timeScale = 50.0f;

        if ( Input.GetKeyDown( KeyCode.S ) )
            Time.timeScale = 10.0f;

        if ( Input.GetKeyDown( KeyCode.Z ) )
            Time.timeScale = 4.0f;
        else if ( Input.GetKeyDown( KeyCode.X ) )
            Time.timeScale = 1.0f;
        else if ( Input.GetKeyDown( KeyCode.C ) )
            Time.timeScale = 0.1f;
    }

    private void CreateFSM()
    {
        // Each state receives its handlers in the order the names suggest: enter, update, exit.
        // Nulls leave a phase without a handler.
        AddState( m_csFSM_LoadingLevel, null, null, LoadingLevel_Exit );
        AddState( m_csFSM_WaitingLevelStart, WaitingLevelStart_Enter, null, null);
        AddState(m_csFSM_Match, Match_Enter, Match_Update, Match_Exit);
        AddState(m_csFSM_Pause, Pause_Enter, null, Pause_Exit);
        AddState(m_csFSM_TacticalPause, TacticalPause_Enter, null, TacticalPause_Exit);
        AddState(m_csFSM_PauseForCircleRotation, PauseForCircleRotation_Enter, PauseForCircleRotation_Update, PauseForCircleRotation_Exit);
        AddState(m_csFSM_LevelEnd, LevelEnd_Enter, null, LevelEnd_Exit);
        AddState(m_csFSM_Zooming, Zooming_Enter, null, null);
        
        // Only these source-to-target pairs are registered; the third argument attaches a callback
        // to that transition, such as the music calls around tactical pause.
        AddTransition(m_csFSM_LoadingLevel, m_csFSM_WaitingLevelStart, null);
        AddTransition(m_csFSM_WaitingLevelStart, m_csFSM_Zooming, m_oZoom.SetZoomFromStartMenu);
        AddTransition(m_csFSM_Match, m_csFSM_PauseForCircleRotation, null);
        AddTransition(m_csFSM_Match, m_csFSM_LevelEnd, null);
        AddTransition(m_csFSM_Match, m_csFSM_Pause, null);
        AddTransition(m_csFSM_Match, m_csFSM_TacticalPause, Singleton<LevelsManager>.Instance.DumpMusicForTacticalPause);
        AddTransition(m_csFSM_Zooming, m_csFSM_Match, null);
        AddTransition(m_csFSM_TacticalPause, m_csFSM_Match, Singleton<LevelsManager>.Instance.ResumeMusicForTacticalUnPause);
        AddTransition(m_csFSM_TacticalPause, m_csFSM_Pause, null);
        AddTransition(m_csFSM_Pause, m_csFSM_Match, null);
        AddTransition(m_csFSM_Pause, m_csFSM_TacticalPause, null);
        AddTransition(m_csFSM_Pause, m_csFSM_WaitingLevelStart, null);
        AddTransition(m_csFSM_PauseForCircleRotation, m_csFSM_Match, null);
        AddTransition(m_csFSM_LevelEnd, m_csFSM_WaitingLevelStart, null);

        // The machine starts in LoadingLevel, and leaving it leads only to WaitingLevelStart.
        SetEntryState( m_csFSM_LoadingLevel );
    }

    public void iOSMemoryWarningReceiver()
    {
        // Cleanup runs at most once every five real seconds. Warnings at 10.0 s and 12.0 s give
        // one cleanup, since 2 < 5; a stored 0 counts as never.
        if (m_fLastMemoryWarningReceivedTime == 0.0f || Time.realtimeSinceStartup - m_fLastMemoryWarningReceivedTime >= 5.0f)
        {
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            m_fLastMemoryWarningReceivedTime = Time.realtimeSinceStartup;
        }
    }

    private void LoadingLevel_Exit()
    {
        // Leaving loading discards any pending advice and frees assets loaded during the load.
        m_oAdvice.DiscardAdvice();
        Resources.UnloadUnusedAssets();
    }
    
    private void WaitingLevelStart_Enter()
    {
        // Resets the match timer and hides the loading GUI that RestartMatch shows.
        m_fGameTimer = 0.0f;
        Singleton<LevelsManager>.Instance.ShowLoadingGUI( false );
    }

    /// <summary>
    /// Called only from Zooming_Exit for a start-menu zoom, just before Match, so it runs once per
    /// level start and not on unpause.
    /// </summary>
    private void MatchStarting()
    {
        if ( OnMatchStarted != null ) OnMatchStarted();

        // Level index 0 starts the in-game tutorial instead of the intro music.
        if ( Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0 )
            m_oInGameTutorial.StartTutorial();
        else Singleton<LevelsManager>.Instance.PlayIntroMusic();

        m_aoPlayWaveStatistics.Clear();
        // Lives are reset from the level data here, which LevelEnd_Enter and EnemyReachCenter
        // later read.
        Singleton<PlayerBase>.Instance.CurrentPlayerLives = Singleton<LevelsManager>.Instance.GetLevelLives();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void Match_Enter()
    {
        if ( OnMatchEnter != null ) OnMatchEnter();
    }

    private void Match_Update()
    {
        // Unscaled time keeps the timer counting real seconds at any time scale.
        m_fGameTimer += Time.unscaledDeltaTime;    
    }

    private void Match_Exit()
    {
        if ( OnMatchExit != null ) OnMatchExit();
    }

    private void PauseForCircleRotation_Enter()
    {
        m_bPauseForCircleRotation = true;
        if ( OnPauseForCircleRotation != null ) OnPauseForCircleRotation();
    }

    private void PauseForCircleRotation_Update()
    {
        m_fGameTimer += Time.unscaledDeltaTime;
    }

    private void PauseForCircleRotation_Exit()
    {
        m_bPauseForCircleRotation = false;
        if ( OnUnpauseForCircleRotation != null ) OnUnpauseForCircleRotation();
    }

    private void Pause_Enter()
    {
        // The flag is set after the event fires, so OnPause handlers still see IsPaused return
        // false.
        if ( OnPause != null ) OnPause();
        m_bPause = true;
        // Only level indices 0, 1 and 2 pause the tutorial; UnPause in Pause_Exit uses the same
        // test.
        if ( Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0 || Singleton<LevelsManager>.Instance.GetCurrentLevel() == 1 || Singleton<LevelsManager>.Instance.GetCurrentLevel() == 2 )
            m_oInGameTutorial.Pause();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    private void Pause_Exit()
    {
        if ( OnUnpause != null ) OnUnpause();
        m_bPause = false;
        if ( Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0 || Singleton<LevelsManager>.Instance.GetCurrentLevel() == 1 || Singleton<LevelsManager>.Instance.GetCurrentLevel() == 2 )
            m_oInGameTutorial.UnPause();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void TacticalPause_Enter()
    {
        if ( OnTacticalPause != null ) OnTacticalPause();
    }
    
    private void TacticalPause_Exit()
    {
        if ( OnTacticalUnpause != null ) OnTacticalUnpause();
    }

    private void LevelEnd_Enter()
    {
        // More than zero lives on entry means the level was won; a loss skips all saving and
        // unlocks.
        if ( Singleton<PlayerBase>.Instance.CurrentPlayerLives > 0 )
        {
            m_oEndLevelReward.CalculateFuelReward();
            // Converts the 0-based index to the 1-based number used in save keys. Finishing index
            // 3 gives 4, and if LEVEL_4 was not yet 1, the FIRST world is flagged; replays do not
            // flag it again.
            int iCurrentLevel = Singleton<LevelsManager>.Instance.GetCurrentLevel() + 1;
            if ( iCurrentLevel == 4 && PlayerPrefs.GetInt( m_ksLevelSave + 4, 0 ) == 0 ) m_eWorld = World.FIRST;
            else if ( iCurrentLevel == 8 && PlayerPrefs.GetInt( m_ksLevelSave + 8, 0 ) == 0 ) m_eWorld = World.SECOND;
            else if ( iCurrentLevel == 12 && PlayerPrefs.GetInt( m_ksLevelSave + 12, 0 ) == 0 ) m_eWorld = World.THIRD;
            else if ( iCurrentLevel == 16 && PlayerPrefs.GetInt( m_ksLevelSave + 16, 0 ) == 0 ) m_eWorld = World.FOURTH;
            else if ( iCurrentLevel == 20 && PlayerPrefs.GetInt( m_ksLevelSave + 20, 0 ) == 0 ) m_eWorld = World.FIFTH;
            // Marks this level completed and focuses its button on the level menu, saving before
            // the unlocks in UpdateNewWorld.
            PlayerPrefs.SetInt( m_ksLevelSave + iCurrentLevel, 1 );
            PlayerPrefs.SetInt( LevelMenuSliceManager.s_ksLevelButtonToFocusOn, iCurrentLevel );
            PlayerPrefs.Save();
            UpdateNewWorld();
        }
        Singleton<LevelsManager>.Instance.StopLevelMusic();
        if ( OnMatchFinished != null ) OnMatchFinished();
        m_bLevelEnded = true;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // Runs on wins and losses alike.
        AchievementManager.SaveGame();
    }

    private void LevelEnd_Exit()
    {
        // Clears the level-ended flag when leaving for WaitingLevelStart, and restarts the timer
        // count.
        m_bLevelEnded = false;
        m_fGameTimer = 0.0f;
    }
    
    private void Zooming_Enter()
    {
        // The zoom origin set before this state was entered selects the zoom direction; a
        // start-menu zoom also fades the level music over one second.
        switch ( m_oZoom.ZoomOrigin )
        {
            case ZoomOrigins.FROM_MATCH:
                // Zooming out ...
                m_oZoom.ZoomIn();
                break;
            case ZoomOrigins.FROM_PAUSE:
                // Zooming in ...
                m_oZoom.ZoomOut();
                break;
            case ZoomOrigins.FROM_START_MENU:
                // Zooming in ...
                m_oZoom.ZoomOut();
                Singleton<LevelsManager>.Instance.FadeOutLevelMusic( 1.0f );
                break;
            case ZoomOrigins.NO_ORIGIN:
                Debug.LogError( "No origin setted" );
                break;
        }
    }
    
    private void Zooming_Exit()
    {
        // Runs from the zoom-finished event rather than from the state machine, and chooses where
        // to go next: a match zoom ends in Pause, a pause zoom returns to Match, and a start-menu
        // zoom begins the match.
        switch ( m_oZoom.ZoomOrigin )
        {
            case ZoomOrigins.FROM_MATCH:
                Pause();
                break;
            case ZoomOrigins.FROM_PAUSE:
                Match();
                break;
            case ZoomOrigins.FROM_START_MENU:
                MatchStarting();
                Match();
                Resources.UnloadUnusedAssets();
                break;
            case ZoomOrigins.NO_ORIGIN:
                Debug.LogError( "No origin setted" );
                break;
        }
    }

    private void UpdateNewWorld()
    {
        // NONE and COUNT are sentinels, so only a real world number is saved for the menu to focus
        // on.
        if (m_eWorld != World.NONE && m_eWorld != World.COUNT)
        {
            PlayerPrefs.SetInt( m_ksNewWorldToFocusOn, (int)m_eWorld );
            PlayerPrefs.Save();
        }
        UpdateNewItems();
    }

    private void UpdateNewItems()
    {
        // Unlocks the towers that the next level offers if they are still LOCKED.
        int[] aiNewTowers = Singleton<LevelsManager>.Instance.GetNextLevelAvailableTowers();
        for ( int iTowerId = 0; iTowerId < aiNewTowers.Length; iTowerId++ )
        {
            if ( Singleton<TowerXMLManager>.Instance.GetTowerState( aiNewTowers[ iTowerId ] ) == TowerXMLManager.eTowerState.LOCKED )
                m_oTowerStore.UnlockTowerDirectly( aiNewTowers[ iTowerId ] );
        }

        int[] aiPowerUps = Singleton<LevelsManager>.Instance.GetNextPUAvailable();
        for ( int i = 0; i < aiPowerUps.Length; i++ )
        {
            // A power-up that becomes available for the first time also grants one free unit. The
            // key's default of "Yes" means a missing key counts as not yet gifted, and setting it
            // to "No" stops a second gift.
            if ( !Singleton<PowerUpManager>.Instance.IsPowerUpAvailable(aiPowerUps[i]) )
            {
                // unlock the PowerUp
                Singleton<PowerUpManager>.Instance.SetPowerUpAvailable(aiPowerUps[i]);
                // add 1 free power up for each newly unlocked power up
                string sKey = m_ksFirstPowerUp + "_" + aiPowerUps[i];
                if ( PlayerPrefs.GetString( sKey, "Yes" ) == "Yes" )
                {
                    PlayerPrefs.SetString( sKey, "No" );
                    PlayerPrefs.Save();
                    Singleton<PowerUpManager>.Instance.AddPowerUp(aiPowerUps[i], 1);
                }
            }
        }
    }

    private void CheckNewWorld()
    {

		// The world advice gets CheckNewItems as its confirm callback, so item pop-ups follow it;
		// m_eWorld is cleared so the next call skips it.
		if ( m_eWorld != World.NONE && m_eWorld != World.COUNT)
		{
			// There is a new World
			m_oAdvice.ShowAdviceConfirm( Language.Get( "ADV_CONGRATULATION", sk_sTUTADV_SHEET ), 
				Language.Get( "ADV_NEW_WORLD", sk_sTUTADV_SHEET ) , CheckNewItems);
			m_eWorld = World.NONE;
		}
		else CheckNewItems();           
    }
    
    private void CheckNewItems()
    {
        // Handles one item per call. The first just-unlocked tower is marked as no longer new and
        // shown with CheckNewItems as its callback, so confirming it re-enters here. For example,
        // two towers and one power-up give three pop-ups before the final action.
        int[] aiTowers = m_oTowerStore.GetJustUnlockedTowers().ToArray();
		if ( aiTowers.Length > 0 )
        {
            m_oTowerStore.NoMoreJustUnlocked( aiTowers[0] );
            m_oAdvice.ShowCongratulationAdvice( Singleton<TowerXMLManager>.Instance.GetName( aiTowers[ 0 ] ),
               Language.Get( m_skNewTower, sk_sTUTADV_SHEET ),
				Singleton<TowerXMLManager>.Instance.GetUnlockDescription( aiTowers[ 0 ] ), CheckNewItems,
                m_oStartTowerMenu.GetTowerTextureAvailable( aiTowers[ 0 ] ), Language.GetFontSize( m_skNewTower, sk_sTUTADV_SHEET ), mc_fMessageFontSize );
        }
        else 
        {
            int[] aiPowerUps = Singleton<PowerUpManager>.Instance.GetJustAvailablePowerUps().ToArray();
            if ( aiPowerUps.Length > 0 )
            {
                Singleton<PowerUpManager>.Instance.NoMoreJustAvailablePowerUps(aiPowerUps[0]);
                m_oAdvice.ShowCongratulationAdvice( Language.Get( "ADV_UNLOCKED_PU", sk_sTUTADV_SHEET ), 
                    Singleton<PowerUpManager>.Instance.GetPowerUpName(aiPowerUps[0]),
                    Singleton<PowerUpManager>.Instance.GetPowerUpDescription(aiPowerUps[0]),
                    CheckNewItems,
                    Singleton<PowerUpManager>.Instance.GetPowerUpTexture(aiPowerUps[0]),
                    mc_fTitleFontSize,
                    mc_fMessageFontSize
                );
            }
            else 
            {
                // With no pop-ups left, this runs the requested action: a delayed restart, the
                // next level, or loading the menu level.
                if ( m_bNeedToGoToRestart )
                    m_oTimer.Start( 0.66f, InternalRestartMatch );
                else if ( m_bNeedToGoToNextLevel )
                {
                    m_oFinalMenu.ResetFinalMenuGUI();
                    Singleton<LevelsManager>.Instance.GoToNextLevel();
                }
                else
                    m_oLevelLoader.LoadLevel( m_ksMenuLevel );
            }
        }
    }

    public void FastForward()
    {
        Time.timeScale = m_fFastForwardTimeScale;
    }

    public void NormalForward()
    {
        Time.timeScale = 1.0f;
    }

    public bool IsInFastForward()
    {
        // This is an exact float comparison, so only a scale set to this same value counts as fast
        // forward.
        return Time.timeScale == m_fFastForwardTimeScale;
    }

    public void OnWaveStarted( int iWave )
    {
        m_aoPlayWaveStatistics.Add( new PlayWaveStatistics( iWave ) );
        // Wave 0 starts the level music; later waves only add statistics.
        if ( iWave == 0 )
            Singleton<LevelsManager>.Instance.PlayLevelMusic();
    }

    public bool IsPaused() { return m_bPause; }

    public bool IsPausedForCircleRotation() { return m_bPauseForCircleRotation; }

    public void MissStepHitCenter()
    {
        // Passes +1, the opposite sign of the damage path in EnemyReachCenter.
        Singleton<PlayerBase>.Instance.ChangeNumberPlayerLives( 1 );
    }

    public void EnemyReachCenter( int iLivesDamage )
    {
        // Ignored once lives are already zero, so later hits neither replay sounds nor end the
        // level twice.
        if ( Singleton<PlayerBase>.Instance.CurrentPlayerLives == 0 ) return;

        // A damage of -1 means losing every remaining life.
        if ( iLivesDamage == -1 )
        {
            Singleton<PlayerBase>.Instance.ChangeNumberPlayerLives( -Singleton<PlayerBase>.Instance.CurrentPlayerLives );
        }
        else Singleton<PlayerBase>.Instance.ChangeNumberPlayerLives( -iLivesDamage );
        // Clamps overkill: 1 life taking 4 damage ends at 0.
        if ( Singleton<PlayerBase>.Instance.CurrentPlayerLives < 0 ) Singleton<PlayerBase>.Instance.CurrentPlayerLives = 0;
        
        // Above two lives a random common hit plays. Otherwise the remaining count picks the clip
        // and animation: 2 gives animation 1, 1 gives animation 2, and 0 plays the last-hit clip
        // and ends the level.
        if ( Singleton<PlayerBase>.Instance.CurrentPlayerLives > 2 )
        {
            int iIndex = m_oHitRndUtils.GetNextRandom();
            Singleton<SoundManager>.Instance.PlaySoundOneShot( Singleton<PlayerBase>.Instance.UbaldoAudioSource, m_asndPlayerCommonHit[ iIndex ] );
            Singleton<PlayerBase>.Instance.DisgustedAnimation( 0 );
        }
        else
        {
            switch ( Singleton<PlayerBase>.Instance.CurrentPlayerLives )
            {
                case 2:
                    Singleton<SoundManager>.Instance.PlaySoundOneShot( Singleton<PlayerBase>.Instance.UbaldoAudioSource, m_sndPlayerThirdLastHit );
                    Singleton<PlayerBase>.Instance.DisgustedAnimation( 1 );
                    break;
                case 1:
                    Singleton<SoundManager>.Instance.PlaySoundOneShot( Singleton<PlayerBase>.Instance.UbaldoAudioSource, m_sndPlayerSecondLastHit );
                    Singleton<PlayerBase>.Instance.DisgustedAnimation( 2 );
                    break;
                case 0:
                    // Loaded from Resources only now, just before it plays.
                    m_sndPlayerLastHit = Resources.Load( m_sPlayerLastHit ) as AudioClip;
                    Singleton<SoundManager>.Instance.PlaySound( m_oPlayerAudioSource, m_sndPlayerLastHit );
                    LevelFinished();
                    break;
                default:
                    break;
            }
        }
    }

    public EndLevelReward GetEndLevelRewardReference()
    {
        return m_oEndLevelReward;
    }

    // Get the read-only of a statistic of a specific wave
    public PlayWaveStatistics GetPlayWaveStatistic( int iWave )
    {
        // Linear search, I think it's faster than hashtable because n < 64
        PlayWaveStatistics oPlayWaveStatistics = m_aoPlayWaveStatistics.Find( ( PlayWaveStatistics oPlayWaveStatistic ) => { return oPlayWaveStatistic.m_iWave == iWave; } );
        // Returns null when no statistics exist for that wave, since List.Find yields the default
        // value.
        return oPlayWaveStatistics;
    }

    // change my state
    public void LevelFinished()
    {
        // Resets any fast-forward or debug time scale before the level-end state.
        Time.timeScale = 1.0f;
        GoToState( m_csFSM_LevelEnd );
    }
    public void LevelSelected()
    {
        GoToState( m_csFSM_WaitingLevelStart );
    }
    public void Match()
    {
        GoToState( m_csFSM_Match );
        // Set after the state change so a match keeps the screen awake.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    public void Pause()
    {
        // Ignored while the tutorial interface is up, while already paused, and during a
        // circle-rotation pause.
        if ( m_oInGameTutorial.IsTutorialInterfaceActive() )
            return;
        if ( !m_bPauseForCircleRotation && !m_bPause ) GoToState( m_csFSM_Pause );
        else
        {
            if ( m_bPause ) Debug.Log( "GameManager is already paused!" );
        }
    }
    public void ForceTacticalPause()
    {
        GoToState( m_csFSM_TacticalPause );
    }
    public void TacticalPause()
    {
        // Acts as a toggle. Leaving returns to Match and re-enters the rotation pause if a circle
        // is still turning; entering first takes the rotation pause down so only the tactical
        // pause is active.
        if ( m_bWasTacticalPause ) // Has tript tactial pause
        {
            m_bWasTacticalPause = false;
            Match();
            if ( Singleton<CirclesManager>.Instance.IsAnyCircleRotating() ) // If any circle is rotating go to that state 
                PauseForCircleRotation();
        }
        else // No tactial pause, tactial pause
        {
            m_bWasTacticalPause = true;
            if ( Singleton<CirclesManager>.Instance.IsAnyCircleRotating() ) // If a circle is rotating, stop it while tactical pause
                UnpauseAfterCirlceRotation( false );
            ForceTacticalPause();
        }
    }
    public void Zoom()
    {
        GoToState( m_csFSM_Zooming );
    }
    public void PauseForCircleRotation()
    {
        // Only the first concurrent rotation changes state, but the enemy manager is told for
        // every rotation.
        if ( m_iNumOfActiveCircles == 0 ) GoToState( m_csFSM_PauseForCircleRotation );
        Singleton<EnemyManager>.Instance.PauseForCircleRotation();
        ++m_iNumOfActiveCircles;
    }
    public void UnpauseAfterCirlceRotation( bool bStillTutorial )
    {
        --m_iNumOfActiveCircles;
        // The match resumes only when the last rotation ends; enemies stay paused while other
        // circles rotate or bStillTutorial is true.
        if ( m_iNumOfActiveCircles == 0 ) Match();
        Singleton<EnemyManager>.Instance.UnPauseAfterCircleRotation( m_iNumOfActiveCircles != 0 || bStillTutorial );
    }

    // internal logic
    private void InternalRestartMatch()
    {
        // Clears the end flag, silences the final-hit sound, then returns to waiting for start
        // before the level manager restarts the level.
        if ( OnRestartMatch != null ) OnRestartMatch();
        m_bLevelEnded = false;
        Singleton<SoundManager>.Instance.StopSound( m_oPlayerAudioSource );
        LevelSelected();
        Singleton<LevelsManager>.Instance.RestartLevel();
    }

    /// <summary>
    /// Reports the toggle flag kept by TacticalPause, not the machine's current state.
    /// </summary>
    public bool IsInTacticalPause() { return m_bWasTacticalPause; }
    public bool IsLevelEnded() { return m_bLevelEnded; }

    // see if the timer has ended
    public void RestartMatch()
    {
        // Calls made during the 0.66-second delay are ignored, so one restart is counted per
        // delay.
        if ( m_oTimer.IsRunning )
            return;
        Time.timeScale = 1.0f;
        ++m_iNumberOfLevelReplay;
        m_bWasTacticalPause = false;
        Singleton<TowerManager>.Instance.ResetTowers();
        m_oFinalMenu.ResetFinalMenuGUI();
        Singleton<LevelsManager>.Instance.ShowLoadingGUI( true );
        // After a win the restart waits for the unlock pop-ups, with CheckNewItems starting the
        // delayed restart; otherwise the delay starts at once.
        if ( IsInState( m_csFSM_LevelEnd ) && Singleton<PlayerBase>.Instance.CurrentPlayerLives > 0 )
        {
            m_bNeedToGoToRestart = true;
            CheckNewWorld();
        }
        else
        {
            m_bNeedToGoToRestart = false;
            m_oTimer.Start( 0.66f, InternalRestartMatch ); 
        }
    }

    public void GoToNextLevel()
    {
        // Clears any restart request so CheckNewItems moves to the next level after the pop-ups.
        m_bNeedToGoToNextLevel = true;
        m_bNeedToGoToRestart = false;
        CheckNewWorld();
    }

    public void CheckUnlockAndBackToMenu()
    {
        Time.timeScale = 1.0f;
        m_bNeedToGoToNextLevel = false;
        m_bNeedToGoToRestart = false;
        // With no lives left, this method does nothing beyond resetting the time scale and the two
        // request flags.
        if ( Singleton<PlayerBase>.Instance.CurrentPlayerLives > 0 )
            CheckNewWorld();
    }

    /// <summary>
    /// Values FIRST to FIFTH match the completions of levels 4, 8, 12, 16 and 20 in LevelEnd_Enter;
    /// NONE and COUNT are never saved.
    /// </summary>
    private enum World
    {
        NONE = 0,
        FIRST,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,
        COUNT
    }
}
