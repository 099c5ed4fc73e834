/*
 * Drives the menu GUI as a finite-state machine whose states are named by string constants. Start
 * creates three timers and then calls CreateFSM. CreateFSM registers each state's enter, update
 * and exit callbacks and the allowed transitions, then picks the entry state from the loaded scene
 * name. The public methods request state changes, either from the UI or from the game events
 * hooked in OnEnable, and the enter and exit callbacks show or hide the matching GUI. Outside the
 * game scene, an intro music source plays first and a loop source follows, and the intro's
 * position is kept when audio is switched off. The PauseWithoutGUIChange flag lets play and pause
 * changes skip their GUI updates.
 */
using UnityEngine;

///<summary>
///Class that controls the game menu GUI.
///</summary>
public class MenuManager : FSM
{
    
    #region FSM variables

    /// <summary>
    /// State names passed to AddState, AddTransition, GoToState and IsInState.
    /// </summary>
    private const string m_csMenuFSM_MainMenu = "MainMenu";
 
    private const string m_csMenuFSM_LogoVideo = "LogoVideo";
    private const string m_csMenuFSM_LevelMenu = "LevelMenu";
    private const string m_csMenuFSM_StartMenu = "StartMenu";
    private const string m_csMenuFSM_Loading = "Loading";
    private const string m_csMenuFSM_PlayGame = "PlayGame";
    private const string m_csMenuFSM_PauseMenu = "PauseMenu";
    private const string m_csMenuFSM_TacticalPauseMenu = "TacticalPauseMenu";
    private const string m_csMenuFSM_FinalMenu = "FinalMenu";
    private const string m_csMenuFSM_WikiMenu = "WikiMenu";
    private const string m_csMenuFSM_Zooming = "Zooming";
    private const string m_csMenuFSM_Credits = "Credits";

    #endregion

    #region Variables
    /// <summary>
    /// PlayerPrefs key that defaults to 1, so the first menu-scene launch plays the logo; CreateFSM
    /// sets it to 0 straight away.
    /// </summary>
    private const string m_ksFirstLoad = "FirstLoad"; 

    /// <summary>
    /// Scene names compared with Application.loadedLevelName to choose the event hookups and the
    /// entry state.
    /// </summary>
    private const string m_ksMenuLevel = "MenuLevel";
    private const string m_ksMenuLevelDF = "MenuLevel DF";
    private const string m_ksGameLevel = "GameLevel"; 
    
    /// <summary>
    /// When this key is 1, Start runs AchievementManager.Init on a one-second timer.
    /// </summary>
    private const string m_ksAchInit = "AchInit";

    private const float m_kfInOutAnimLength = 0.6f;

    private const string m_ksSocialSheet = "SOCIAL";


    /// <summary>
    /// Each event is checked for null before it is raised inside a state's enter callback or a
    /// confirm handler.
    /// </summary>
    public delegate void MenuEvent();

    public event MenuEvent OnWikiEnter;
    public event MenuEvent OnLevelMenuEnter;
    public event MenuEvent OnMainMenuEnter;
    public event MenuEvent OnCreditsEnter;
    public event MenuEvent OnPauseMenu;
    public event MenuEvent OnStartMenu;
    public event MenuEvent OnBackToLevelMenuFromPause;

    /// <summary>
    /// Cached by LookForData and reset to null in OnDisable and OnDestroy, so the next access
    /// searches the scene again.
    /// </summary>
    private static MenuManager m_scpInstance = null;
    private static GameObject m_oInstance = null;

    [SerializeField]
    private MainMenu m_oMainMenu = null;

    [SerializeField]
    private LevelsMenu m_oLevelMenu = null;

    [SerializeField]
    private StoreManager m_oStore = null;

    [SerializeField]
    private StartMenu m_oStartMenu = null;

    [SerializeField]
    private InGameGUI m_oInGameGUI = null;

    [SerializeField]
    private OptionGUI m_oOptionGUI = null;

    [SerializeField]
    private FinalMenu m_oFinalMenu = null;

    [SerializeField]
    private GameObject m_oLoadingGUI = null;

    [SerializeField]
    private LevelLoader m_oLevelLoader = null;

    [SerializeField]
    private Wiki m_oWikiMenu = null;

    [SerializeField]
    private Zoom m_oZoom = null;

