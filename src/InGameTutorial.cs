/*
 * Runs the in-game tutorial as a sequence of steps tracked in m_eTutorialState: building towers,
 * upgrading, rotating the circle, special elements, removing a tower, skipping a wave and
 * launching a power-up. Each Start* method sets the step's state and shows the tutorial interface,
 * a hand or arrow pointer and a localized label. Most of them also call PauseForTutorial on the
 * spawn, enemy, tower, circle, special-element and power-up GUI systems. TutorialFinished reverses
 * this and sets the state back to NONE. The next step is triggered by slot-manager tower events,
 * enemy deaths, wave starts and TimerUtils callbacks, and boolean flags record which of these
 * events are subscribed so later code can unsubscribe. Update delays the panel's in-animation by a
 * few frames after each Start* call.
 */
using UnityEngine;

public class InGameTutorial : Singleton<InGameTutorial>
{
	/// <summary>
	/// NONE means no step is shown. TRANSITION is set right after TutorialFinished when a follow-up
	/// step is pending. Because it differs from NONE, it blocks CheckPowerUpTutorial, but it still
	/// lets StopTutorial call TutorialFinished.
	/// </summary>
	public enum eTutorialState
	{
		NONE,
		TRANSITION,
		TOWER_CREATION,
		TOWER_UPGRADE,
		CIRCLE_ROTATE,
		SPECIAL_ELEMENT,
		TOWER_REMOVE,
		SKIP_WAVE,
		TOWER_SECOND_CREATION,
		POWERUP,
		COUNT
	}

	protected static string m_sName = "InGameTutorial";

    /// <summary>
    /// Update frames to wait before the in-animation plays. With 2, the counter goes 0→1→2 on the
    /// first two Updates, and the third Update finds it no longer below 2 and starts the animation.
    /// </summary>
    private const uint m_kiFrameNum = 2;

    /// <summary>
    /// Animation clip names and localization keys. The keys are resolved by
    /// sGUILabel.UpdateLocalizedText against GameManager.sk_sTUTADV_SHEET.
    /// </summary>
    private const string m_ksInAnim = "GUI_TU_PopUp_In";
    private const string m_ksOutAnim = "GUI_TU_PopUp_Out";
    private const string m_ksArrowAnim = "ArrowCircle";
    private const string m_ksBuildTower = "TUT_BUILD_TOW";
    private const string m_ksUpgradeTower = "TUT_UPGRADE_TOW";
    private const string m_ksRotateCircle = "TUT_ROTATE";
    private const string m_ksBuildSecondTower = "TUT_BUILD_SECOND_TOW";
    private const string m_ksRemoveTower = "TUT_REMOVE_TOW";
    private const string m_ksSkip = "TUT_SKIP_WAVE";
    private const string m_ksSpecialElement = "TUT_SPECIAL_ELEMENT";
    private const string m_ksPowerUp = "TUT_POWER_UP";

    [SerializeField]
    private GameObject m_oTutorialInterface = null;

    [SerializeField]
    private GameObject m_oTutorialPanelInfo = null;

    [SerializeField]
    private sGUILabel m_oTutorialLabel = null;

    [SerializeField]
    private GameObject m_oGUICamera = null;

    [SerializeField]
    private GameObject m_oSlotHighLight = null;

    [SerializeField]
    private GameObject m_oSlotHand = null;

    [SerializeField]
    private GameObject m_oSpecialElementHand = null;

    [SerializeField]
    private GameObject m_oSkipWaveButton = null;

    [SerializeField]
    private InGameGUI m_oInGameGUI = null;

    /// <summary>
    /// Deaths counted by EnemyDead after the first tower is built; with 2, the second death starts
    /// the upgrade step.
    /// </summary>
    [SerializeField]
    private int m_iNumOfEnemyDiedBeforeUpgradeT = 2;

    /// <summary>
    /// Delay before the skip-wave step; the timer is started in StartMatch on level 1 only.
    /// </summary>
    [SerializeField]
    private float m_fTimeForSkiptTutorial;

    /// <summary>
    /// Delay between a matching wave start and StartPowerUpTutorial, armed by CheckPowerUpTutorial.
    /// </summary>
    [SerializeField]
    private float m_fTimeBeforePowerUpTutorial = 3.0f;
    
    /// <summary>
    /// Delay between finishing the upgrade step and StartCircleTutorial.
    /// </summary>
    [SerializeField]
    private float m_fTimeBeforeCircleTutorial = 10.0f;
    
    /// <summary>
    /// Wave number that CheckPowerUpTutorial compares against the started wave.
    /// </summary>
    [SerializeField]
    private int m_iWaveWhereStartTutorial;

    [SerializeField]
    private GameObject m_oPowerUpButton = null;
    [SerializeField]
    private GameObject m_oPowerUpHand = null;

