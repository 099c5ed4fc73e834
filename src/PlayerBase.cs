/*
 * Drives the central sleeping character and the player's life total. Update polls a mouse click or
 * single touch and raycasts it against the character's layer, which triggers a fart animation and
 * sound. CharacterAnimationFinished clears the touch state and returns the character to sleep,
 * sometimes snoring. Life changes go through the CurrentPlayerLives property, which raises
 * OnLivesChanged. A bounce and a pooled HeartAndLives popup show each change. Lives changes and
 * the disgusted and fart animations switch touch off until the next animation finishes, and the
 * match events reset all touch flags.
 */
using System;
using UnityEngine;

public class PlayerBase : Singleton<PlayerBase>
{
    private const string mk_sSleepAnim = "Sleep";
    private const string mk_sDisgustedAnim = "Disgusted";
    private const string mk_sFartAnim = "Fart";    

    protected static string m_sName = "PlayerCenter";

    private int m_iCurrentPlayerLives;    
    private AnimationManager m_oAnimationManager;
    [SerializeField]
    private sGUILabel m_oLivesLabel;
    [SerializeField]
    private float m_fBounceScale;
    [SerializeField]
    private float m_fBounceTime;
    public GameObject m_oSoulTarget;
    [SerializeField]
    private GameObject m_oHeartAndLives;
    [SerializeField]
    private GameObject m_oGUICamera;
    [SerializeField]
    private AudioClip[] m_aoSleepAudios;
    [SerializeField]
    private AudioClip[] m_oFartAudios;
    private bool m_bMatchStarted;
    private bool m_bMatchFinished;
    [SerializeField]
    private LayerMask m_oUbaldoLayer;
    private TimerUtils m_oPlayAnimAndSnoreTimer;
    private AudioSource m_oUbaldoAudioSource;
    private RandomUtils m_oRndUtils = new RandomUtils();
    /// <summary>
    /// Pool of two HeartAndLives popups built from m_oHeartAndLives.
    /// </summary>
    private Pool m_aoHeartAndLivesPool;
    private HeartAndLives m_oLastHeartAndLives;
    private bool m_bUbaldoTouched;
    private bool m_bUseMultiTouch;
    /// <summary>
    /// Set after a touch fires so a held finger or button does not fire again. Update clears it
    /// once all touches are lifted or the button is released.
    /// </summary>
    private bool m_bWaitMouseUp;
    private bool m_bUbaldoTouchEnabled = true;

    public event System.Action OnLivesChanged;

    void Start()
    {
        m_oRndUtils.SetRandomArray(m_oFartAudios.Length);
        m_aoHeartAndLivesPool = new Pool(m_oHeartAndLives, 2);
        // Calls GetNextElement once per pool slot and runs Init on each returned object, which
        // records its resting place and hides it.
        for (int i = 0; i < m_aoHeartAndLivesPool.Size; i++)
        {
            GameObject oHeartAndLivesInstance = m_aoHeartAndLivesPool.GetNextElement();
            oHeartAndLivesInstance.GetComponent<HeartAndLives>().Init();
        }

        // These platforms read Input.touches; all others read the left mouse button.
        m_bUseMultiTouch = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.BlackBerryPlayer;
    }
    void Update()
    {
        // Touch is ignored before MatchStarted, while paused, while a circle rotates, during the
        // touch animation and while touch is disabled.
        if (m_bMatchStarted && !GameManager.Instance.IsPaused() && !GameManager.Instance.IsPausedForCircleRotation())
        {
            if (m_bUbaldoTouchEnabled && (!m_bUbaldoTouched) && (!CirclesManager.Instance.IsAnyCircleRotating()))
            {
                if (m_bUseMultiTouch)
                {
                    // Only exactly one touch counts.
                    if (!m_bWaitMouseUp && Input.touchCount == 1)
                    {
                        // Detect Ubaldo Touch
                        CheckUbaldoTouch(Input.touches[0].position);                        
                    }
                    else if (m_bWaitMouseUp && Input.touchCount == 0)
                    {
                        // Some paths clear m_bUbaldoTouched but leave this flag set, so another
                        // touch only registers after every finger is lifted.
                        m_bWaitMouseUp = false;
                    }
                }
                else
                {
                    if (!m_bWaitMouseUp && Input.GetKeyDown("mouse 0"))
                    {
                        CheckUbaldoTouch(Input.mousePosition);                        
                    }
                    else if (m_bWaitMouseUp && Input.GetKeyUp("mouse 0"))
                    {
                        m_bWaitMouseUp = false;
                    }
                }
            }
        }
    }

    private void StartUbaldoTouch()
    {
        // If already touched return the fuck off
        if (m_bUbaldoTouched)
            return;

        // Set first so Update stops polling until CharacterAnimationFinished clears it.
        m_bUbaldoTouched = true;
        m_oAnimationManager.PlayAnimation(mk_sFartAnim);
        SoundManager.Instance.StopSound(m_oUbaldoAudioSource);
        int iRandom = m_oRndUtils.GetNextRandom();
        SoundManager.Instance.PlaySoundOneShot(m_oUbaldoAudioSource, m_oFartAudios[iRandom]);

        m_bWaitMouseUp = true;
    }