    [SerializeField]
    private Credits m_oCredits = null;

    [SerializeField]
    private MonsterFace m_oMonsterFace = null;

    [SerializeField]
    private AdviceManager m_oAdviceManager = null;

    [SerializeField]
    private AudioSource m_oMusicAudioSource;

    [SerializeField]
    private AudioSource m_oMusicLoopAudioSource;

    [SerializeField]
    private MeshRenderer m_oIntroVideo;

    /// <summary>
    /// The intro clip captured in Start, which StartMusic puts back before playing.
    /// </summary>
    private AudioClip m_oMusicAudioSourceDefaultClip = null;
       
    /// <summary>
    /// These timers are added as components in Start and stay null until then.
    /// </summary>
    private TimerUtils m_oTimer = null;
    private TimerUtils m_oTimerLevelMenuStart = null;
    private TimerUtils m_oStartMusicTimer = null;

    /// <summary>
    /// While this is true, the play and pause callbacks skip InGameGUI changes. Example: set it
    /// while in PlayGame and go to PauseMenu; PlayGame_Exit skips Hide and PauseMenu_Enter skips
    /// ShowPause, and the flag stays true. On returning, PlayGame_Enter skips Show and clears the
    /// flag.
    /// </summary>
    private bool m_bPauseWithoutGUIChange = false;

    [SerializeField]
    private AudioClip m_oThemeClip;
    /// <summary>
    /// -1 means the intro was not playing when audio was turned off; otherwise it holds the intro's
    /// time in seconds at that moment.
    /// </summary>
    private float m_fIntroClipPosition = -1;

    public static GameObject ObjectInstance
    {
        get 
        {
            LookForData();
            return m_oInstance; 
        }
    }

    public static MenuManager Instance
    {
        get
        {
            LookForData();
            return m_scpInstance;
        }
    }

    /// <summary>
    /// Searches only while the cache is null. If no GameObject named MenuManager exists, both
    /// accessors return null and the next call searches again. If the object lacks the component,
    /// an error is logged and Instance returns null.
    /// </summary>
    private static void LookForData()
    {
        if ( m_oInstance == null )
        {
            m_oInstance = GameObject.Find( "MenuManager" );

            if ( m_oInstance != null )
            {
                m_scpInstance = m_oInstance.GetComponent<MenuManager>();

                if ( m_scpInstance == null )
                    Debug.LogError( "MenuManager - MenuManager has no script attached." );
            }
        }
    }
    #endregion

    #region Events
    private void OnEnable()
    {
        // In the game scene this hooks the zoom, level and match events that drive state changes;
        // in any other scene it hooks only the music toggles.
        if ( Application.loadedLevelName.Equals( m_ksGameLevel ) )
        {
            m_oZoom.OnZoomStarted += ZoomStarted;

            LevelsManager.Instance.OnLevelSelected += StartMenu;
            GameManager.Instance.OnMatchFinished += FinalMenu;
            GameManager.Instance.OnPause += PauseMenu;
            GameManager.Instance.OnTacticalPause += TacticalPauseMenu;
            GameManager.Instance.OnMatchEnter += PlayGame;
        }
        else
        {
            SoundManager.Instance.OnMusicEnabled += OnAudioOn;
            SoundManager.Instance.OnMusicDisabled += OnAudioOff;
        }
    }
    
    private void OnDestroy()
    {
        // Destroys the owning GameObject and clears the static cache so that later lookups search
        // again.
        Destroy(this.gameObject);

        m_oInstance = null;
        m_scpInstance = null;        
    }

    private void OnDisable()
    {
        if ( Application.loadedLevelName.Equals( m_ksGameLevel ) ) 
        {
            m_oZoom.OnZoomStarted -= ZoomStarted;

            // Each manager is unsubscribed only when its IsAvailable is true, which covers
            // teardown order during a scene change.
            if ( LevelsManager.IsAvailable )
                LevelsManager.Instance.OnLevelSelected -= StartMenu;
            
            if ( GameManager.IsAvailable )
            {
                GameManager.Instance.OnMatchFinished -= FinalMenu;
                GameManager.Instance.OnPause -= PauseMenu;
                GameManager.Instance.OnTacticalPause -= TacticalPauseMenu;
                GameManager.Instance.OnMatchEnter -= PlayGame;
            }
        }
        else if ( SoundManager.IsAvailable )
        {
            SoundManager.Instance.OnMusicEnabled -= OnAudioOn;
            SoundManager.Instance.OnMusicDisabled -= OnAudioOff;
        }

        m_oInstance = null;
        m_scpInstance = null;      
    }
    #endregion