    [SerializeField]
    private GameObject m_oArrow = null;

    /// <summary>
    /// Wave number that CheckWaveToTrigRemoveTutorial waits for after the second-tower step.
    /// </summary>
    [SerializeField]
    private int m_iRemovalTutStartWave;
    
    /// <summary>
    /// The counter and flag are reset by every Start* method and consumed by Update.
    /// </summary>
    private uint m_iFrameCounter = 0; 
    private bool m_bAnimInStarted = false;

    private Animation m_oInfoPanelAnim;

    /// <summary>
    /// Local position given to the slot hand by MoveSlotHand when the tutorial slot is touched
    /// during the first step.
    /// </summary>
    private Vector3 m_vHandOverButtonPosition;
    
    private eTutorialState m_eTutorialState = eTutorialState.NONE;
    /// <summary>
    /// Assigned by SetTutorialSlot. It must be set before StartTutorial, StartSecondTowerTutorial,
    /// StartUpgradeTutorial, StartRemoveTutorial or UnPause in TOWER_CREATION, since they all read
    /// its transform.
    /// </summary>
    private Slot m_oTutorialSlot;
    /// <summary>
    /// Reset only in StartTutorial, so the death count starts from the first tower step.
    /// </summary>
    private int m_iNumOfEnemyDied = 0;
    /// <summary>
    /// Plane facing the GUI camera through the slot hand's starting position; SetupTutorialHand
    /// projects world points onto it.
    /// </summary>
    private Plane m_oGUIPlane;
    TowerNewSelectionGUI m_oTowerSelection;
    PowerUpLaunchGUI m_oPULaunchGUI;
    /// <summary>
    /// Reassigned by many methods. After TutorialFinished it refers to circle 1's manager when
    /// circle 1 exists, and StartCircleTutorial pauses whichever manager it holds.
    /// </summary>
    SlotsManager m_oSlotManager;
    /// <summary>
    /// m_oTimer chains delayed steps such as the power-up and circle steps. m_oSkipTimer only
    /// counts down to the level-1 skip step, so it can be held paused on its own.
    /// </summary>
    TimerUtils m_oTimer;
    TimerUtils m_oSkipTimer;
    /// <summary>
    /// True while the special-element step runs. During that time the skip timer stays paused,
    /// because PauseTutorial and UnPauseTutorial leave it alone until TutorialFinished resumes it.
    /// </summary>
    bool m_bSETut = false;
    /// <summary>
    /// Subscription flags. Cleanup code checks them before removing handlers.
    /// </summary>
    bool m_bRegisteredToWave;
    bool m_bSlotRegistered;
    bool m_bEnemyDeadRegistered;
    /// <summary>
    /// Set to false when the upgrade step starts; only RestartInGameTutorial sets it back to true.
    /// </summary>
    bool m_bUpgradeTutorialFinished = true;


    // for correct orientation of the skip wave tutorial hand model
    private readonly Vector2[] m_kav2UVFlipSlotHand = new Vector2[]
	{
		new Vector2( 1, 0),
		new Vector2( 0, 0),
		new Vector2( 1, 1),
		new Vector2( 0, 1)
	};

    /// <summary>
    /// Becomes true when the upgrade step starts and false again on restart.
    /// </summary>
    bool m_bCanUpgrade = false;
    public eTutorialState State { get { return m_eTutorialState; } }
    public bool bUpgradeTutorialFinished { get { return m_bUpgradeTutorialFinished; } }
    public bool CanUpgrade { get { return m_bCanUpgrade; } }

    /// <summary>
    /// Hides all pointers and the interface, creates the two timers and finds the GUI components on
    /// SGUI_Game. The GUI plane is built here from the slot hand's position before any step moves
    /// the hand.
    /// </summary>
    void Start()
    {
        m_oSlotHand.SetActive(false);
        m_oPowerUpHand.SetActive(false);
        m_oSpecialElementHand.SetActive(false);
        m_oArrow.SetActive(false);
        m_oTutorialInterface.SetActive(false);
      
        m_oInfoPanelAnim = m_oTutorialPanelInfo.GetComponent<Animation>();

        m_oTimer = gameObject.AddComponent<TimerUtils>();
        m_oSkipTimer = gameObject.AddComponent<TimerUtils>();
        // Hand position over the tower button, in the slot hand's local space.
        m_vHandOverButtonPosition = new Vector3(0.4193102f, 0.0177188f, -0.03f);

        m_oTowerSelection = GameObject.Find("SGUI_Game").GetComponent<TowerNewSelectionGUI>();
        m_oPULaunchGUI = GameObject.Find("SGUI_Game").GetComponent<PowerUpLaunchGUI>();

        // The plane's point is the hand's starting position, so later projections land at that
        // depth in front of the GUI camera.
        m_oGUIPlane = new Plane(m_oGUICamera.transform.forward, m_oSlotHand.transform.position);
    }

