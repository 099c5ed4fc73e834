/*
 * Drives the in-game interface and the pause overlay. It shows and hides button groups with
 * staggered in/out clips, swaps button textures, and passes button presses on to GameManager,
 * MenuManager and AdviceManager. OnEnable hooks the level-selection, restart and power-up launch
 * events. Start then creates two TimerUtils and the iTween parameter tables and calls Hide, while
 * Show subscribes to wave and lives events that Hide and OnDisable later remove. The shared flag
 * m_bAnimating makes Continue, GoToWiki, GoToTacticalPause and FastForward return early until a
 * completion or delayed callback clears it. A new-enemy warning button is kept in step with the
 * tutorial overlay every frame, timed out by a timer, and suspended while the pause menu is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameGUI : MonoBehaviour
{
    #region CONST VALUES
    const string mk_sAudioOn        = "Audio_On";           // Icono del sonido activo
    const string mk_sAudioOff       = "Audio_Off";          // Icono del sonido apagado
    //
    const string m_ksPauseTutorial  = "PauseTutorial";
    const string m_ksFastTutorial   = "FastTutorial";
    //
    const string m_ksNewEnemiesButtonIn = "GUI_IG_NewEnemies_In";
    const string m_ksButtonUp           = "GUI_Button_Up";
    const string m_ksButtonIn           = "GUI_Button_In";
    const string m_ksButtonOut          = "GUI_Button_Out";
    const string m_ksNewEnemiesButtonOut = "GUI_IG_NewEnemies_Out";
    const string m_ksNewEnemiesButtonIdle = "GUI_IG_NewEnemies_Idle";
    /// <summary>
    /// Intro start delays are drawn between these bounds, so each button begins 0 to 0.5 s after
    /// Show or ShowPause; the minimum is also the immediate delay used for the new-enemy button
    /// clips.
    /// </summary>
    const float m_kfMinDelay            = 0.000f;
    const float m_kfMaxDelay            = 0.500f;
    /// <summary>
    /// Delay between starting in/out clips and the follow-up callback (ActivateInGame,
    /// DeactivatePause, collider reactivation, the wiki switch); with the 0.5 s maximum stagger,
    /// the last button to start still has 0.1 s of this window.
    /// </summary>
    const float m_kfInOutAnimLength     = 0.600f;
    /// <summary>
    /// Bounce loop for the pause and fast-forward buttons: scale 1.0 to 1.3 over 0.4 s and back
    /// again, repeating while the mode is on.
    /// </summary>
    const float m_fMaxTPBounceScale = 1.3f;
    const float m_fTPBouncingTime   = 0.4f;
    #endregion

    #region EDITOR REFERENCES
    /// <summary>
    /// Root of the in-game interface; ShowPause deactivates its children and DeactivatePause
    /// reactivates them, picking some out by name.
    /// </summary>
    [SerializeField] GameObject         m_oInGameGUI;
    /// <summary>
    /// Buttons animated in by the first Show; the pause and fast-forward entries are recognised by
    /// Equals against m_oPauseButton and m_oFastForwardButton and are kept or dropped by level
    /// number.
    /// </summary>
    [SerializeField] GameObject[]       m_aoInGameButtons;
    /// <summary>
    /// Buttons of the pause overlay, staggered in by ShowPause and all played out at once by
    /// HidePause.
    /// </summary>
    [SerializeField] GameObject[]       m_aoPauseButtons;
    [SerializeField] BackgroundInGame   m_oBackgroundInGame;
    [SerializeField] GameObject         m_oPowerUpLauncherButton;
    [SerializeField] GameObject         m_oPauseInterface;
    [SerializeField] GameObject         m_oPauseButton;
    [SerializeField] GameObject         m_oFastForwardButton;
    [SerializeField] GameObject         m_oComboCanvas;
    [SerializeField] GameObject         m_oSkipNextWave;
    /// <summary>
    /// Animated together with m_oPauseButton when a power-up hides or restores the controls;
    /// ShowPause resets its scale to one.
    /// </summary>
    [SerializeField] GameObject         m_oRealPauseButton;
    [SerializeField] sGUIImage          m_oPauseButtonImage;
    [SerializeField] sGUIImage          m_oFastForwardButtonImage;
    [SerializeField] GameObject         m_oFinalWave;
    //
    [SerializeField] Texture[]          m_atexTacticalPauseButtonImage;
    [SerializeField] Texture[]          m_atexFastForwardButtonImage;

    //
    [SerializeField] InGameTutorial     m_oTutorial;
    [SerializeField] AdviceManager      m_oAdviceManager;
    [SerializeField] GameObject         m_oNewEnemyButton;
    [SerializeField] TPSprite           m_oNewEnemyButtonImage;
    [SerializeField] Wiki               m_oWiki;
    /// <summary>
    /// Seconds the new-enemy button stays clickable before its timer calls HideNewEnemyButton.
    /// </summary>
    [SerializeField] float              m_fNewEnemyButtonTime;
    [SerializeField] sGUILabel          m_oWaveLabel;
    [SerializeField] sGUILabel          m_oPlayerLifeLabel;
    [SerializeField] sGUIImage          m_oLivesHeartImage;
    [SerializeField] sGUIImage          m_oAudioImage;
    [SerializeField] Texture            m_texAudioOn;
    [SerializeField] Texture            m_texAudioOff;    
    /// <summary>
    /// Peak scale and tween time of the heart pulse that starts when lives drop to 3 or fewer.
    /// </summary>
    [SerializeField] float              m_fDangerBouncingHeartScale;
    [SerializeField] float              m_fDangerBouncingHeartTime;
     /// <summary>
     /// True while the heart pulse should keep looping; DangerBouncingHeartOut checks it, so
     /// clearing it ends the loop at the start of the next cycle.
     /// </summary>
     bool               m_bDangerBouncingHeart      = false;
    #endregion

    #region PRIVATE MEMBERS
     /// <summary>
     /// Enemy type shown by the new-enemy button; it is used to fetch the wiki entry both for the
     /// button image and for the advice.
     /// </summary>
     int                m_iNewEnemyType;
     /// <summary>
     /// Whether the skip-next-wave button is meant to be visible; the skip show/hide methods test
     /// it so that repeated calls don't replay clips.
     /// </summary>
     bool               m_bSkipIsActive                     = true;
     /// <summary>
     /// Whether the pause and fast-forward buttons are on screen, so the power-up and final-wave
     /// routines animate them only on a real state change.
     /// </summary>
     bool               m_bTacticalPauseButtonActive        = true;
     bool               m_bFastForwardButtonActive          = true;
     /// <summary>
     /// Set while intro/outro clips run; the button handlers return early while it is true.
     /// </summary>
     bool               m_bAnimating        = false;
     /// <summary>
     /// True only for the first Show after Start or after a confirmed restart; later Show calls
     /// skip the staggered intro.
     /// </summary>
     bool               m_bWithAnimation    = true;
    /// <summary>
    /// Both timers are TimerUtils components added in Start. The tactical-pause timer counts down
    /// to re-entering full tactical pause and is paused while the pause menu is open.
    /// </summary>
    TimerUtils          m_oNewEnemyButtonTimer;
    TimerUtils          m_oTacticalPauseTimer;
    TacticalPauseEffect m_oTacticalPauseEffect;
     /// <summary>
     /// The active flag is true once the button is clickable. HideByTutorial records that Update
     /// hid the button for the tutorial overlay, and WasActiveBeforePause lets DeactivatePause
     /// restore the active flag after ShowPause cleared it.
     /// </summary>
     bool               m_bNewEnemyButtonActive             = false;
     bool               m_bNewEnemyButtonHideByTutorial     = false;
     bool               m_bNewEnemyButtonWasActiveBeforePause = false;
     /// <summary>
     /// Cached from PlayerPrefs in Start; true once the matching tutorial advice has been
     /// confirmed.
     /// </summary>
     bool               m_bPauseTutorial    = false;
     bool               m_bFastTutorial     = false;
    PowerUpLaunchGUI    m_oPowerUpLauncher;
    /// <summary>
    /// Four iTween parameter tables built once in Start. Each out table's oncomplete starts the in
    /// step and vice versa, so a bounce loops until it is stopped by name.
    /// </summary>
    Hashtable           m_aTPBounceInTacticalPauseHash;
    Hashtable           m_aTPBounceOutTacticalPauseHash;
    Hashtable           m_aTPBounceInFastForwardHash;
    Hashtable           m_aTPBounceOutFastForwardHash;
    #endregion

    #region PROPERTIES
    public bool SkipIsActive
    {
        get { return m_bSkipIsActive; }
    }
    /// <summary>
    /// Looks the effect up on first access if Initialization has not cached it yet.
    /// </summary>
    private TacticalPauseEffect oTacticalPauseEffect
    {
        get
        {
            if (m_oTacticalPauseEffect == null)
            {
                FindTacticalPauseEffectReference();
            }
            return m_oTacticalPauseEffect;
        }
    }
    public bool Animating
    {
        get { return m_bAnimating; }
    }
    public bool WithAnimation
    {
        get { return m_bWithAnimation; }
    }
    #endregion

    #region UNITY_METHODS
    /// <summary>
    /// These subscriptions last as long as the component is enabled, while the wave and lives
    /// subscriptions are made separately in Show. Power-up slots 0 to 5 each get the hide handler
    /// on launch and the show handler when the launch finishes.
    /// </summary>
    void OnEnable() 
    {
        // Suscribirse al evento de selección de la pantalla de niveles
        Singleton<LevelsManager>.Instance.OnLevelSelected += Initialization;

        // Suscribirse al evento de restart
        GameManager.Instance.OnRestartMatch += ResetTimers;

        // Suscribirse a los eventos del power up
        for (int i = 0; i < 6; ++i)
        {
            Singleton<PowerUpManager>.Instance.RegisterLaunched(i, HideTacticalAndFastForwardAndPauseButton);
            Singleton<PowerUpManager>.Instance.RegisterLaunchFinished(i, ShowTacticalAndFastForwardAndPauseButton);
        }
    }
    /// <summary>
    /// Mirrors OnEnable and also removes the subscriptions made in Show. Each singleton is checked
    /// with IsAvailable first because it may already be gone during teardown, and the SpawnManager
    /// handlers are removed only in the scene named GameLevel.
    /// </summary>
    void OnDisable() 
    {
        // Desuscribirse del evento de selección de la pantalla de niveles
        if (Singleton<LevelsManager>.IsAvailable)
        {
            Singleton<LevelsManager>.Instance.OnLevelSelected -= Initialization;
        }

        // Desuscribirse del evento de restart
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnRestartMatch -= ResetTimers;
        }

        // Desuscribirse de los eventos del power up
        if (Singleton<PowerUpManager>.IsAvailable)
        {
            for (int i = 0; i < 6; ++i)
            {
                Singleton<PowerUpManager>.Instance.DeregisterLaunched(i, HideTacticalAndFastForwardAndPauseButton);
                Singleton<PowerUpManager>.Instance.DeregisterLaunchFinished(i, ShowTacticalAndFastForwardAndPauseButton);
            }
        }

        if (Singleton<SpawnManager>.IsAvailable && Application.loadedLevelName.Equals("GameLevel"))
        {
            Singleton<SpawnManager>.Instance.OnWaveStarted -= UpdateWaveLabel;
            Singleton<SpawnManager>.Instance.OnWaveStarted -= CheckPULauncher;
            Singleton<SpawnManager>.Instance.OnWaveStarted -= CheckTacticalAndFastForwardButton;
        }

        if (Singleton<PlayerBase>.IsAvailable)
        {
            Singleton<PlayerBase>.Instance.OnLivesChanged -= UpdatePlayerLivesLabel;
        }
     }
    // Use this for initialization
    void Start() 
    {
        // Añadir temporizadores
        m_oNewEnemyButtonTimer    = gameObject.AddComponent<TimerUtils>();
        m_oTacticalPauseTimer       = gameObject.AddComponent<TimerUtils>();

        // ¿Se han visto ya los tutoriales?
        m_bPauseTutorial    = PlayerPrefs.GetInt(m_ksPauseTutorial, 0) == 1;
        m_bFastTutorial     = PlayerPrefs.GetInt(m_ksFastTutorial, 0) == 1;

        // Guardar referencias
        sGUIRoot oSGUIRoot;
        // Requires an object named SGUI_Game carrying an sGUIRoot; the launcher component read
        // from it may be null, and GoToTacticalPause and FastForward check for that before use.
        oSGUIRoot                   = GameObject.Find("SGUI_Game").GetComponent("sGUIRoot") as sGUIRoot;
        m_oPowerUpLauncher          = (oSGUIRoot).gameObject.GetComponent("PowerUpLaunchGUI") as PowerUpLaunchGUI;
        // Hashtable de las animaciones de Bounce del tacticalPause
        m_aTPBounceOutTacticalPauseHash = iTween.Hash("from", 1.0f
            , "to", m_fMaxTPBounceScale
            , "time", m_fTPBouncingTime
            , "ignoretimescale", true
            , "name", "TPBouncingTacticalPause"
            , "easeType", "easeInOutCubic"
            , "onupdate", "TPBounceUpdateTacticalPause"
            , "onpudatetarget", gameObject
            , "oncomplete", "TPBounceInTacticalPause"
            , "oncompletetarget", gameObject);

        // The in table runs 1.3 down to 1.0 and its oncomplete restarts the out table, so the pair
        // forms an endless ping-pong. Both share the name TPBouncingTacticalPause, so
        // TacticalPauseButtonStopBounce cancels whichever half is running.
        m_aTPBounceInTacticalPauseHash = iTween.Hash("from", m_fMaxTPBounceScale
            , "to", 1.0f
            , "time", m_fTPBouncingTime
            , "ignoretimescale", true
            , "name", "TPBouncingTacticalPause"
            , "easeType", "easeInOutCubic"
            , "onupdate", "TPBounceUpdateTacticalPause"
            , "onpudatetarget", gameObject
            , "oncomplete", "TPBounceOutTacticalPause"
            , "oncompletetarget", gameObject);

        // Same ping-pong for the fast-forward button under the name TPBouncingFastForward;
        // ignoretimescale keeps it moving regardless of Time.timeScale.
        m_aTPBounceOutFastForwardHash = iTween.Hash("from", 1.0f
            , "to", m_fMaxTPBounceScale
            , "time", m_fTPBouncingTime
            , "ignoretimescale", true
            , "name", "TPBouncingFastForward"
            , "easeType", "easeInOutCubic"
            , "onupdate", "TPBounceUpdateFastForward"
            , "onpudatetarget", gameObject
            , "oncomplete", "TPBounceInFastForward"
            , "oncompletetarget", gameObject);

        m_aTPBounceInFastForwardHash = iTween.Hash("from", m_fMaxTPBounceScale
            , "to", 1.0f
            , "time", m_fTPBouncingTime
            , "ignoretimescale", true
            , "name", "TPBouncingFastForward"
            , "easeType", "easeInOutCubic"
            , "onupdate", "TPBounceUpdateFastForward"
            , "onpudatetarget", gameObject
            , "oncomplete", "TPBounceOutFastForward"
            , "oncompletetarget", gameObject);

        // Ocultar hasta que seleccionen el nivel
        Hide();
    }
    // Update is called once per frame
    void Update() 
    {
        // Runs only while the new-enemy button is clickable, in three cases. If the tutorial
        // overlay has just appeared, the button is hidden and its timeout paused. If the overlay
        // has just gone, the button plays its in clip and the timeout resumes. Otherwise the idle
        // clip is replayed whenever no clip is playing.
        if (m_bNewEnemyButtonActive)
        {
            if(!m_bNewEnemyButtonHideByTutorial && m_oTutorial.IsTutorialInterfaceActive())
            {
                m_oNewEnemyButtonTimer.Pause();
                ColliderUtils.SetCollider(m_oNewEnemyButton, false, true);
                // The object stays active; only its collider and the out clip make it unusable
                // while the tutorial is up.
                StartCoroutine(WaitAndPlayAnim(m_kfMinDelay,m_oNewEnemyButton,m_ksNewEnemiesButtonOut,false));
                m_bNewEnemyButtonHideByTutorial = true;
            }
            else if(m_bNewEnemyButtonHideByTutorial && !m_oTutorial.IsTutorialInterfaceActive())
            {
                ColliderUtils.SetCollider(m_oNewEnemyButton, false, true);
                StartCoroutine(WaitAndPlayAnim(m_kfMinDelay,m_oNewEnemyButton,m_ksNewEnemiesButtonIn,false));
                // The collider comes back only after the 0.6 s in clip, so a tap cannot land
                // mid-animation.
                StartCoroutine(Wait(m_kfInOutAnimLength, ActiveNewEnemyButtonCollider));
                m_oNewEnemyButtonTimer.UnPause();
                m_bNewEnemyButtonHideByTutorial = false;
            }
            else if(!m_bNewEnemyButtonHideByTutorial && !m_oNewEnemyButton.GetComponent<Animation>().isPlaying)
            {
                // Replayed only when no clip is playing, so the idle clip loops without restarting
                // mid-play.
                StartCoroutine(WaitAndPlayAnim(m_kfMinDelay,m_oNewEnemyButton,m_ksNewEnemiesButtonIdle,false));
            }            
        }
    }
    #endregion

    #region SHOW_HIDE
    
    /// <summary>
    /// Handler for a finished power-up. The tactical-pause button comes back unless the last
    /// started wave is the level's final one: with 10 waves and GetLastWave() = 9, 9 + 1 == 10, so
    /// it stays hidden, in line with CheckTacticalAndFastForwardButton. Fast forward comes back
    /// with no wave check.
    /// </summary>
    void ShowTacticalAndFastForwardAndPauseButton()
    {
        //
        // Tactical pause
        if (Singleton<SpawnManager>.Instance.GetLastWave()+1 != Singleton<LevelsManager>.Instance.GetNumOfWavesInLevel() && !m_bTacticalPauseButtonActive)
        {
            m_bTacticalPauseButtonActive = true;
            m_bAnimating = true;
            // Only the second clip carries the completion callback, so m_bAnimating is cleared
            // when the real pause button's clip ends.
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oPauseButton.GetComponent<Animation>(), m_ksButtonIn, true));
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oRealPauseButton.GetComponent<Animation>(), m_ksButtonIn, true, TacticalPauseAndFastForwardAnimationFinished));
        
        }

        //
        // Fast Forward
        if (!m_bFastForwardButtonActive)
        {
            m_bFastForwardButtonActive = true;
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oFastForwardButton.GetComponent<Animation>(), m_ksButtonIn, true, TacticalPauseAndFastForwardAnimationFinished));
        }
    }
    /// <summary>
    /// Handler for a launched power-up: animates the pause pair and fast forward out and clears
    /// their flags, so the finished handler can bring them back.
    /// </summary>
    void HideTacticalAndFastForwardAndPauseButton()
    {
        // Tactical pause
        if (m_bTacticalPauseButtonActive)
        {
            m_bTacticalPauseButtonActive = false;
            m_bAnimating = true;
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oPauseButton.GetComponent<Animation>(), m_ksButtonOut, true));
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oRealPauseButton.GetComponent<Animation>(), m_ksButtonOut, true, TacticalPauseAndFastForwardAnimationFinished));
            
        }

        //
        // Fast Forward
        if (m_bFastForwardButtonActive)
        {
            m_bFastForwardButtonActive = false;
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oFastForwardButton.GetComponent<Animation>(), m_ksButtonOut, true));
        }

    }

    /// <summary>
    /// Used on the final wave. Only the tactical-pause button is hidden here, and the fast-forward
    /// flag and button are left as they are.
    /// </summary>
    void HideTacticalAndFastForwardButton()
    {
        // Tactical pause
        if (m_bTacticalPauseButtonActive)
        {
            m_bTacticalPauseButtonActive = false;
            m_bAnimating = true;
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oPauseButton.GetComponent<Animation>(), m_ksButtonOut, true, TacticalPauseAndFastForwardAnimationFinished));
        }
    }
    void TacticalPauseAndFastForwardAnimationFinished()
    {
        m_bAnimating = false;
    }
    /// <summary>
    /// Restart handler: drops any pending countdown back to full tactical pause.
    /// </summary>
    void ResetTimers()
    {
        m_oTacticalPauseTimer.Discard();
    }
    /// <summary>
    /// Level-selected handler: caches the TacticalPauseEffect found in the loaded scene.
    /// </summary>
    void Initialization()
    {
        FindTacticalPauseEffectReference();
    }

    /// <summary>
    /// Searches only when the cache is empty. If none exists it logs an error and leaves the field
    /// null, and the property getter then searches again on its next use.
    /// </summary>
    void FindTacticalPauseEffectReference()
    {
        if (m_oTacticalPauseEffect == null)
        {
            m_oTacticalPauseEffect = GameObject.FindObjectOfType(typeof(TacticalPauseEffect)) as TacticalPauseEffect;
            if (m_oTacticalPauseEffect == null)
            {
                Debug.LogError("No TacticalPauseEffect component found, it can cause problems in tactical pause effect!");
            }
        }
    }

    /// <summary>
    /// One step of the heart pulse loop: it tweens the scale from 1 to m_fDangerBouncingHeartScale
    /// and then chains DangerBouncingHeartIn, which chains back here. The loop ends only when
    /// m_bDangerBouncingHeart is false as this step begins.
    /// </summary>
    void DangerBouncingHeartOut()
    {
        if (m_bDangerBouncingHeart)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f
            , "to", m_fDangerBouncingHeartScale
            , "time", m_fDangerBouncingHeartTime
            , "ignoretimescale", true
            , "onupdate", "UpdateDangerBouncingHeart"
            , "onupdatetarget", gameObject
            , "oncomplete", "DangerBouncingHeartIn"
            , "oncompletetarget", gameObject));
        }
    }

    void DangerBouncingHeartIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f
            , "to", m_fDangerBouncingHeartScale
            , "time", m_fDangerBouncingHeartTime
            , "ignoretimescale", true
            , "onupdate", "UpdateDangerBouncingHeart"
            , "onupdatetarget", gameObject
            , "oncomplete", "DangerBouncingHeartOut"
            , "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween onupdate target that applies the tweened value evenly to all three axes of the heart.
    /// </summary>
    void UpdateDangerBouncingHeart(float fValue)
    {
        m_oLivesHeartImage.transform.localScale = new Vector3(fValue, fValue, fValue);
    }

    // Muestra la interfaz in-game
    public void Show()
    {
        // Suscribirse a eventos 
        Singleton<SpawnManager>.Instance.OnWaveStarted += UpdateWaveLabel;
        // Each Show adds one more registration of these handlers, so it has to be balanced by a
        // Hide (reached from HideTacticalPause and DeactivatePause) or by OnDisable to keep a
        // single subscription.
        Singleton<SpawnManager>.Instance.OnWaveStarted += CheckPULauncher;
        Singleton<SpawnManager>.Instance.OnWaveStarted += CheckTacticalAndFastForwardButton;
        Singleton<PlayerBase>.Instance.OnLivesChanged += UpdatePlayerLivesLabel;

        // Actualizar labels
        UpdatePlayerLivesLabel();

        // Activar interfaz in-game
        m_oInGameGUI.SetActive(true);
        // Show leaves the pause overlay off; ShowPause turns it back on afterwards.
        m_oPauseInterface.SetActive(false);

        // Comprobar si se se mostraba el icono de aviso de nuevo enemigo
        if (m_bNewEnemyButtonActive) 
        {
            // Brings the warning button's visibility back in line with its active flag.
            m_oNewEnemyButton.SetActive(true);
        }
        else
        {
            m_oNewEnemyButton.SetActive(false);
        }

        int iWave = Singleton<SpawnManager>.Instance.GetLastWave();
        
        // GetLastWave is negative before the first wave starts, and in that case the power-up
        // launcher stays hidden instead of being checked.
        if (iWave < 0) // no ha comenzado aun la wave 0.
        {
            m_oPowerUpLauncherButton.SetActive(false);
        }
        else
        {
            CheckPULauncher(iWave);
        }

        // First show of a match: every button is hidden and then revealed after a random 0 to 0.5
        // s delay. Level 0 drops the tactical-pause button, and levels 0 and 1 drop fast forward;
        // on level 1, for example, the pause button animates in while fast forward is deactivated.
        if (m_bWithAnimation)
        {
            m_bAnimating = true;
            for (int i = 0; i < m_aoInGameButtons.Length; ++i)
            {
                if (!m_aoInGameButtons[i].Equals(m_oPauseButton)
                    && !m_aoInGameButtons[i].Equals(m_oFastForwardButton)) // si no es el boton de tactical pause ni el fast forward
                {
                    StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay, m_kfMaxDelay), m_aoInGameButtons[i], m_ksButtonIn, true));
                }
                else if (m_aoInGameButtons[i].Equals(m_oPauseButton) && Singleton<LevelsManager>.Instance.GetCurrentLevel() != 0) // tactical pause
                {
                    m_bTacticalPauseButtonActive = true;
                    StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay, m_kfMaxDelay), m_aoInGameButtons[i], m_ksButtonIn, true));
                }
                else if (m_aoInGameButtons[i].Equals(m_oPauseButton) && Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0) // tactical pause
                {
                    m_aoInGameButtons[i].SetActive(false);
                }
                else if (m_aoInGameButtons[i].Equals(m_oFastForwardButton) && Singleton<LevelsManager>.Instance.GetCurrentLevel() > 1) // fast forward
                {
                    m_bFastForwardButtonActive = true;
                    StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay, m_kfMaxDelay), m_aoInGameButtons[i], m_ksButtonIn, true));
                }
                else if (m_aoInGameButtons[i].Equals(m_oFastForwardButton) && Singleton<LevelsManager>.Instance.GetCurrentLevel() <= 1) // fast forward
                {
                    m_aoInGameButtons[i].SetActive(false);
                }
            }
            // Esperamos todas las animaciones para desbloquear el juego
            StartCoroutine(Wait(m_kfInOutAnimLength, ActivateInGame));
            // Cleared so that later Show calls, such as the one in ShowPause, skip the intro;
            // ConfirmRestart sets it again.
            m_bWithAnimation = false;
        }
        else
        {
            // Later shows only reapply the level-based removals and leave m_bAnimating untouched.
            if (Singleton<LevelsManager>.Instance.GetCurrentLevel() == 0)
            {
                m_oPauseButton.SetActive(false);
            }
            if (Singleton<LevelsManager>.Instance.GetCurrentLevel() <= 1)
            {
                m_oFastForwardButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called when tactical pause begins: shows the interface, sets pause texture 0 and hides skip.
    /// On first use it also shows the tutorial advice, blocks touches and pauses the game without
    /// opening the pause menu, and TacticalPauseTutorialConfirmed reverses this.
    /// </summary>
    public void ShowTacticalPause()
    {
        Show();

        m_oPauseButtonImage.BaseTexture = m_atexTacticalPauseButtonImage[0];
        m_oSkipNextWave.SetActive(false);

        // Enseñar tutorial la primera vez
        if (!m_bPauseTutorial)
        {
            Singleton<CirclesManager>.Instance.DiscardTouch();
            m_oAdviceManager.ShowAdviceConfirm(Language.Get("TUT_TACTICAL_PAUSE_TITLE", GameManager.sk_sTUTADV_SHEET),
                                               Language.Get("TUT_TACTICAL_PAUSE", GameManager.sk_sTUTADV_SHEET),
                                               TacticalPauseTutorialConfirmed);
            MenuManager.Instance.PauseWithoutGUIChange = true;
            if (Singleton<CirclesManager>.Instance.IsAnyCircleRotating())
            {
                GameManager.Instance.UnpauseAfterCirlceRotation(false);
                GameManager.Instance.Pause();
            }
            else
            {
                GameManager.Instance.Pause();
            }            
        }
    }

    /// <summary>
    /// Stores the seen flag in PlayerPrefs and saves at once. After the advice's out animation it
    /// returns to tactical pause or to normal play, depending on which state the game is in, and
    /// restores touches immediately.
    /// </summary>
    void TacticalPauseTutorialConfirmed()
    {
        m_bPauseTutorial = true;
        PlayerPrefs.SetInt(m_ksPauseTutorial, 1);
        PlayerPrefs.Save();
        if (GameManager.Instance.IsInTacticalPause())
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.ForceTacticalPause));
        }
        else
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match));
        }
        Singleton<CirclesManager>.Instance.RestoreTouch();
    }

    /// <summary>
    /// Same sequence as the tactical-pause tutorial confirmation, under the fast-forward key.
    /// </summary>
    void FastForwardTutorialConfirmed()
    {
        m_bFastTutorial = true;
        PlayerPrefs.SetInt(m_ksFastTutorial, 1);
        PlayerPrefs.Save();
        if (GameManager.Instance.IsInTacticalPause())
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.ForceTacticalPause));
        }
        else
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match));
        }
        Singleton<CirclesManager>.Instance.RestoreTouch();
    }

    /// <summary>
    /// Reverse of ShowTacticalPause: hides the interface, switches the pause button to texture 1
    /// and restores skip only if it is flagged as visible.
    /// </summary>
    public void HideTacticalPause()
    {
        Hide();
        m_oPauseButtonImage.BaseTexture = m_atexTacticalPauseButtonImage[1];
        if (m_bSkipIsActive)
        {
            m_oSkipNextWave.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing if skip is already flagged visible; otherwise it activates the object first if
    /// it is inactive in the hierarchy, so that its in clip can play.
    /// </summary>
    public void ShowSkip()
    {
        if (!m_bSkipIsActive)
        {
            if (!m_oSkipNextWave.activeInHierarchy)
            {
                m_oSkipNextWave.SetActive(true);
            }
            m_bSkipIsActive = true;          
            
            //poner el collider a false, con animacison no salta el eventos OnClick, y tengo que poner el collider de nuevo a true cuando acabe la anim.
            ColliderUtils.SetCollider(m_oSkipNextWave, false, false);
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oSkipNextWave.GetComponent<Animation>(), m_ksButtonIn, true, ActivateSkipNextWaveCollider));
        }
    }
    /// <summary>
    /// Hides skip at once with no clip and clears the flag, so a later ShowSkip animates it back
    /// in.
    /// </summary>
    public void HideSkipImmediatly()
    {
        if (m_bSkipIsActive)
        {
            m_bSkipIsActive = false;
            m_oSkipNextWave.SetActive(false);
        }
    }
   
    /// <summary>
    /// Animated variant: clears the flag and plays the out clip, leaving the object active with its
    /// collider disabled.
    /// </summary>
    public void HideSkip()
    {
        if (m_bSkipIsActive)
        {
            m_bSkipIsActive = false;

            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oSkipNextWave.GetComponent<Animation>(), m_ksButtonOut, true, FinishedButtonOutAnim));

            //poner el collider a false, con animacison no salta el eventos OnClick, y tengo que poner el collider de nuevo a true cuando acabe la anim.
            ColliderUtils.SetCollider(m_oSkipNextWave, false, false);
        }
    }
    private void FinishedButtonOutAnim()
    {
    }
    private void ActivateSkipNextWaveCollider()
    {
        ColliderUtils.SetCollider(m_oSkipNextWave, true, false);
    }

    /// <summary>
    /// Sets the launcher's visibility on each wave start. Both branches require a level above 1 and
    /// at least one available power-up. After wave 0 a demo-version PowerUpManager also counts as
    /// available, and the button is hidden during tactical pause. For example: level 3, wave 2,
    /// zero power-ups, demo on, not in tactical pause, so the button is shown.
    /// </summary>
    public void CheckPULauncher(int iWave)
    {
        // si la wave es distinta de la inicial, mirar si está disponible el power up
        if (iWave != 0)
        {
            if (Singleton<LevelsManager>.Instance.GetCurrentLevel() > 1
                && (Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() != 0 || Singleton<PowerUpManager>.Instance.bDemoVersion)
                && !GameManager.Instance.IsInTacticalPause())
            {
                m_oPowerUpLauncherButton.SetActive(true);
            }
            else
            {
                m_oPowerUpLauncherButton.SetActive(false);
            }
        }
        else
        {
            if (Singleton<LevelsManager>.Instance.GetCurrentLevel() > 1
                && Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() != 0)
            {
                m_oPowerUpLauncherButton.SetActive(true);
            }
            else
            {
                m_oPowerUpLauncherButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Wave-start handler: when the wave just started is the last one (iWave + 1 equals the wave
    /// count, e.g. index 4 of 5), the tactical-pause button is animated away.
    /// </summary>
    private void CheckTacticalAndFastForwardButton(int iWave)
    {
        if (iWave + 1 == Singleton<LevelsManager>.Instance.GetNumOfWavesInLevel())
        {
            HideTacticalAndFastForwardButton();
        }
    }

    /// <summary>
    /// Pause-menu wiki button: ignored while animating. It slides the pause overlay out with the
    /// background fading to black, then asks MenuManager to switch after the 0.6 s out animation.
    /// </summary>
    public void GoToWiki()
    {
        // Estamos animando? No hay que hacer nada!
        if (m_bAnimating)
        {
            return;
        }

        // Ocultar
        HidePause(true);

        // Cambiar GUI a WIKI
        StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.WikiButtonPressed));
    }

    /// <summary>
    /// Toggles tactical pause, and is refused while animating or while the power-up launcher is
    /// moving. The up clip plays whenever the button is not at unit scale (for example when a
    /// bounce was stopped midway), even if the toggle is then refused below.
    /// </summary>
    public void GoToTacticalPause()
    {
        // Estamos animando? No hay que hacer nada!
        if (m_bAnimating || (null != m_oPowerUpLauncher && m_oPowerUpLauncher.IsMoving()))
        {
            return;
        }

        // Ocultar si el botón no vuelve a su tamaño prestablecido:
        if (m_oPauseButton.transform.localScale != Vector3.one)
        {
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oPauseButton.GetComponent<Animation>(), m_ksButtonUp, true));
        }

        // Si hay un tutorial en pantalla, no hacer nada!
        if (m_oTutorial.IsTutorialInterfaceActive() || Singleton<CirclesManager>.Instance.IsAnyCircleRotating())
        {
            return;
        }

        //
        // Detener temporizador si está en marcha
        if (m_oTacticalPauseTimer.IsRunning)
        {
            // A press while a countdown back to tactical pause is running cancels it before the
            // state check below.
            m_oTacticalPauseTimer.Discard();
        }

        //
        if (GameManager.Instance.IsInTacticalPause()) 
        {
            // Quitar efectos de pausa táctica
            float fRemainingTime = oTacticalPauseEffect.RemainingTimeToNormalEffect();
            // Leaving tactical pause stops the effect and schedules GameManager.TacticalPause
            // after the effect's remaining time. With 0.8 s left, for example, TacticalPause is
            // called 0.8 s later unless another press or a restart discards the timer first.
            oTacticalPauseEffect.StopEffect();

            // parada del efecto de bounce del boton de tactical pause
            TacticalPauseButtonStopBounce();

            // iniciar contador para volver a pausa total
            m_oTacticalPauseTimer.Start(fRemainingTime, GameManager.Instance.TacticalPause, true, true);
        }
        else 
        {
            // efecto de bounce del boton de tactical pause
            TacticalPauseButtonStartBounce();
            
            // Habilitar pausa táctica
            GameManager.Instance.TacticalPause();
        }
    }

    /// <summary>
    /// Toggles fast forward behind the same guards as GoToTacticalPause. Turning it off restores
    /// texture 0, stops the bounce and returns the game to normal speed; turning it on sets texture
    /// 1, starts the bounce and speeds the game up.
    /// </summary>
    public void FastForward()
    {
        if (m_bAnimating || (null != m_oPowerUpLauncher && m_oPowerUpLauncher.IsMoving()))
        {
            return;
        }

        if (m_oFastForwardButton.transform.localScale != Vector3.one)
        {
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oFastForwardButton.GetComponent<Animation>(), m_ksButtonUp, true));
        }

        // Si hay un tutorial en pantalla, no hacer nada!
        if (m_oTutorial.IsTutorialInterfaceActive() || Singleton<CirclesManager>.Instance.IsAnyCircleRotating())
        {
            return;
        }

        if (GameManager.Instance.IsInFastForward()) 
        {
            m_oFastForwardButtonImage.BaseTexture = m_atexFastForwardButtonImage[0];
            FastForwardButtonStopBounce();
            GameManager.Instance.NormalForward();
        }
        else 
        {
            // On first use the tutorial advice is shown and the game paused, but the lines after
            // this block still run and switch fast forward on; FastForwardTutorialConfirmed
            // resumes play once the advice closes.
            if (!m_bFastTutorial) 
            {
                Singleton<CirclesManager>.Instance.DiscardTouch();
                m_oAdviceManager.ShowAdviceConfirm(Language.Get("TUT_FASTFORWARD_TITLE", GameManager.sk_sTUTADV_SHEET),
                                                 Language.Get("TUT_FASTFORWARD", GameManager.sk_sTUTADV_SHEET),
                                                 FastForwardTutorialConfirmed);
                MenuManager.Instance.PauseWithoutGUIChange = true;
                if (Singleton<CirclesManager>.Instance.IsAnyCircleRotating())
                {
                    GameManager.Instance.UnpauseAfterCirlceRotation(false);
                    GameManager.Instance.Pause();
                }
                else
                {
                    GameManager.Instance.Pause();
                }
            }
            m_oFastForwardButtonImage.BaseTexture = m_atexFastForwardButtonImage[1];
            FastForwardButtonStartBounce();
            GameManager.Instance.FastForward();
        }
    }

    /// <summary>
    /// Opens the pause menu. It pauses the countdown back to tactical pause and the new-enemy
    /// timeout, and reuses Show to subscribe and refresh. It then turns the interface's children
    /// off, re-enables the final-wave object only while its effect is active, and re-enables the
    /// combo canvas. Finally it sets the audio icon, shows the overlay and staggers the pause
    /// buttons in.
    /// </summary>
    public void ShowPause()
    {
        // Pausar temporizador si está en marcha
        if (m_oTacticalPauseTimer.IsRunning) 
        {
            m_oTacticalPauseTimer.Pause();
        }

        // Mostrar GUI
        Show();

        if (m_oBackgroundInGame.IsBlack())
        {
            m_oBackgroundInGame.ShowFromBlack();
        }
        else
        {
            m_oBackgroundInGame.Show();
        }

        m_oRealPauseButton.transform.localScale = Vector3.one;
        m_oNewEnemyButtonTimer.Pause();

        // Borrar la interfaz de juego
        for (int i = 0; i < m_oInGameGUI.transform.childCount; ++i)
        {
            m_oInGameGUI.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Deshabilitar temporalmente el botón de aviso de nuevo enemigo
        if (m_bNewEnemyButtonActive)
        {
            // The warning button's flag is cleared during pause so Update leaves it alone;
            // DeactivatePause restores it from the saved flag.
            m_bNewEnemyButtonActive = false;
            m_bNewEnemyButtonWasActiveBeforePause = true;
        }

        // Mantener visible el efecto de wave final si está activo
        if (Singleton<SpawnManager>.Instance.FinalWaveFXActive)
        {
            m_oFinalWave.gameObject.SetActive(true);
        }

        m_oComboCanvas.gameObject.SetActive(true);

        // Cambiar el estado del botón de audio
        if (Singleton<SoundManager>.Instance.SoundActive)
        {
            m_oAudioImage.BaseTexture = m_texAudioOn;
        }
        else
        {
            m_oAudioImage.BaseTexture = m_texAudioOff;
        }

        // Activar interfaz de pausa
        m_oPauseInterface.SetActive(true);

        // Ocultar el botón de PowerUp y su panel.
        m_oPowerUpLauncherButton.SetActive(false);

        // Visualizar objetos de pausa
        for (int i = 0; i < m_aoPauseButtons.Length; ++i)
        {
            StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay, m_kfMaxDelay), m_aoPauseButtons[i], m_ksButtonIn, true));
        }
    }


    // Oculta la interfaz in-game
    public void Hide()
    {
        // Desuscribirse de eventos 
        if (Application.loadedLevelName.Equals("GameLevel"))
        {
            // Removes the Show-time subscriptions, only in the GameLevel scene. Removing a handler
            // that was never added has no effect, so the call from Start before any Show leaves
            // nothing subscribed.
            Singleton<SpawnManager>.Instance.OnWaveStarted -= UpdateWaveLabel;
            Singleton<SpawnManager>.Instance.OnWaveStarted -= CheckPULauncher;
            Singleton<SpawnManager>.Instance.OnWaveStarted -= CheckTacticalAndFastForwardButton;
            if (Singleton<PlayerBase>.IsAvailable)
            {
                Singleton<PlayerBase>.Instance.OnLivesChanged -= UpdatePlayerLivesLabel;
            }
            
        }

        m_oPauseInterface.SetActive(true);
        m_oInGameGUI.SetActive(false);
    }

    public void HidePause()
    {
        HidePause(false);
    }

    /// <summary>
    /// Closes the pause menu. It resumes the timers, locks input and plays every pause button's out
    /// clip at once, and 0.6 s later DeactivatePause rebuilds the interface. bToBlack selects the
    /// background's fade-to-black exit, which GoToWiki uses.
    /// </summary>
    public void HidePause(bool bToBlack)
    {
        // Reanudar temporizador si estaba pausado
        if (m_oTacticalPauseTimer.IsPaused) 
        {
            m_oTacticalPauseTimer.UnPause();
        }

        m_oNewEnemyButtonTimer.UnPause();
        m_bAnimating = true;
        for (int i = 0; i < m_aoPauseButtons.Length; ++i)
        {
            StartCoroutine(WaitAndPlayAnim(0.0f, m_aoPauseButtons[i], m_ksButtonOut, false));
        }

        StartCoroutine(Wait(m_kfInOutAnimLength, DeactivatePause));

        // Gestionar animaciones del fondo
        if (bToBlack)
        {
            m_oBackgroundInGame.HideToBlack();
        }
        else
        {
            m_oBackgroundInGame.Hide();
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so the result is also false whenever a parent of the button is
    /// inactive.
    /// </summary>
    public bool IsPowerUpLauncherButtonActive()
    {
        return m_oPowerUpLauncherButton.activeInHierarchy;
    }
    #endregion

    #region BUTTONS_METHODS

    /// <summary>
    /// Opens a yes/no advice; ConfirmRestart carries out the restart.
    /// </summary>
    public void Restart()
    {
        m_oAdviceManager.ShowAdviceYN(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),
                                    Language.Get("ADV_RESTART_GAME", GameManager.sk_sTUTADV_SHEET),
                                    ConfirmRestart,
                                    DenyRestart);
    }

    /// <summary>
    /// Resets the fast-forward texture, drops the warning timeout, re-arms the first-show intro for
    /// the next Show, hides the interface and then restarts; GameManager's restart event also runs
    /// ResetTimers.
    /// </summary>
    void ConfirmRestart()
    {
        m_oFastForwardButtonImage.BaseTexture = m_atexFastForwardButtonImage[0];
        m_oNewEnemyButtonTimer.Discard();
        m_bWithAnimation = true;
        Hide();
        GameManager.Instance.RestartMatch();
    }

    void DenyRestart()
    {

    }

    /// <summary>
    /// Resume button of the pause menu: ignored while animating. After the 0.6 s out animation it
    /// returns to tactical pause if that was active, and to normal play otherwise.
    /// </summary>
    public void Continue()
    {
        // Estamos animando? No hay que hacer nada!
        if (m_bAnimating)
        {
            return;
        }

        // Ocultar
        HidePause();

        // Hay pausa táctica?
        if (GameManager.Instance.IsInTacticalPause())
        {
            // Reactivar pausa táctica
            StartCoroutine(Wait(m_kfInOutAnimLength, GameManager.Instance.ForceTacticalPause));
        }
        else
        {
            // Reactivar el tiempo!
            StartCoroutine(Wait(m_kfInOutAnimLength, GameManager.Instance.Match));
        }
    }

    /// <summary>
    /// Opens the wiki advice for the new enemy from the warning button. It is refused while a
    /// circle rotates; otherwise it cancels the timeout, hides the button, blocks touches and
    /// pauses without the pause menu. NewEnemyAdviceConfirm later unlocks the enemy and resumes.
    /// </summary>
    public void ShowNewEnemyAdvice()
    { 
        // Si hay circulos girando, no continuamos
        if (Singleton<CirclesManager>.Instance.IsAnyCircleRotating())
        {
            return;
        }
                
        // Desactivar temporizador
        m_oNewEnemyButtonTimer.Discard();
        
        // Obtenemos la wiki del enemigo
        Wiki.EnemyWiki oWiki = m_oWiki.GetEnemyWiki(m_iNewEnemyType);

        // Descartar entradas
        Singleton<CirclesManager>.Instance.DiscardTouch();

        // Ocultar botón de aviso
        HideNewEnemyButton();

        // Mostrar CUADGUI (DEJAR SIEMPRE AL FINAL DE TODA LA FUNCIÓN!!)
        m_oAdviceManager.ShowAdviceEnemy(oWiki, NewEnemyAdviceConfirm);

        // Para que no muestre el menu de pausa
        MenuManager.Instance.PauseWithoutGUIChange = true;
        GameManager.Instance.Pause();
    }

    /// <summary>
    /// Does nothing in unlock-all mode. If the button is not yet clickable, it shows the enemy's
    /// image frame and plays the in clip with the collider off, and after 0.6 s
    /// ActivateNewEnemyButton makes it clickable and starts the timeout. If it is already up, it
    /// stores the new type, plays the out clip and re-enters this method 0.6 s later to show the
    /// new enemy.
    /// </summary>
    public void ShowNewEnemyButton(int iType)
    {
        // Si se está en modo unlockAll, no mostrar nada
        if (GameManager.m_bUnlockAll)
        {
            return;
        }

        if(!m_bNewEnemyButtonActive)
        {
            if(!m_oNewEnemyButton.activeInHierarchy)
            {
                m_oNewEnemyButton.SetActive(true);
            }

            m_iNewEnemyType = iType;

            Wiki.EnemyWiki oTower = m_oWiki.GetEnemyWiki(m_iNewEnemyType);

            // When there is no wiki entry, the button keeps whatever frame it showed before.
            if (oTower != null)
            {
                m_oNewEnemyButtonImage.showFrame(oTower.m_iEnemyImage);
            }
            
            ColliderUtils.SetCollider(m_oNewEnemyButton,false,true);
            StartCoroutine(WaitAndPlayAnim(m_kfMinDelay,m_oNewEnemyButton,m_ksNewEnemiesButtonIn,false));
            StartCoroutine(Wait(m_kfInOutAnimLength, ActivateNewEnemyButton));
        }
        else
        {
            m_iNewEnemyType = iType;
            HideNewEnemyButton();
            StartCoroutine(Wait(m_kfInOutAnimLength, ReshowNewEnemyButton));
        }
       
    }

    /// <summary>
    /// Also the timer's expiry callback. It clears the flag first so Update stops managing the
    /// button, then plays the out clip with the collider off.
    /// </summary>
    private void HideNewEnemyButton()
    {
        m_bNewEnemyButtonActive = false;
        ColliderUtils.SetCollider(m_oNewEnemyButton, false, true);
        StartCoroutine(WaitAndPlayAnim(m_kfMinDelay, m_oNewEnemyButton, m_ksNewEnemiesButtonOut, false));
    }

    private void ReshowNewEnemyButton()
    {
        ShowNewEnemyButton(m_iNewEnemyType);
    }

	/// <summary>
	/// Tells EnemyManager to refresh the unlocked enemies. It restores touches right away, while
	/// the return to tactical pause or normal play waits for the advice's out animation.
	/// </summary>
	void NewEnemyAdviceConfirm()
    {
        // Desbloquear nuevo enemigo
        Singleton<EnemyManager>.Instance.UpdateUnlockedEnemies();

        // Desbloquear el time control
        if (GameManager.Instance.IsInTacticalPause())
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.ForceTacticalPause));
        }
        else
        {
            StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match));
        }

        // Restaurar entradas        
        Singleton<CirclesManager>.Instance.RestoreTouch();
    }

    /// <summary>
    /// Discards any running timeout before starting a new one of m_fNewEnemyButtonTime seconds that
    /// ends in HideNewEnemyButton, then enables the collider.
    /// </summary>
    void ActivateNewEnemyButton()
    {
        m_bNewEnemyButtonActive = true;
        m_oNewEnemyButtonTimer.Discard();

        m_oNewEnemyButtonTimer.Start(m_fNewEnemyButtonTime, HideNewEnemyButton, true, true);        
        ActiveNewEnemyButtonCollider();
    }

    void ActiveNewEnemyButtonCollider()
    {
        ColliderUtils.SetCollider(m_oNewEnemyButton, true, true);
    }

    /// <summary>
    /// Coroutine helper that runs the callback once after fTime seconds. WaitForSeconds follows
    /// Time.timeScale, so a time scale of zero delays the callback until time runs again.
    /// </summary>
    IEnumerator Wait(float fTime, System.Action OnAfterWait)
    {
        yield return new WaitForSeconds(fTime);
        OnAfterWait();
    }

    /// <summary>
    /// Optionally deactivates the object, waits unless fTime is negative, reactivates it, and plays
    /// the named clip on unscaled time only if both the Animation and the clip exist; otherwise the
    /// object is simply left visible.
    /// </summary>
    IEnumerator WaitAndPlayAnim(float fTime, GameObject obj, string sAnim, bool bHideAtStart)
    {
        if (bHideAtStart)
        {
            obj.SetActive(false);
        }

        if (fTime >= 0.0f)
        {
            yield return new WaitForSeconds(fTime);
        }

        obj.SetActive(true);

        if (obj.GetComponent<Animation>() != null && obj.GetComponent<Animation>().GetClip(sAnim) != null)
        {
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(obj.GetComponent<Animation>(), sAnim, true, null));
        }
    }

    /// <summary>
    /// Callback after the first-show intro that lets the button handlers work again.
    /// </summary>
    void ActivateInGame()
    {
        m_bAnimating = false;
    }

    #endregion

    #region BOUNCE_TACTICAL_PAUSE_AND_FAST_FORWARD
    void TPBounceOutFastForward()
    {
        iTween.ValueTo(gameObject, m_aTPBounceOutFastForwardHash);
    }
    void TPBounceInFastForward()
    {
        iTween.ValueTo(gameObject, m_aTPBounceInFastForwardHash);
    }
    void TPBounceUpdateFastForward(float fValue)
    {
        TPBounceUpdate(m_oFastForwardButton, fValue);
    }
    /// <summary>
    /// Starts from the out half of the ping-pong built in Start, so the scale grows first and then
    /// loops.
    /// </summary>
    void FastForwardButtonStartBounce()
    {
        TPBounceOutFastForward();
    }
    /// <summary>
    /// Stops at whatever scale the tween had reached; FastForward later plays the up clip if that
    /// scale is not one.
    /// </summary>
    void FastForwardButtonStopBounce()
    {
        iTween.StopByName(gameObject, "TPBouncingFastForward");
    }

    void TacticalPauseButtonStartBounce()
    {
        TPBounceOutTacticalPause();
    }
    void TPBounceOutTacticalPause()
    {
        iTween.ValueTo(gameObject, m_aTPBounceOutTacticalPauseHash);
    }
    void TPBounceInTacticalPause()
    {
        iTween.ValueTo(gameObject, m_aTPBounceInTacticalPauseHash);
    }
    void TPBounceUpdateTacticalPause(float fValue)
    {
        TPBounceUpdate(m_oPauseButton, fValue);
    }
    /// <summary>
    /// Shared onupdate body for both bounces: a uniform scale taken from the tween value.
    /// </summary>
    void TPBounceUpdate(GameObject obj, float fValue)
    {
        obj.transform.localScale = new Vector3(fValue, fValue, fValue);
    }
    void TacticalPauseButtonStopBounce()
    {
        iTween.StopByName(gameObject, "TPBouncingTacticalPause");
    }
    #endregion

    void ActivatePause()
    {
        m_bAnimating = false;
    }

    /// <summary>
    /// Runs 0.6 s after HidePause. It unlocks input and reactivates the interface's children except
    /// tower selection and the final-wave canvas. It also restores the warning button's flag and
    /// hides the yellow bar during certain tutorial steps or on the last wave. Then it turns the
    /// pause overlay off and ends with Hide, which drops the Show-time subscriptions.
    /// </summary>
    void DeactivatePause()
    {
        // Desbloquear el juego
        m_bAnimating = false;

        // reactivar los objetos del canvas
        for (int i = 0; i < m_oInGameGUI.transform.childCount; ++i)
        {
            // Exceptuando los objetos containers de las plataformas y el finalWave teniendo que ser desactivada la animacion
            if (!m_oInGameGUI.transform.GetChild(i).gameObject.name.Equals("Ingame_TowerSelection")
                && !m_oInGameGUI.transform.GetChild(i).gameObject.name.Equals("Ingame_FinalWaveCanvas"))
            {
                m_oInGameGUI.transform.GetChild(i).gameObject.SetActive(true);
            }

            // Although it sits inside the loop, this takes effect only once, on the first child,
            // because it clears its own saved flag; it never runs if the interface has no
            // children.
            if(m_bNewEnemyButtonWasActiveBeforePause)
            {
                m_bNewEnemyButtonActive = true;
                m_bNewEnemyButtonWasActiveBeforePause = false;
            }
            // The yellow bar stays hidden in the tower-creation, tower-upgrade, special-element
            // and second-creation tutorial steps, and on the last wave.
            if (m_oInGameGUI.transform.GetChild(i).gameObject.name.Equals("Ingame_YellowBar"))
            {
                if (Singleton<InGameTutorial>.Instance.State == InGameTutorial.eTutorialState.TOWER_CREATION ||
                Singleton<InGameTutorial>.Instance.State == InGameTutorial.eTutorialState.TOWER_UPGRADE ||
                Singleton<InGameTutorial>.Instance.State == InGameTutorial.eTutorialState.SPECIAL_ELEMENT ||
                Singleton<InGameTutorial>.Instance.State == InGameTutorial.eTutorialState.TOWER_SECOND_CREATION ||
                Singleton<SpawnManager>.Instance.IsLastWave())
                {
                    m_oInGameGUI.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        // Ocultar la interfaz de pausa
        m_oPauseInterface.SetActive(false);

        // Ocultar la interfaz in-game
        Hide();
    }

    public void UpdateWaveLabel(int iWave)
    {
        // One-based progress: wave index 0 in a 10-wave level reads 1/10.
        m_oWaveLabel.text = string.Empty + (iWave + 1) + "/" + Singleton<LevelsManager>.Instance.GetNumOfWavesInLevel();
    }

    /// <summary>
    /// Plays the up clip on the audio image's parent, then flips SoundManager.SoundActive and the
    /// icon so they match.
    /// </summary>
    public void AudioOnOff()
    {
        StartCoroutine(WaitAndPlayAnim(m_kfMinDelay, m_oAudioImage.transform.parent.gameObject, m_ksButtonUp, false));
        if (Singleton<SoundManager>.Instance.SoundActive)
        {
            Singleton<SoundManager>.Instance.SoundActive = false;
            m_oAudioImage.BaseTexture = m_texAudioOff;
        }
        else
        {
            Singleton<SoundManager>.Instance.SoundActive = true;
            m_oAudioImage.BaseTexture = m_texAudioOn;
        }
    }

    /// <summary>
    /// Lives handler, also run once from Show. At 3 lives or fewer the heart pulse starts once, and
    /// the flag keeps repeated changes from stacking tweens; above 3 the flag clears and the loop
    /// ends after its current cycle. For example, 4 to 3 starts the pulse, 3 to 2 leaves it
    /// running, and a gain to 5 stops it.
    /// </summary>
    private void UpdatePlayerLivesLabel()
    {
        if (Singleton<PlayerBase>.Instance.CurrentPlayerLives <= 3)
        {
            if (!m_bDangerBouncingHeart)
            {
                m_bDangerBouncingHeart = true;
                DangerBouncingHeartOut();
            }
        }
        else
        {
            m_bDangerBouncingHeart = false;
        }

        m_oPlayerLifeLabel.text = string.Empty + Singleton<PlayerBase>.Instance.CurrentPlayerLives;
    }

}