    #region Unity methods
    /// <summary>
    /// The timers are created before CreateFSM because the entry-state logic can start
    /// m_oStartMusicTimer (through LogoAnimation) or m_oTimerLevelMenuStart.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        m_oMusicAudioSourceDefaultClip = m_oMusicAudioSource != null ? m_oMusicAudioSource.clip : null;
        m_oTimer = gameObject.AddComponent<TimerUtils>();
        m_oStartMusicTimer = gameObject.AddComponent<TimerUtils>();
        m_oTimerLevelMenuStart = gameObject.AddComponent<TimerUtils>();

        if ( PlayerPrefs.GetInt( m_ksAchInit, 0 ) == 1 )
        {
            m_oTimer.Start( 1.0f, AchievementManager.Init );
        }

        CreateFSM();

        CheckLocalNotification();
    }

    private void CheckLocalNotification()
    {
        
    }

    #endregion

    #region My methods
    private void LogoAnimation()
    {
        // Plays the 1920x1080 movie when high quality is on and the 1280x720 one otherwise, then
        // starts the music after 0.5 seconds.
        if ( Quality.UseHightQuality() )
            Handheld.PlayFullScreenMovie( "SA_LOGO_Animation_mp4_1920x1080_low.mp4" ,Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill );
        else
            Handheld.PlayFullScreenMovie( "SA_LOGO_Animation_mp4_1280x720_low.mp4" ,Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill );

        m_oStartMusicTimer.Start( 0.5f, StartMusic );
    }

    /// <summary>
    /// The loop source is delayed by the intro clip's length so that it begins as the intro ends;
    /// for example, an 8-second intro starts the loop 8 seconds later.
    /// </summary>
    void StartMusic()
    {
        if ( SoundManager.Instance.SoundActive
             && m_oMusicAudioSource != null )
        {
            m_oMusicAudioSource.clip = m_oMusicAudioSourceDefaultClip;
            m_oMusicLoopAudioSource.PlayDelayed( m_oMusicAudioSource.GetComponent<AudioSource>().clip.length );
            m_oMusicAudioSource.Play();
        }
    }

    private void RestoreTimeOut()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Pairs with OnAudioOff. If the intro was stopped at 3 seconds of an 8-second clip, the loop
    /// is delayed by 5 seconds; with no stored position, only the loop starts, at once.
    /// </summary>
    private void OnAudioOn()
    {
        if ( m_oMusicAudioSource != null )
        {
            if ( m_fIntroClipPosition != -1 )
            {
                m_oMusicAudioSource.Play();
                m_oMusicLoopAudioSource.PlayDelayed( m_oMusicAudioSource.GetComponent<AudioSource>().clip.length - m_fIntroClipPosition );
            }
            else
                m_oMusicLoopAudioSource.Play();
        }
    }

    /// <summary>
    /// Records where the intro stood, or -1 when it was not playing, before pausing it and stopping
    /// the loop.
    /// </summary>
    private void OnAudioOff()
    {
        if ( m_oMusicAudioSource != null )
        {
            if ( m_oMusicAudioSource.isPlaying )
            {
                m_fIntroClipPosition = m_oMusicAudioSource.time;
            }
            else
            {
                m_fIntroClipPosition = -1;
            }
            m_oMusicAudioSource.Pause();
        }

        m_oMusicLoopAudioSource.Stop();
    }

    #endregion

    #region FSM Logic
    /// <summary>
    /// Every state is registered before any transition that names it. The three wiki transitions
    /// each pass a different Wiki method as the third argument, one per origin state (LevelMenu,
    /// StartMenu or PauseMenu).
    /// </summary>
    private void CreateFSM()
    {
        // Nodes
        AddState( m_csMenuFSM_LogoVideo, LogoVideo_Enter, LogoVideo_Update, LogoVideo_Exit );
        AddState( m_csMenuFSM_MainMenu, MainMenu_Enter, null, MainMenu_Exit );
        AddState( m_csMenuFSM_LevelMenu, LevelMenu_Enter, null, null );
        AddState( m_csMenuFSM_StartMenu, StartMenu_Enter, null, StartMenu_Exit );
        AddState( m_csMenuFSM_Loading, null, null, null );
        AddState( m_csMenuFSM_PlayGame, PlayGame_Enter, null, PlayGame_Exit );
        AddState( m_csMenuFSM_PauseMenu, PauseMenu_Enter, null, null );
        AddState( m_csMenuFSM_TacticalPauseMenu, TacticalPauseMenu_Enter, null, TacticalPauseMenu_Exit );
        AddState( m_csMenuFSM_FinalMenu, FinalMenu_Enter, null, FinalMenu_Exit );
        AddState( m_csMenuFSM_WikiMenu, WikiMenu_Enter, null, null );
        AddState( m_csMenuFSM_Zooming, null, null, null );
        AddState( m_csMenuFSM_Credits, Credits_Enter, null, Credits_Exit );
        
        // Edges
        AddTransition( m_csMenuFSM_LogoVideo, m_csMenuFSM_MainMenu, null );
        AddTransition( m_csMenuFSM_MainMenu, m_csMenuFSM_LevelMenu );
        AddTransition( m_csMenuFSM_MainMenu, m_csMenuFSM_Credits );
        AddTransition( m_csMenuFSM_Loading, m_csMenuFSM_StartMenu );
        AddTransition( m_csMenuFSM_WikiMenu, m_csMenuFSM_LevelMenu );
        AddTransition( m_csMenuFSM_WikiMenu, m_csMenuFSM_PauseMenu );
        AddTransition(m_csMenuFSM_WikiMenu, m_csMenuFSM_StartMenu);

        AddTransition( m_csMenuFSM_LevelMenu, m_csMenuFSM_MainMenu );
        AddTransition( m_csMenuFSM_LevelMenu, m_csMenuFSM_WikiMenu, m_oWikiMenu.ChangeWikiOriginsFromLevelMenu );
        AddTransition( m_csMenuFSM_StartMenu, m_csMenuFSM_Zooming );
        AddTransition(m_csMenuFSM_StartMenu, m_csMenuFSM_WikiMenu, m_oWikiMenu.ChangeWikiOriginsFromStartMenu);
        AddTransition( m_csMenuFSM_PlayGame, m_csMenuFSM_StartMenu );
        AddTransition( m_csMenuFSM_PlayGame, m_csMenuFSM_PauseMenu );
        // A self-transition is registered, so PlayGame can be requested while already in PlayGame.
        AddTransition( m_csMenuFSM_PlayGame, m_csMenuFSM_PlayGame );
        AddTransition( m_csMenuFSM_PlayGame, m_csMenuFSM_TacticalPauseMenu );
        AddTransition( m_csMenuFSM_PlayGame, m_csMenuFSM_FinalMenu );
        AddTransition( m_csMenuFSM_PauseMenu, m_csMenuFSM_PlayGame );
        AddTransition( m_csMenuFSM_PauseMenu, m_csMenuFSM_TacticalPauseMenu );
        AddTransition( m_csMenuFSM_PauseMenu, m_csMenuFSM_StartMenu );
        AddTransition( m_csMenuFSM_PauseMenu, m_csMenuFSM_WikiMenu, m_oWikiMenu.ChangeWikiOriginsFromPause );
        AddTransition( m_csMenuFSM_TacticalPauseMenu, m_csMenuFSM_PlayGame );
        AddTransition( m_csMenuFSM_TacticalPauseMenu, m_csMenuFSM_PauseMenu );
        AddTransition( m_csMenuFSM_FinalMenu, m_csMenuFSM_StartMenu );
        AddTransition( m_csMenuFSM_Zooming, m_csMenuFSM_PlayGame) ;
        AddTransition( m_csMenuFSM_Zooming, m_csMenuFSM_StartMenu );
        AddTransition( m_csMenuFSM_Credits, m_csMenuFSM_MainMenu );
        
        // Init State
        if(Application.loadedLevelName.Equals(m_ksMenuLevel))
        {
            if ( PlayerPrefs.GetInt(m_ksFirstLoad, 1) == 1 )
            {
                PlayerPrefs.SetInt(m_ksFirstLoad, 0);
                SetEntryState(m_csMenuFSM_MainMenu);
                LogoAnimation();
                m_oLoadingGUI.SetActive(false);
            }
            else
            {
                m_oTimerLevelMenuStart.Start(2, StartLevelMenu);
            }
        }
        else if ( Application.loadedLevelName.Equals( m_ksGameLevel ) ) 
        {
            SetEntryState( m_csMenuFSM_Loading );
        }
    }

    /// <summary>
    /// Runs from m_oTimerLevelMenuStart; it sets LevelMenu as the entry state, starts the music and
    /// hides the loading GUI and the intro video.
    /// </summary>
    private void StartLevelMenu()
    {
        SetEntryState(m_csMenuFSM_LevelMenu);
        StartMusic();
        m_oLoadingGUI.SetActive(false);
        m_oIntroVideo.gameObject.SetActive(false);
    }

    #region FSM States
    
    private void LogoVideo_Enter()
    {
        LogoAnimation();
    }

    private void LogoVideo_Update()
    {
    }

    private void LogoVideo_Exit()
    {
    }

    private void MainMenu_Enter()
    {
        if ( OnMainMenuEnter != null )
            OnMainMenuEnter();

        m_oMainMenu.Show();
        m_oMonsterFace.Show();
    }

    private void MainMenu_Exit()
    {
        m_oMainMenu.Hide();
        m_oMonsterFace.Hide();      
    }

    /// <summary>
    /// Raises OnLevelMenuEnter, then shows the level menu together with the main store.
    /// </summary>
    private void LevelMenu_Enter()
    {
        if ( OnLevelMenuEnter != null )
            OnLevelMenuEnter();

        m_oLevelMenu.Show();
        
        m_oStore.m_oMainStore.Show();
    }

    private void WikiMenu_Enter()
    {
        if ( OnWikiEnter != null )
            OnWikiEnter();

        m_oWikiMenu.ShowWiki();
    }

    private void StartMenu_Enter()
    {
        // Current levels 0 and 1 show the start menu through Show(true); every other level uses
        // Show().
        if ( LevelsManager.Instance.GetCurrentLevel() == 0 || LevelsManager.Instance.GetCurrentLevel() == 1 )
        {
            m_oStartMenu.Show( true );
        }
        else
        {
            m_oStartMenu.Show();
        }

        m_oStore.m_oMainStore.Show();
        
        if ( OnStartMenu != null )
            OnStartMenu();
           
    }

    private void StartMenu_Exit()
    {
        // IgnoreHide skips the hide only once, because the else branch resets it.
        if ( !m_oStartMenu.IgnoreHide )
        {
            m_oStartMenu.Hide();
            m_oStore.m_oMainStore.Hide();
        }
        else
        {
            m_oStartMenu.IgnoreHide = false;
        }
        // The wave label is reset to 0 on every exit from StartMenu.
        m_oInGameGUI.UpdateWaveLabel( 0 );
    }

    private void PlayGame_Enter()
    {
        if ( !m_bPauseWithoutGUIChange )
            m_oInGameGUI.Show();
        else
            m_bPauseWithoutGUIChange = false;

    }

    private void PlayGame_Exit()
    {
        if ( !m_bPauseWithoutGUIChange )
            m_oInGameGUI.Hide();

    }

    private void PauseMenu_Enter()
    {
        if ( !m_bPauseWithoutGUIChange )
            m_oInGameGUI.ShowPause();

        if ( OnPauseMenu != null )
            OnPauseMenu();
    }

    /// <summary>
    /// Clears the flag after skipping, the same way PlayGame_Enter does.
    /// </summary>
    private void TacticalPauseMenu_Enter()
    {
        if ( !m_bPauseWithoutGUIChange )
            m_oInGameGUI.ShowTacticalPause();
        else
            m_bPauseWithoutGUIChange = false;
    }

    private void TacticalPauseMenu_Exit()
    {
        if ( !m_bPauseWithoutGUIChange )
            m_oInGameGUI.HideTacticalPause();
    }

    private void FinalMenu_Enter()
    {
        m_oFinalMenu.Show();
    }

    private void FinalMenu_Exit()
    {
        m_oFinalMenu.Hide();
    }

    private void Credits_Enter()
    {
        if ( OnCreditsEnter != null )
            OnCreditsEnter();

        m_oCredits.Show();
    }

    private void Credits_Exit()
    {
        m_oCredits.Hide();
    }

   
    #endregion

    #region FSM CallBacks
    /// <summary>
    /// Shows a yes/no advice box built from text in the tutorial-advice language sheet; yes runs
    /// ConfirmBackToLevelMenuFromGameLevel and no does nothing.
    /// </summary>
    public void BackToLevelMenuFromGameLevel()
    {
        m_oAdviceManager.ShowAdviceYN( Language.Get( "ADV_OPS", GameManager.sk_sTUTADV_SHEET ),
                                       Language.Get( "ADV_BACK_TO_MAINMENU", GameManager.sk_sTUTADV_SHEET ), ConfirmBackToLevelMenuFromGameLevel, DenyBackToLevelMenuFromGameLevel );
    }

    private void ConfirmBackToLevelMenuFromGameLevel()
    {                           
        // From FinalMenu with lives left, it goes through GameManager.CheckUnlockAndBackToMenu.
        // Otherwise it raises OnBackToLevelMenuFromPause, calls GameManager.NormalForward and then
        // LevelsManager.BackToMenu.
        if ( IsInState( m_csMenuFSM_FinalMenu ) && PlayerBase.Instance.CurrentPlayerLives > 0 )
        {
            GameManager.Instance.CheckUnlockAndBackToMenu();
        }
        else
        {
            if ( OnBackToLevelMenuFromPause != null )
                OnBackToLevelMenuFromPause();

            GameManager.Instance.NormalForward();
            
            LevelsManager.Instance.BackToMenu();
        }
    }

    private void DenyBackToLevelMenuFromGameLevel()
    {
        // Do nothing
    }

    /// <summary>
    /// Ignored while level-menu or wiki slices are moving. From LevelMenu it goes to MainMenu, and
    /// from any other state it requests LevelMenu.
    /// </summary>
    public void MenuBackPressed()
    {
        if ( m_oLevelMenu.IsMovingSlices() || m_oWikiMenu.IsMovingSlice )
            return ;

        if ( IsInState(m_csMenuFSM_LevelMenu) )
        {
            MainMenu();
        }
        else
        {
            LevelMenu();
        }
    }
    #endregion
    
    #region FSM Methods    
    public void MainMenu()
    {
        GoToState( m_csMenuFSM_MainMenu );
    }
    
    public void LevelMenu()
    {
        GoToState( m_csMenuFSM_LevelMenu );
    }
    
    public void StartMenu()
    {
        GoToState( m_csMenuFSM_StartMenu );
    }
    
    public void PlayGame()
    {
        GoToState( m_csMenuFSM_PlayGame );
    }

    public void PauseMenu()
    {
        GoToState( m_csMenuFSM_PauseMenu );
    }

    public void TacticalPauseMenu()
    {
        GoToState( m_csMenuFSM_TacticalPauseMenu );
    }
    public void FinalMenu()
    {
        GoToState( m_csMenuFSM_FinalMenu );
    }
    
    /// <summary>
    /// Ignored while the wiki slice is moving, as in MenuBackPressed.
    /// </summary>
    public void WikiButtonPressed()
    {
        if ( m_oWikiMenu.IsMovingSlice )
            return ;

        GoToState( m_csMenuFSM_WikiMenu );
    }
		
	public void ZoomStarted()
	{
		GoToState( m_csMenuFSM_Zooming );	
	}
    
    public void Credits()
    {
        GoToState( m_csMenuFSM_Credits );
    }

    /// <summary>
    /// Coroutine that waits fTime seconds of WaitForSeconds time and then invokes the callback.
    /// </summary>
    System.Collections.IEnumerator Wait( float fTime, System.Action OnAfterWait )
    {
        yield return new WaitForSeconds( fTime );
        OnAfterWait();
    }

    #endregion
    #endregion

    /// <summary>
    /// Set this before a play or pause state change so that the next callbacks leave InGameGUI
    /// untouched; see the trace on m_bPauseWithoutGUIChange.
    /// </summary>
    public bool PauseWithoutGUIChange
    {
        get
        {
            return m_bPauseWithoutGUIChange;
        }
        set
        {
            if ( value != m_bPauseWithoutGUIChange )
                m_bPauseWithoutGUIChange = value;
        }
    }

}