    void Update()
    {
        if (m_bAnimInStarted)
        {
            // There is a frame with white screen when loading a scene and instantiate a tutorial on it
            // and the animation that triggers after a frame has elapsed
            if (m_iFrameCounter < m_kiFrameNum)
                m_iFrameCounter++;
            else
            {
                // Cleared before the coroutine starts so the in-animation plays once per Start*
                // call.
                m_bAnimInStarted = false;
                // because the game's time scale is at zero when the tutorial starts
                // I create a coroutine (located inside of the AnimationPlayIgnoreTimeScale class)
                // that plays the animation ignoring the time scale
                // kind of a custom WaitForSeconds
                if (m_oInfoPanelAnim != null)
                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oInfoPanelAnim, m_ksInAnim, true));
            }
        }
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Only the cached slot manager is dropped; handlers registered on it are removed in
		// OnDisable.
		m_oSlotManager = null;
	}

    /// <summary>
    /// Game pause, circle-rotation pause and tactical pause all route to the same pause and unpause
    /// handlers.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.OnRestartMatch += RestartInGameTutorial;
        GameManager.Instance.OnMatchStarted += StartMatch;
        GameManager.Instance.OnPause += PauseTutorial;
        GameManager.Instance.OnPauseForCircleRotation += PauseTutorial;

        GameManager.Instance.OnUnpause += UnPauseTutorial;
        GameManager.Instance.OnUnpauseForCircleRotation += UnPauseTutorial;

        GameManager.Instance.OnTacticalPause += PauseTutorial;
        GameManager.Instance.OnTacticalUnpause += UnPauseTutorial;

        GameManager.Instance.OnMatchFinished += StopTimers;
    }

    protected override void OnDisable()
    {
        // Guarded by IsAvailable so no unsubscription is attempted when the GameManager instance
        // is not available.
        if ( GameManager.IsAvailable )
        {
            GameManager.Instance.OnRestartMatch -= RestartInGameTutorial;            
            GameManager.Instance.OnMatchStarted -= StartMatch;
            GameManager.Instance.OnPause -= PauseTutorial;
            GameManager.Instance.OnPauseForCircleRotation -= PauseTutorial;
            GameManager.Instance.OnUnpause -= UnPauseTutorial;
            GameManager.Instance.OnUnpauseForCircleRotation -= UnPauseTutorial;
            GameManager.Instance.OnTacticalPause -= PauseTutorial;
            GameManager.Instance.OnTacticalUnpause -= UnPauseTutorial;
            GameManager.Instance.OnMatchFinished -= StopTimers;
        }

        if ( m_bRegisteredToWave && SpawnManager.IsAvailable )
        {
            SpawnManager.Instance.OnWaveStarted -= CheckWaveToTrigRemoveTutorial;
        }

        // Mirrors StartMatch, which subscribes CheckPowerUpTutorial only on level 2.
        if ( LevelsManager.IsAvailable && SpawnManager.IsAvailable
            && LevelsManager.Instance.GetCurrentLevel() == 2 )
            SpawnManager.Instance.OnWaveStarted -= CheckPowerUpTutorial;

        // The flag does not record whether SlotCreationTouched or MoveSlotHand was added, so both
        // are removed. Removing a delegate that was never added does nothing in C#.
        if ( m_bSlotRegistered )
        {
            m_oSlotManager.OnTutorialSlotTouched -= SlotCreationTouched;
            m_oSlotManager.OnTutorialSlotTouched -= MoveSlotHand;
            m_oSlotManager.OnTutorialTower -= TowerTutorialCreated;
            m_bSlotRegistered = false;
        }
    }

    /// <summary>
    /// Reacts to game pause events. It pauses m_oTimer only while it runs, and it skips the skip
    /// timer during the special-element step, where that timer is already held paused.
    /// </summary>
    void PauseTutorial()
    {
        if ( m_oTimer.IsRunning )
            m_oTimer.Pause();

        if ( !m_bSETut )
            m_oSkipTimer.Pause();
    }

    /// <summary>
    /// The skip timer is left paused during the special-element step, so the countdown resumes only
    /// when TutorialFinished clears m_bSETut.
    /// </summary>
    void UnPauseTutorial()
    {
        if ( m_oTimer.IsPaused )
            m_oTimer.UnPause();

        if ( !m_bSETut )
            m_oSkipTimer.UnPause();
    }

    /// <summary>
    /// Runs when the match finishes and discards both pending countdowns.
    /// </summary>
    void StopTimers()
    {
        m_oTimer.Discard();
        m_oSkipTimer.Discard();
    }

    /// <summary>
    /// Level 1 arms the skip-wave countdown. Level 2 instead waits for wave starts to offer the
    /// power-up step.
    /// </summary>
    void StartMatch()
    {
        if ( LevelsManager.Instance.GetCurrentLevel() == 1 )
            m_oSkipTimer.Start( m_fTimeForSkiptTutorial, StartSkipTutorial, true, false );
        else if ( LevelsManager.Instance.GetCurrentLevel() == 2 )
            SpawnManager.Instance.OnWaveStarted += CheckPowerUpTutorial;
    }

    /// <summary>
    /// Hides every pointer and the interface while a step is shown, then pauses m_oTimer whatever
    /// the state.
    /// </summary>
    public void Pause()
    {
        if ( m_eTutorialState != eTutorialState.NONE )
        {
            m_oTutorialInterface.SetActive( false );
            m_oSlotHand.SetActive( false );
            m_oArrow.SetActive( false );
            m_oSpecialElementHand.SetActive( false );
            m_oPowerUpHand.SetActive( false );
        }

        m_oTimer.Pause();
    }

    /// <summary>
    /// Restores the visuals for the current state. NONE and TRANSITION restore nothing, and POWERUP
    /// re-shows only its hand without the interface.
    /// </summary>
    public void UnPause()
    {
        if (m_eTutorialState == eTutorialState.CIRCLE_ROTATE)
        {
            m_oTutorialInterface.SetActive(true);
            m_oArrow.SetActive(true);
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oArrow.GetComponent<Animation>(), m_ksArrowAnim, true));
        }
        else if (m_eTutorialState == eTutorialState.TOWER_UPGRADE ||
            m_eTutorialState == eTutorialState.TOWER_REMOVE ||
            m_eTutorialState == eTutorialState.SKIP_WAVE ||
            m_eTutorialState == eTutorialState.TOWER_SECOND_CREATION)
        {
            m_oTutorialInterface.SetActive(true);
            m_oSlotHand.SetActive(true);
        }
        else if (m_eTutorialState == eTutorialState.TOWER_CREATION)
        {
            m_oTutorialInterface.SetActive(true);
            m_oSlotHand.SetActive(true);
            // The hand's position is recomputed from the tutorial slot through SetupTutorialHand.
            // The hand is activated first so its collider bounds are valid.
            SetupTutorialHand( m_oTutorialSlot.transform.position, m_oSlotHand );
        }
        else if (m_eTutorialState == eTutorialState.SPECIAL_ELEMENT)
        {
            m_oTutorialInterface.SetActive(true);
            m_oSpecialElementHand.SetActive(true);
        }
        else if (m_eTutorialState == eTutorialState.POWERUP)
        {
            m_oPowerUpHand.SetActive(true);
        }

        m_oTimer.UnPause();
    }

    /// <summary>
    /// Ends the step like StopTutorial, after first telling CirclesManager that the tutorial pause
    /// is over.
    /// </summary>
    public void StopSkipTutorial()
    {
        CirclesManager.Instance.TutorialPauseFinished();
        StopTutorial();
    }

    /// <summary>
    /// Drops the enemy-death listener and any pending timer step. It finishes the tutorial in any
    /// state other than NONE, including TRANSITION.
    /// </summary>
    public void StopTutorial()
    {
        if (m_bEnemyDeadRegistered)
        {
            EnemyManager.Instance.OnEnemyDead -= EnemyDead;
            m_bEnemyDeadRegistered = false;
        }

        if (m_oTimer.IsRunning)
            m_oTimer.Discard();

        if (m_eTutorialState != eTutorialState.NONE)
            TutorialFinished();
    }

    /// <summary>
    /// First step: build a tower on the tutorial slot. Touching the slot moves the hand onto the
    /// build button through MoveSlotHand, and TowerTutorialCreated advances the tutorial once the
    /// tower exists.
    /// </summary>
    public void StartTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;
        m_eTutorialState = eTutorialState.TOWER_CREATION;
        m_oTutorialInterface.SetActive(true);

        m_oSlotHand.SetActive(true);
        SetupTutorialHand(m_oTutorialSlot.transform.position, m_oSlotHand);
        
        // The slot manager of circle 0 runs the slot-side tutorial and raises the touch and tower
        // events.
        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.StartTutorial(m_oTutorialSlot);
        m_oSlotManager.OnTutorialSlotTouched += MoveSlotHand;
        m_oSlotManager.OnTutorialTower += TowerTutorialCreated;
        m_bSlotRegistered = true;

        m_oPULaunchGUI.PauseForTutorial();
        CirclesManager.Instance.PauseForTutorial();
        SpawnManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();
        m_iNumOfEnemyDied = 0;

        m_oTutorialLabel.UpdateLocalizedText( m_ksBuildTower, GameManager.sk_sTUTADV_SHEET );
    }

    /// <summary>
    /// Same flow as StartTutorial, but touching the slot hides the hand, and enemies and towers are
    /// paused as well. Circle touch input is discarded before the circles pause.
    /// </summary>
    public void StartSecondTowerTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;        
        m_eTutorialState = eTutorialState.TOWER_SECOND_CREATION;

        m_oTutorialInterface.SetActive( true );
        m_oSlotHand.SetActive( true );
        SetupTutorialHand( m_oTutorialSlot.transform.position, m_oSlotHand );
        
        m_oSlotManager = CirclesManager.Instance.GetCircle( 0 ).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.StartTutorial( m_oTutorialSlot );
        m_oSlotManager.OnTutorialSlotTouched += SlotCreationTouched;
        m_oSlotManager.OnTutorialTower += TowerTutorialCreated;
        m_bSlotRegistered = true;

        m_oPULaunchGUI.PauseForTutorial();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
        CirclesManager.Instance.DiscardTouch();
        CirclesManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();
        m_oTutorialLabel.UpdateLocalizedText( m_ksBuildSecondTower, GameManager.sk_sTUTADV_SHEET );
    }

    /// <summary>
    /// True only for the first build step and the upgrade step.
    /// </summary>
    public bool IsTutorialOnTowers()
    {
        return m_eTutorialState == eTutorialState.TOWER_CREATION
            || m_eTutorialState == eTutorialState.TOWER_UPGRADE;
    }
    public bool IsTutorialAcive()
    {
        return m_eTutorialState != eTutorialState.NONE;
    }

    public bool IsTutorialInterfaceActive() 
    {
        // Uses activeInHierarchy, so this also returns false when a parent object is inactive.
        return m_oTutorialInterface.activeInHierarchy;
    }

    public void ActivateHand()
    {
        m_oSlotHand.SetActive(true);
    }

    /// <summary>
    /// Sets the state to NONE, hides every pointer and stops the slot tutorial on circle 0. It then
    /// removes the slot handlers, resumes the skip timer if the special-element step was running,
    /// and unpauses the slot managers on circles 0 and 1 and every paused system. Callers that set
    /// TRANSITION do so after this call, because this method sets the state to NONE.
    /// </summary>
    public void TutorialFinished()
    {
        m_eTutorialState = eTutorialState.NONE;
        m_oSlotHand.SetActive(false);
        m_oArrow.SetActive(false);
        m_oSpecialElementHand.SetActive(false);
        m_oPowerUpHand.SetActive(false);

        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.StopTutorial();

        if (m_bSlotRegistered)
        {
            m_oSlotManager.OnTutorialSlotTouched -= SlotCreationTouched;
            m_oSlotManager.OnTutorialSlotTouched -= MoveSlotHand;
            m_oSlotManager.OnTutorialTower -= TowerTutorialCreated;
            m_bSlotRegistered = false;
        }

        if (m_bSETut)
        {
            m_bSETut = false;
            m_oSkipTimer.UnPause();
        }

        m_oSlotManager.UnpauseAfterTutorial();
        if (CirclesManager.Instance.GetCircle(1) != null)
        {
            m_oSlotManager = CirclesManager.Instance.GetCircle(1).gameObject.GetComponent<SlotsManager>();
            m_oSlotManager.UnpauseAfterTutorial();
        }

        m_oPULaunchGUI.UnpauseForTutorial();
        SpawnManager.Instance.UnPauseForTutorial();
        CirclesManager.Instance.RestoreTouch();
        CirclesManager.Instance.StopTutorial();
        EnemyManager.Instance.UnPauseForTutorial();
        TowerManager.Instance.UnPauseForTutorial();
        SEManager.Instance.UnPauseForTutorial();
        // The interface is deactivated when the out-animation ends, or straight away when there is
        // no panel animation.
        if (m_oInfoPanelAnim != null)
            StartCoroutine( AnimationPlayIgnoreTimeScale.Play( m_oInfoPanelAnim, m_ksOutAnim, true, DeactivateTutorialInterface ) );
        else
            DeactivateTutorialInterface();
    }

    void DeactivateTutorialInterface()
    {
        m_oTutorialInterface.SetActive( false );
    }

    /// <summary>
    /// Finishes the step and removes the enemy-death listener without checking the flag; removing
    /// an absent handler is harmless.
    /// </summary>
    public void SkipTutorial()
    {
        TutorialFinished();
        EnemyManager.Instance.OnEnemyDead -= EnemyDead;
        m_bEnemyDeadRegistered = false;
    }

    /// <summary>
    /// Points the hand at a special element's world position and holds the skip timer paused until
    /// TutorialFinished. Only circle 0's slot manager is paused.
    /// </summary>
    public void StartSpecialElementsTutorial(Vector3 vElementPosition)
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;
        m_eTutorialState = eTutorialState.SPECIAL_ELEMENT;
        m_oTutorialInterface.SetActive(true);
      
        m_oArrow.SetActive(false);
        m_oSpecialElementHand.SetActive(true);

        SetupTutorialHand(vElementPosition, m_oSpecialElementHand);
        m_bSETut = true;
        m_oSkipTimer.Pause();

        m_oTutorialLabel.UpdateLocalizedText(m_ksSpecialElement, GameManager.sk_sTUTADV_SHEET);
        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.PauseForTutorial();

        SEManager.Instance.PauseForTutorial();
        m_oPULaunchGUI.PauseForTutorial();
        CirclesManager.Instance.DiscardTouch();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
    }

    /// <summary>
    /// Projects a world point from the main camera onto the GUI plane. The hand is then offset by
    /// its collider extents (half sizes), so with extents (0.1, 0.2) it moves 0.1 right and 0.1
    /// down.
    /// </summary>
    void SetupTutorialHand( Vector3 vElementPosition, GameObject oHand )
    {
        //Transform(3D) to GUI position(3D)
        Vector3 vElementPositionInGUI = MathUtils.TrasformPointFromCameraToCamera( Camera.main, m_oGUICamera.GetComponent<Camera>(), m_oGUIPlane, vElementPosition );
        // The collider is enabled before its bounds are read, because Unity reports empty bounds
        // for a disabled collider. The hand must also be active for the same reason.
        oHand.GetComponent<Collider>().enabled = true;
        vElementPositionInGUI.y -= oHand.GetComponent<Collider>().bounds.extents.y / 2.0f; //element in the inferior part
        vElementPositionInGUI.x += oHand.GetComponent<Collider>().bounds.extents.x; //element on the leftest part
        oHand.transform.position = vElementPositionInGUI;
    }

    /// <summary>
    /// Handler for slot touches in the later steps; it just hides the hand.
    /// </summary>
    public void SlotCreationTouched()
    {
        m_oSlotHand.SetActive(false);
    }

    public void MoveSlotHand()
    {
        m_oSlotHand.transform.localPosition = m_vHandOverButtonPosition;
    }

    /// <summary>
    /// Upgrade step on the same tutorial slot. The hand is always positioned but shown only when
    /// the tower selection GUI is closed.
    /// </summary>
    void StartUpgradeTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;


        m_oTutorialInterface.SetActive(true);

        if(!m_oTowerSelection.IsActive())
            m_oSlotHand.SetActive(true);

        SetupTutorialHand(m_oTutorialSlot.transform.position, m_oSlotHand);

        m_oTutorialLabel.UpdateLocalizedText( m_ksUpgradeTower, GameManager.sk_sTUTADV_SHEET );

        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.StartTutorial(m_oTutorialSlot);
        m_oSlotManager.OnTutorialSlotTouched += SlotCreationTouched;
        m_oSlotManager.OnTutorialTower += TowerTutorialCreated;
        m_bSlotRegistered = true;
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
        CirclesManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();
        // The state and the upgrade flags are set after the systems are paused.
        m_eTutorialState = eTutorialState.TOWER_UPGRADE;
        m_bUpgradeTutorialFinished = false;
        m_bCanUpgrade = true;

        // An already open tower selection is shown again after m_bCanUpgrade has been set.
        if (m_oTowerSelection.IsActive())
        {
            m_oTowerSelection.Show();
        }
    }

    /// <summary>
    /// Arms the power-up step when a power-up is owned, the wave matches and no step is active or
    /// pending. For example, with the start wave set to 3 and one power-up owned, wave 3 starts a
    /// 3-second timer. Discarding first restarts any countdown already pending.
    /// </summary>
    public void CheckPowerUpTutorial( int iWave )
    {
        if ( PowerUpManager.Instance.GetNumPowerUpOwned() > 0 &&
            iWave == m_iWaveWhereStartTutorial && m_eTutorialState == eTutorialState.NONE )
        {
            m_oTimer.Discard();
            m_oTimer.Start( m_fTimeBeforePowerUpTutorial, StartPowerUpTutorial );
        }
    }

    /// <summary>
    /// The owned count is checked again because the situation can change during the delay. The step
    /// ends only through OnPowerUpShow, which calls StopPowerUpTutorial.
    /// </summary>
    public void StartPowerUpTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;

        if ( PowerUpManager.Instance.GetNumPowerUpOwned() == 0 )
            return;

        m_eTutorialState = eTutorialState.POWERUP;
        m_oTutorialInterface.SetActive( true );

        m_oSlotHand.SetActive(false);
        m_oPowerUpHand.SetActive( true );

        m_oArrow.SetActive( false );
        m_oSpecialElementHand.SetActive( false );

        m_oTutorialLabel.UpdateLocalizedText( m_ksPowerUp, GameManager.sk_sTUTADV_SHEET );

        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.PauseForTutorial();

        // A second circle may not exist, so its slot manager is paused only when GetCircle(1)
        // returns one.
        if (CirclesManager.Instance.GetCircle(1) != null)
        {
            m_oSlotManager = CirclesManager.Instance.GetCircle(1).gameObject.GetComponent<SlotsManager>();
            m_oSlotManager.PauseForTutorial();
        }

        SEManager.Instance.PauseForTutorial();
        m_oPULaunchGUI.OnPowerUpShow += StopPowerUpTutorial;
        CirclesManager.Instance.DiscardTouch();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
    }
    
    /// <summary>
    /// Unsubscribes itself before finishing, so each power-up step reacts to one show event.
    /// </summary>
    void StopPowerUpTutorial()
    {
        m_oPULaunchGUI.OnPowerUpShow -= StopPowerUpTutorial;
        TutorialFinished();
    }

    /// <summary>
    /// Clears any open tower selection and the slot manager's current hit slot, so the removal step
    /// starts with nothing selected.
    /// </summary>
    public void StartRemoveTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;

        m_oTutorialInterface.SetActive(true);

        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oTowerSelection.DiscardTowerSelection();
        m_oSlotManager.oCurrentHitSlot = null;
        
        m_oSlotHand.SetActive(true);
        SetupTutorialHand(m_oTutorialSlot.transform.position, m_oSlotHand);

        m_oTutorialLabel.UpdateLocalizedText( m_ksRemoveTower, GameManager.sk_sTUTADV_SHEET );

        m_oSlotManager.StartTutorial(m_oTutorialSlot);
        m_oSlotManager.OnTutorialSlotTouched += SlotCreationTouched;
        m_oSlotManager.OnTutorialTower += TowerTutorialCreated;
        m_bSlotRegistered = true;
        m_oPULaunchGUI.PauseForTutorial();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
        CirclesManager.Instance.DiscardTouch();
        CirclesManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();

        // The state is set last, after every system has been paused.
        m_eTutorialState = eTutorialState.TOWER_REMOVE;
    }

    /// <summary>
    /// Points a mirrored hand at the skip-wave button. It works in GUI space directly, so no camera
    /// projection is needed.
    /// </summary>
    public void StartSkipTutorial()
    {
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;

        m_oTutorialInterface.SetActive(true);

        m_oSlotHand.SetActive(true);
        // Flips the hand's UVs with m_kav2UVFlipSlotHand so the hand faces the skip button.
        m_oSlotHand.GetComponent<AnimationManager>().FlipAnim( true, m_kav2UVFlipSlotHand );
        m_oInGameGUI.ShowSkip();
        Vector3 vPos = m_oSkipWaveButton.transform.position;
        // The z offset separates the hand from the button's depth. The x and y shifts move it left
        // by half its width and down by a quarter of its height, mirroring SetupTutorialHand.
        vPos.z -= 0.002f;
        m_oSlotHand.GetComponent<Collider>().enabled = true;
        vPos.x -= m_oSlotHand.GetComponent<Collider>().bounds.extents.x;
        vPos.y -= m_oSlotHand.GetComponent<Collider>().bounds.extents.y * 0.5f;
        m_oSlotHand.transform.position = vPos;


        m_oTutorialLabel.UpdateLocalizedText( m_ksSkip, GameManager.sk_sTUTADV_SHEET );

        m_oSlotManager = CirclesManager.Instance.GetCircle(0).gameObject.GetComponent<SlotsManager>();
        m_oSlotManager.PauseForTutorial();
        m_oPULaunchGUI.PauseForTutorial();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
        CirclesManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();
        m_eTutorialState = eTutorialState.SKIP_WAVE;
    }
    
    /// <summary>
    /// Counts deaths after the first tower. With the default of 2, the second death starts the
    /// upgrade step and stops the counting.
    /// </summary>
    public void EnemyDead()
    {
        m_iNumOfEnemyDied++;
        if(m_iNumOfEnemyDied >= m_iNumOfEnemyDiedBeforeUpgradeT)
        {
            StartUpgradeTutorial();
            EnemyManager.Instance.OnEnemyDead -= EnemyDead;
            m_bEnemyDeadRegistered = false;
        }
    }

    /// <summary>
    /// Advances the tutorial from slot-manager tower events. A sale without a creation ends the
    /// tutorial and starts the final wave animation. A creation advances according to the current
    /// step.
    /// </summary>
    void TowerTutorialCreated( bool bCreated, bool bSold )
    {
        if (bSold && !bCreated)
        {
            SpawnManager.Instance.StartFinalWaveAnimation();
            StopTutorial();
            CirclesManager.Instance.TutorialPauseFinished();
        }

        if (bCreated)
        {
            if (m_eTutorialState == eTutorialState.TOWER_CREATION)
            {
                // The enemy-death listener is added before TutorialFinished, which does not touch
                // it. The hand is hidden again and the state set to TRANSITION after the finish
                // has reset it to NONE.
                m_bEnemyDeadRegistered = true;
                EnemyManager.Instance.OnEnemyDead += EnemyDead;
                TutorialFinished();
                m_oSlotHand.SetActive(false);
                LevelsManager.Instance.PlayIntroMusic();
                m_eTutorialState = eTutorialState.TRANSITION;
            }
            else if (m_eTutorialState == eTutorialState.TOWER_UPGRADE)
            {
                // The circle step is scheduled on m_oTimer before TutorialFinished.
                // TutorialFinished does not discard the timer, so the countdown survives the
                // finish.
                m_oTimer.Start(m_fTimeBeforeCircleTutorial, StartCircleTutorial);
                TutorialFinished();
                m_eTutorialState = eTutorialState.TRANSITION;
            }
            else if (m_eTutorialState == eTutorialState.TOWER_REMOVE)
            {
                // During the removal step a creation event only re-shows the hand; the step ends
                // on a sale.
                m_oSlotHand.SetActive(true);
            }
            else if (m_eTutorialState == eTutorialState.TOWER_SECOND_CREATION)
            {
                TutorialFinished();
                CirclesManager.Instance.TutorialPauseFinished();
                m_eTutorialState = eTutorialState.TRANSITION;
                // After the second tower, waits for the removal wave, and records the subscription
                // so OnDisable can remove it.
                SpawnManager.Instance.OnWaveStarted += CheckWaveToTrigRemoveTutorial;
                m_bRegisteredToWave = true;
            }
        }
    }

    /// <summary>
    /// Starts the removal step once, then unsubscribes.
    /// </summary>
    void CheckWaveToTrigRemoveTutorial( int iWave )
    {
        if ( iWave == m_iRemovalTutStartWave )
        {
            StartRemoveTutorial();
            SpawnManager.Instance.OnWaveStarted -= CheckWaveToTrigRemoveTutorial;
        }
    }

    /// <summary>
    /// Only levels 1 and 2 reset tutorial progress on restart. Both timers and the special-element
    /// flag are cleared.
    /// </summary>
    void RestartInGameTutorial()
    {
        if (LevelsManager.Instance.GetCurrentLevel() <= 2)
        {
            m_bUpgradeTutorialFinished = true;
            StopTutorial();
            m_bCanUpgrade = false;
            m_bSETut = false;
            m_oSkipTimer.Discard();
        }
    }

    /// <summary>
    /// Shows the looping arrow and hands control to CirclesManager's rotation tutorial.
    /// TutorialPauseFinished is called before StartTutorial, and OnRotationTutorialFinished ends
    /// the step.
    /// </summary>
    void StartCircleTutorial()
    {       
        m_bAnimInStarted = true;
        m_iFrameCounter = 0;
        m_eTutorialState = eTutorialState.CIRCLE_ROTATE;
        m_oTutorialInterface.SetActive( true );
        m_oArrow.SetActive( true );
        StartCoroutine( AnimationPlayIgnoreTimeScale.Play( m_oArrow.GetComponent<Animation>(), m_ksArrowAnim, true ) );
        m_oTutorialLabel.UpdateLocalizedText( m_ksRotateCircle, GameManager.sk_sTUTADV_SHEET );

        m_oTowerSelection.DiscardTowerSelection();

        m_oPULaunchGUI.PauseForTutorial();
        m_oSlotManager.PauseForTutorial();
        CirclesManager.Instance.TutorialPauseFinished();
        CirclesManager.Instance.StartTutorial();
        SpawnManager.Instance.PauseForTutorial();
        EnemyManager.Instance.PauseForTutorial();
        TowerManager.Instance.PauseForTutorial();
        SEManager.Instance.PauseForTutorial();
        CirclesManager.Instance.OnRotationTutorialFinished += TutorialCircleFinished;
    }

    /// <summary>
    /// The handler unsubscribes itself, and the state becomes TRANSITION after the finish resets it
    /// to NONE.
    /// </summary>
    public void TutorialCircleFinished()
    {
        TutorialFinished();
        CirclesManager.Instance.OnRotationTutorialFinished -= TutorialCircleFinished;
        m_eTutorialState = eTutorialState.TRANSITION;
    }

    /// <summary>
    /// The slot's parent object must carry a SlotsManager, which is cached here.
    /// </summary>
    public void SetTutorialSlot(Slot oSlot)
    {
        m_oTutorialSlot = oSlot;
        m_oSlotManager = oSlot.transform.parent.gameObject.GetComponent<SlotsManager>();
    }
}