    private void CheckUbaldoTouch(Vector3 v3Pos)
    {
        // Create a ray from the screen point through to the camera
        Vector3 rayOriginPoint = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.nearClipPlane));
        // The ray runs from the near clip plane toward the far clip plane through the screen
        // point. Any hit on the character's layer within 100 units fires the touch.
        Vector3 rayFinalPoint = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.farClipPlane));
        Vector3 rayDirection = rayFinalPoint - rayOriginPoint;

        RaycastHit[] aoHits = Physics.RaycastAll(rayOriginPoint, rayDirection, 100f, m_oUbaldoLayer.value);
        if (aoHits.Length > 0)
        {
            StartUbaldoTouch();
        }
    }
    void OnEnable()
    {
        // Register to game manager events to pause/resume character movement
        GameManager.Instance.OnMatchStarted += MatchStarted;
        GameManager.Instance.OnMatchFinished += MatchFinished;
        GameManager.Instance.OnRestartMatch += RestartMatch; 

        // The manager is only fetched in GetReferences or PlayAnimAndSnore, so on an early enable
        // it is null and PlayAnimAndSnore subscribes instead.
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.OnAnimFinished += CharacterAnimationFinished;
        }       
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnMatchStarted -= MatchStarted;
            GameManager.Instance.OnMatchFinished -= MatchFinished;
            GameManager.Instance.OnRestartMatch -= RestartMatch;
        }

        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.OnAnimFinished -= CharacterAnimationFinished;
        }
    }

    public void WaitBeforePlayAnimAndSnore()
    {
        // GetReferences adds the timer, so FinishWaitingBeforPlayAnimAndSnore needs this call to
        // have run first.
        GetReferences();
        
        m_oPlayAnimAndSnoreTimer.Start(0.5f,PlayAnimAndSnore,true);
    }

    private void GetReferences()
    {
        m_oAnimationManager = this.gameObject.GetComponent<AnimationManager>();
        m_oUbaldoAudioSource = this.gameObject.GetComponent<AudioSource>();
        m_oPlayAnimAndSnoreTimer = this.gameObject.AddComponent<TimerUtils>();
    }

    public void FinishWaitingBeforPlayAnimAndSnore()
    {
        // Stop the timer
        m_oPlayAnimAndSnoreTimer.FinishTimer();
    }
    public void PlayAnimAndSnore()
    {
        if (m_oAnimationManager == null)
        {
            m_oAnimationManager = this.gameObject.GetComponent<AnimationManager>();
        }
        if (m_oUbaldoAudioSource == null)
        {
            m_oUbaldoAudioSource = this.gameObject.GetComponent<AudioSource>();
        }        
        m_oAnimationManager.OnAnimFinished += CharacterAnimationFinished;
        m_oAnimationManager.PlayAnimation(mk_sSleepAnim);

        // Play random snore sound effect
        int iRandom = UnityEngine.Random.Range(0,m_aoSleepAudios.Length);        
        // Random.Range with int bounds excludes the upper bound, so the index stays inside
        // m_aoSleepAudios, which needs at least one clip.
        SoundManager.Instance.PlaySound(m_oUbaldoAudioSource, m_aoSleepAudios[iRandom]);
    }

    /// <summary>
    /// Handles the manager's finish event. It clears the touch state, re-enables touch and puts the
    /// character back to sleep.
    /// </summary>
    private void CharacterAnimationFinished()
    {
        if (m_bUbaldoTouched)
        {
            m_bUbaldoTouched = false;
            m_bWaitMouseUp = false;
        }

        // Enable Ubaldo audio touch again
        m_bUbaldoTouchEnabled = true;

        // Force character to go to sleep
        m_oAnimationManager.PlayAnimation(mk_sSleepAnim,true);
        // Snore sounds effect, only half of the time in the middle of the match        
        if (!GameManager.Instance.IsPaused() && !m_bMatchFinished && (!m_bMatchStarted || UnityEngine.Random.value > 0.5f))
        {
            // Play random snore sound effect
            int iRandom = UnityEngine.Random.Range(0, m_aoSleepAudios.Length);
            // Before the match starts the snore always plays. During the match it plays only when
            // Random.value exceeds 0.5, about half the time, and never while paused or after the
            // match has finished.
            SoundManager.Instance.PlaySound(m_oUbaldoAudioSource,m_aoSleepAudios[iRandom]);            
        }
    }

    private void MatchStarted()
    {
        m_bMatchStarted = true;
        m_bMatchFinished = false;

        m_bUbaldoTouched = false;
        m_bWaitMouseUp = false;
        m_bUbaldoTouchEnabled = true;
    }

    /// <summary>
    /// m_bMatchStarted stays true here, so Update keeps polling touches after the match ends until
    /// RestartMatch clears it.
    /// </summary>
    private void MatchFinished()
    {
        m_bMatchFinished = true;
        
        m_bUbaldoTouched = false;
        m_bWaitMouseUp = false;
        m_bUbaldoTouchEnabled = true;
    }
    private void RestartMatch()
    {
        m_bMatchStarted = false;
        m_bMatchFinished = false;
        
        m_bUbaldoTouched = false;
        m_bWaitMouseUp = false;
        m_bUbaldoTouchEnabled = true;
    }


    public void ChangeNumberPlayerLives(int iChangeLives)
    {
        ChangeNumberPlayerLives(iChangeLives, true);
    }
    public void ChangeNumberPlayerLives(int iChangeLives, bool bShowChange)
    {

        // The touch animation is cut off and its end handled at once. CharacterAnimationFinished
        // then sees the flag already cleared, so m_bWaitMouseUp is left as it was.
        if (m_bUbaldoTouched)
        {
            m_bUbaldoTouched = false;
            GetComponent<Animation>().Stop();
            CharacterAnimationFinished();
        }

        // Disable touch, so we cant start the sleep and reenable animation
        m_bUbaldoTouchEnabled = false;

        // Touch is switched off after CharacterAnimationFinished has switched it on, so it stays
        // off until the next animation ends. The property raises OnLivesChanged only when the
        // total changes, so a change of 0 fires nothing.
        CurrentPlayerLives += iChangeLives;

        if (bShowChange)
        {
            DisplayHearthAndLives(iChangeLives);            
        }
    }

    public void DisplayHearthAndLives(int iChangeLives)
    {
        if (iChangeLives != 0)
        {
            // A popup still collecting (bLosingLives) takes the change, so two quick losses of 1
            // show a single "-2". Otherwise the next pooled popup is activated.
            if (m_oLastHeartAndLives == null || !m_oLastHeartAndLives.bLosingLives)
            {
                GameObject oHeartAndLivesInstance = m_aoHeartAndLivesPool.GetNextElement();
                oHeartAndLivesInstance.SetActive(true);
                m_oLastHeartAndLives = oHeartAndLivesInstance.GetComponent<HeartAndLives>();
            }
            m_oLastHeartAndLives.PlayLoseLifeAnimation(iChangeLives);
        }

        // The lives label bounces even when the change is 0.
        LifeBounceOut();
    }

    private void LifeBounceOut()
    {
        // Tweens from 1 to m_fBounceScale, then LifeBounceIn tweens back to 1, and
        // LifeBounceUpdate applies each value as the label's uniform scale.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", m_fBounceScale,
            "time", m_fBounceTime,
            "ignoretimescale", true,
            "onupdate", "LifeBounceUpdate",
            "onupdatetarget", this.gameObject,
            "oncomplete", "LifeBounceIn",
            "oncompletetarget", this.gameObject));
    }
    private void LifeBounceIn()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", m_fBounceScale, "to", 1.0f,
            "time", m_fBounceTime,
            "ignoretimescale", true,
            "onupdate", "LifeBounceUpdate",
            "onupdatetarget", this.gameObject));
    }
    private void LifeBounceUpdate(float fValue)
    {
        m_oLivesLabel.transform.localScale = new Vector3(fValue, fValue, fValue);
    }
    public void DisgustedAnimation(int iIndex)
    {
        // Skipped while this variant, for example "Disgusted2" for index 2, is already playing, so
        // repeated calls do not restart it.
        if (!m_oAnimationManager.IsPlayingAnimation(mk_sDisgustedAnim + iIndex))
        {
            if (m_bUbaldoTouched)
            {
                m_bUbaldoTouched = false;
                GetComponent<Animation>().Stop();
            }

            m_oAnimationManager.StopAnimation();
            
            m_oAnimationManager.PlayAnimation(mk_sDisgustedAnim + iIndex);
            // Disable touch, so we cant start the sleep and reenable animation
            m_bUbaldoTouchEnabled = false;
        }
    }
    public void FartAnimation()
    {
        if (m_bUbaldoTouched)
        {
            m_bUbaldoTouched = false;
            GetComponent<Animation>().Stop();
        }

        // Disable touch, so we cant start the sleep and reenable animation
        m_bUbaldoTouchEnabled = false;

        m_oAnimationManager.PlayAnimation(mk_sFartAnim);
    }

    #region GET&SET
    public int CurrentPlayerLives
    {
        get { return m_iCurrentPlayerLives; }
        set 
        {
            // Equal values are ignored, so listeners hear only real changes.
            if (value != m_iCurrentPlayerLives)
            {
                m_iCurrentPlayerLives = value;
                if (OnLivesChanged != null)
                {
                    OnLivesChanged.Invoke();
                }
            }
        }
    }
    public AudioSource UbaldoAudioSource
    {
        get { return m_oUbaldoAudioSource; }
    }
    #endregion
}
