/*
 * Runs the end-of-level screen. When Show is called after SetEndLevelReward, a won level reveals
 * one to three stars based on the ratio of remaining lives to the level's starting lives. It then
 * counts the life, combo and coin rewards into one running total. A lost level goes straight to
 * the game-over layout. The reveal is a chain of timer callbacks from star to star into
 * StartScoreUpdate, followed by a per-frame phase machine in FinalScoreAnim whose last phase calls
 * ShowFinalButtons. Best stars, best per-level score and the overall total are kept in
 * PlayerPrefs. Sound-effect handles held in int fields use -1 for none, so StopAllSFX can cancel
 * whatever is still playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;

/// <summary>
/// Setup needs at least three AudioSources on this object and at least three entries in
/// m_aoFinalScoreStars, m_aoStarHighLight and m_atexScore, since those indices are used directly.
/// </summary>
public class FinalMenu : MonoBehaviour
{
    /// <summary>
    /// Prefix for the per-level best star count; the level index is appended, so level 5 reads
    /// "kLevelStars5".
    /// </summary>
    public static string m_ksLevelStarsTitle = "kLevelStars";
    /// <summary>
    /// Prefix for the per-level best reward total, keyed the same way as the star count.
    /// </summary>
    public static string m_ksLevelScore = "kScoreForLevel_";
    /// <summary>
    /// Sum of every level's best total; CheckNewScore keeps it equal to that sum by swapping a
    /// level's old best for its new one.
    /// </summary>
    public static string m_ksTotalGameScore = "kTotalGameScore";

    [SerializeField] GameObject m_oFinalMenu = null;

	[SerializeField] BackgroundInGame m_oBackgroundInGame = null;
	[SerializeField] private GameObject m_oUbaldo = null;
	[SerializeField] private GameObject m_oFBShareButton = null;
	[SerializeField] private GameObject m_oTwitterShareButton = null;
	[SerializeField] private sGUILabel m_oFinalFuelReward = null;
	[SerializeField] private sGUIImage m_oFinalScoreImage = null;
	[SerializeField] private GameObject m_oGameOverImage = null;
    [SerializeField] private GameObject m_oGameOverFace = null;

    [SerializeField] GameObject m_oNextButton = null;
    [SerializeField] GameObject m_oReplayButton = null;
    [SerializeField] GameObject m_oMenuButton = null;
    [SerializeField] bool m_bAmazon = false;

    [SerializeField] GameObject[] m_aoFinalButtons = null;
    [SerializeField] GameObject[] m_aoWinButtons = null;
    [SerializeField] GameObject[] m_aoLoseButtons = null;

    [SerializeField] UnityEngine.Texture[] m_atexScore = null;

    [SerializeField] GameObject[] m_oFinalGameOverObjects = null;
    [SerializeField] GameObject[] m_aoFinalObjToHideForGameOver = null;
    [SerializeField] GameObject[] m_aoFinalScoreStars = null;
    [SerializeField] GameObject[] m_aoFinalEmptyScoreStars = null;
    // TO INDEX USE LEVEL / 4 (ONE ENTRY PER WORLD)
    [SerializeField] string[] m_atexFinalEmptyScoreStars = null;
    /// <summary>
    /// Set after the first texture load in SetEndLevelReward's sibling SetEmptyStarTexture, which
    /// skips its body from then on.
    /// </summary>
    bool m_bEmptyStarTextureLoaded = false;
    [SerializeField] string m_sFinalJingleName = null;
    [SerializeField] string m_sPerfectJingleName = null;
    /// <summary>
    /// Together with m_fTimeToShowNewElement, this sets the pause between reward phases and the
    /// fuel-rain SFX timer; with the defaults, the pause is 0.66 + (0.66 - 0.5) = 0.82 s.
    /// </summary>
    [SerializeField] float m_fTimeScaleBounce = 0.66f;
    /// <summary>
    /// Delay between stars, and the target duration of each reward count-up, because the count rate
    /// is the reward divided by this value.
    /// </summary>
    [SerializeField] float m_fTimeToShowNewElement = 0.5f;

    [SerializeField] AudioClip[] m_aoStarHighLight = null;
    [SerializeField] AudioClip m_oPillsFalling = null;
    [SerializeField] AudioClip m_oIconLife = null;
    [SerializeField] AudioClip m_oIconEnemyCombo = null;
    [SerializeField] AudioClip m_oIconCoins = null;
    [SerializeField] AudioClip m_oScoreIncrease = null;
    [SerializeField] AudioClip m_oScoreIncreaseStop = null;
    [SerializeField] GameObject m_oFinalWatchReplayButton = null;

    [SerializeField] string[] m_asWorldFBNames = null;

    /// <summary>
    /// Count-up speed of the score label in points per second; each reward phase overwrites it so
    /// that its reward takes about m_fTimeToShowNewElement seconds to count.
    /// </summary>
    int m_iIncPerSecond = 400;

	private AudioSource m_oAudioSourcePillsFalling = null;
    private AudioSource m_oAudioSourceScoreIncrease = null;
    private AudioSource m_oAudioSourceFinalJingle = null;
    private AudioClip m_oFinalJingle = null;
    private AudioClip m_oPerfectMatchJingle = null;

    /// <summary>
    /// Handles returned by SFXManager.Play; -1 means nothing is playing, which is the value
    /// StopAllSFX tests before stopping.
    /// </summary>
    int m_iStarAppear_0 = -1;
    int m_iStarAppear_1 = -1;
    int m_iStarAppear_2 = -1;
    int m_iStarLoop_0 = -1;
    int m_iStarLoop_1 = -1;
    int m_iStarLoop_2 = -1;
    int m_iFuelRain = -1;
    int m_iLivesReward = -1;
    int m_iCoinsReward = -1;
    int m_iCombosReward = -1;
    int m_iScoreMenu = -1;

    /// <summary>
    /// Reward breakdown for the finished level, supplied by SetEndLevelReward; it must be set
    /// before Show, because scoring and the reveal read it unguarded.
    /// </summary>
    EndLevelReward m_oEndLevelReward = null;

    /// <summary>
    /// Drives the star-to-star and star-to-score steps; m_oSFXTimer separately schedules the end of
    /// the pills sound.
    /// </summary>
    TimerUtils m_oTimer = null;
    TimerUtils m_oSFXTimer = null;
    /// <summary>
    /// One timer per star, each starting that star's loop sound a fixed delay after it appears;
    /// ResetFinalMenuGUI discards them.
    /// </summary>
    TimerUtils[] m_aoStarTimers = null;

    /// <summary>
    /// Star count for this finish, set in StartLoop and read afterwards by CheckRateThisApp.
    /// </summary>
    int m_iCurrentStars = 0;

    const float m_kfTimeOffsetafter = 0.2f;
    const float m_kfTimeStartStarLoop = 0.8f;
    const string m_ksEatingInAnim = "EatingIn";
    const string m_ksEatingOutAnim = "EatingOut";
    const string m_ksEatingLoopAnim = "EatingLoop";
    const string m_ksFuelAnim = "Fueling";
    const string m_ksStarAnim = "GUI_FI_Star_Appear";
    const string m_ksFinalScoreAnim = "GUI_FI_ScoreImage";
    
    /// <summary>
    /// The label climbs from m_iCurrentShowedScore toward m_iTargetScoreToShow, and each reward
    /// phase raises the target by its own reward, so the label shows a running total.
    /// </summary>
    int m_iCurrentShowedScore = 0;
    int m_iTargetScoreToShow = 0;
    // 0 -> Lifes || 1 -> Combos || 2 -> Coins ; -1 If just finished
    int m_iCurrentScoreUpdating = -1;
    /// <summary>
    /// Pause left before the next reward phase starts, counted down in unscaled seconds by
    /// FinalScoreAnim.
    /// </summary>
    float m_fTimeBeforeShowNextScore = 0.0f;

    const int mk_iLevelsPerWorld = 4;

    /// <summary>
    /// The two button slots: lower is where the replay button starts, upper is where the next
    /// button starts; the replay button moves to the upper slot on game over and on a world's last
    /// level.
    /// </summary>
    Vector3 m_v3UpperPosition = Vector3.zero;
    Vector3 m_v3LowerPosition = Vector3.zero;
    Vector3 m_v3UpperScale = Vector3.zero;
    Vector3 m_v3LowerScale = Vector3.zero;

    const string mk_sAdjustLevelEnd = "ADJUST_EVENT_TOKEN";

    const string m_ksButtonIn = "GUI_Button_In";
    const string m_ksButtonUp = "GUI_Button_Up";
    const string m_ksButtonOut = "GUI_Button_Out";
    const string m_ksButtonScale = "Button_Scale";

    const string m_ksGameOverImageIn = "GUI_FI_GameOverImage_In";
    const string m_ksGameOverImageOut = "GUI_FI_GameOverImage_Out";
    const string m_ksGameOverFaceIn = "GUI_FI_GameOverFace_In";
    const string m_ksGameOverFaceOut = "GUI_FI_GameOverFace_Out";

    const string m_ksCommonFaceIn = "CommonFace_SM_In";
    const string m_ksCommonFaceIdle = "CommonFace_SM_idle";
    const string m_ksCommonFaceSmiling = "CommonFace_SM_smiling";

    const float m_kfMinDelay = 0.0f;
    const float m_kfMaxDelay = 0.5f;

    const float m_kfInOutAnimLength = 0.6f;

    const int m_kiRateThisAppCountNeeded = 2;
    const string m_ksRateThisAppCounter = "RateThisAppCounter";
    const string m_ksTitleAdviceReview = "ADV_REVIEW_TITLE";
    const string m_ksMessageAdviceReview = "ADV_REVIEW_MESSAGE";
    const string m_ksRemindMeLaterReview = "ADV_REVIEW_REMIND_LATER";
    const string m_ksDontAskAgainReview = "ADV_REVIEW_DONT_ASK_AGAIN";
    const string m_ksRateItReview = "ADV_REVIEW_RATE_IT";

    const string m_ksShareScore = "SHARE_SCORE";

    private void OnEnable()
    {
        // Both subscriptions are undone in OnDisable, so a disabled menu reacts to neither
        // restarts nor level selection.
        GameManager.Instance.OnRestartMatch += RestartMatch;
        LevelsManager.Instance.OnLevelSelected += SetEmptyStarTexture;
    }

    private void OnDisable()
    {
        // Unsubscribes only when each manager reports itself available, so disabling during
        // teardown does not reach through a missing Instance.
        if (GameManager.IsAvailable)
            GameManager.Instance.OnRestartMatch -= RestartMatch;
        if (LevelsManager.IsAvailable)
            LevelsManager.Instance.OnLevelSelected -= SetEmptyStarTexture;
    }

    void OnDestroy()
    {
        m_oAudioSourcePillsFalling = null;
        m_oAudioSourceScoreIncrease = null;
        m_oAudioSourceFinalJingle = null;
    }
	
	void Start () 
	{
		// Takes the slot positions from the buttons' placement in the scene before anything moves
		// them.
		m_v3LowerPosition = m_oReplayButton.transform.position;
		m_v3LowerScale = m_oReplayButton.transform.localScale;

        m_v3UpperPosition = m_oNextButton.transform.position;
        m_v3UpperScale = m_oNextButton.transform.localScale;

        // Timers are created here and not in Awake, so ResetFinalMenuGUI, which discards star
        // timers, must not run before Start.
        m_oTimer = gameObject.AddComponent<TimerUtils>();
        m_oSFXTimer = gameObject.AddComponent<TimerUtils>();
        m_aoStarTimers = new TimerUtils[m_aoFinalScoreStars.Length];
        for (int iIter = 0; iIter < m_aoFinalScoreStars.Length; ++iIter)
        {
            m_aoStarTimers[iIter] = gameObject.AddComponent<TimerUtils>();
        }

        m_oFinalFuelReward.gameObject.SetActive(false);
        m_oFinalScoreImage.gameObject.SetActive(false);
		if (!EveryPlayManager.Instance.IsEveryPlayAvailable)
		{
			m_oFinalWatchReplayButton.SetActive(false);
		}

        // The three sources are taken by component order: first pills falling, second score
        // increase, third final jingle.
        AudioSource[] oAudioSources = gameObject.GetComponents<AudioSource>();
        m_oAudioSourcePillsFalling = oAudioSources[0];
        m_oAudioSourceScoreIncrease = oAudioSources[1];
        m_oAudioSourceFinalJingle = oAudioSources[2];

		// Clears any leftover state before the menu object is hidden until Show.
		ResetFinalMenuGUI();

		m_oFinalMenu.SetActive(false);
	}

    void Update()
    {
        // The reward label is active only from StartScoreUpdate until ResetFinalMenuGUI, so
        // FinalScoreAnim runs only during and after the reward count; it does nothing once the
        // phase returns to -1.
        if (m_oFinalFuelReward.gameObject.activeInHierarchy)
        {
            FinalScoreAnim();
        }
    }

    /// <summary>
    /// Called on level selection; the world index is the level divided by 4, so level 9 uses entry
    /// 2.
    /// </summary>
    void SetEmptyStarTexture()
    {
        // Once the flag is set, later selections keep the texture that was loaded first.
        if (!m_bEmptyStarTextureLoaded)
        {
            for (int iIter = 0; iIter < m_aoFinalEmptyScoreStars.Length; ++iIter)
            {
                sGUIImage oSGUIImage = m_aoFinalEmptyScoreStars[iIter].GetComponent<sGUIImage>();                
                oSGUIImage.BaseTexture = Resources.Load(m_atexFinalEmptyScoreStars[LevelsManager.Instance.GetCurrentLevel() / mk_iLevelsPerWorld]) as UnityEngine.Texture;
            }
            m_bEmptyStarTextureLoaded = true;
        }
    }

    public void Show()
    {
		m_oBackgroundInGame.Show();

        // Resets the reward phase so Update does nothing until the reveal reaches
        // StartScoreUpdate.
        m_iCurrentScoreUpdating = -1;
        m_oFinalMenu.SetActive(true);

        // Remaining lives decide win or loss; a win runs the star and score reveal, and a loss
        // shows the lose buttons and the game-over art at once.
        if (PlayerBase.Instance.CurrentPlayerLives > 0)
		{
			// Puts the replay button back in its lower slot, since an earlier game over may have
			// moved it up.
			m_oReplayButton.transform.position = m_v3LowerPosition;
			m_oReplayButton.transform.localScale = m_v3LowerScale;

			HideFinalButtons();
			SyncronizeFinalAnim();
			CheckNewScore();
        }
		else
		{
			ShowFinalButtons();
            GameOver();
		}

        // Collects per-level stats as string pairs; the time is minutes and seconds without
        // padding, so a GameTimer of 125.7 gives "2:5".
        Dictionary<string, string> oFlurryParams = new Dictionary<string, string>();
        oFlurryParams.Add("LevelID", "" + LevelsManager.Instance.GetCurrentLevel());
        int iMinutes = (int)GameManager.Instance.GameTimer / 60;
        int iSecons = (int)GameManager.Instance.GameTimer - iMinutes * 60;
        oFlurryParams.Add("TimeElapsed", "" + iMinutes + ":" + iSecons);

        oFlurryParams.Add("LastWave", "" + SpawnManager.Instance.GetLastWave());
        
        oFlurryParams.Add("Level passed", (PlayerBase.Instance.CurrentPlayerLives > 0) ? "true" : "false");
        oFlurryParams.Add("Level attempts", "" + GameManager.Instance.LevelAttempts);

        oFlurryParams.Add("Used Towers", TowerManager.Instance.GetUsedTowerInLevel());
        oFlurryParams.Add("Used Powers", PowerUpManager.Instance.GetUsedPowerUpsList());
    }

    void CheckNewScore()
    {
        // The level's score is the plain sum of the three rewards, the same figure the shares
        // post.
        int iLevelTotalScore = m_oEndLevelReward.GetLifeReward() + m_oEndLevelReward.GetCoinsReward() + m_oEndLevelReward.GetComboReward();
        int iCurrentSavedLevelScore = PlayerPrefs.GetInt(m_ksLevelScore + LevelsManager.Instance.GetCurrentLevel(), 0);
        // Only a strictly higher score is stored; the total then swaps the old best for the new
        // one, so an old best of 300, a new 450 and a total of 1000 give 1150, which is reported
        // to the leaderboard.
        if (iLevelTotalScore > iCurrentSavedLevelScore)
        {
            int iTotalGameScore = PlayerPrefs.GetInt(m_ksTotalGameScore, 0);
            iTotalGameScore -= iCurrentSavedLevelScore;
            iTotalGameScore += iLevelTotalScore;
            PlayerPrefs.SetInt(m_ksLevelScore + LevelsManager.Instance.GetCurrentLevel(), iLevelTotalScore);
            PlayerPrefs.SetInt(m_ksTotalGameScore, iTotalGameScore);
            PlayerPrefs.Save();
            AchievementManager.ReportScoreOnLeaderboard(iTotalGameScore);
        }
    }

    /// <summary>
    /// StartLoop must run before CheckRateThisApp, because it sets m_iCurrentStars, which the
    /// rating check reads.
    /// </summary>
    void SyncronizeFinalAnim()
    {
        m_oUbaldo.SetActive(true);
        PlayAnimation(m_oUbaldo, m_ksCommonFaceIn, true);
        // After the face's intro clip, the face loops a smiling clip while m_iFuelRain holds a
        // handle, then settles on idle.
        StartCoroutine(Wait(m_oUbaldo.GetComponent<Animation>().GetClip(m_ksCommonFaceIn).length, new System.Action(CheckFuelRainStopped)));
        StartLoop();

        CheckRateThisApp();
    }

	/// <summary>
	/// Reschedules itself after each smiling clip until the fuel-rain handle returns to -1.
	/// </summary>
	void CheckFuelRainStopped()
	{
		if (m_iFuelRain != -1)
		{
			PlayAnimation(m_oUbaldo, m_ksCommonFaceSmiling, true);
            StartCoroutine(Wait(m_oUbaldo.GetComponent<Animation>().GetClip(m_ksCommonFaceSmiling).length, new System.Action(CheckFuelRainStopped)));
		}
        else
        {
            PlayAnimation(m_oUbaldo, m_ksCommonFaceIdle, true);
        }
	}

    /// <summary>
    /// UpdateFinalLabels starts the star chain; the rest of this method only times the
    /// pills-falling sound.
    /// </summary>
    void StartLoop()
    {
        UpdateFinalLabels();

        m_iCurrentStars = 0;
        // Thresholds: all lives kept gives 3 stars, at least half gives 2, and anything else gives
        // 1; for example, 3 of 5 lives is 0.6, giving 2.
        float fLifesPercent = (float)PlayerBase.Instance.CurrentPlayerLives / (float)LevelsManager.Instance.GetLevelLives();
		if (fLifesPercent >= 1.0f)
		{
            m_iCurrentStars = 3;            
		}
		else if (fLifesPercent >= 0.5f)
		{
			m_iCurrentStars = 2;
		}
		else
		{
			m_iCurrentStars = 1;
		}

        // Counts the rewards that will get their own count-up phase.
        int iScores = 0;
        if (m_oEndLevelReward.GetCoinsReward() != 0)
        {
            ++iScores;
        }
        if (m_oEndLevelReward.GetComboReward() != 0)
        {
            ++iScores;
        }
        if (m_oEndLevelReward.GetLifeReward() != 0)
        {
            ++iScores;
        }

        // Estimates the reveal length: one slot per star and per reward, plus the bounce overrun
        // for each reward. With the defaults, 3 stars and 3 rewards give floor(6 × 0.5 + 3 × 0.32)
        // = floor(3.96) = 3, and the stop fires 1.1 s earlier, at 1.9 s.
        float fSFXTime = Mathf.Floor((m_iCurrentStars + iScores) * m_fTimeToShowNewElement +  (iScores * (2.0f * (m_fTimeScaleBounce - m_fTimeToShowNewElement))));
        SoundManager.Instance.PlaySoundOneShot(m_oPillsFalling);
        m_oSFXTimer.Start(fSFXTime - 1.0f - 0.1f, new System.Action(StopFuelRainSFX));
    }

    void CheckRateThisApp()
    {
        // Only finishes with 2 or more stars count; the counter is stored, and on reaching 2 the
        // review prompt shows and the counter resets, so every second qualifying finish asks once.
        if (m_iCurrentStars >= 2)
        {
            int iCurrentCounter = PlayerPrefs.GetInt(m_ksRateThisAppCounter, 0);
            ++iCurrentCounter;
            if (iCurrentCounter >= m_kiRateThisAppCountNeeded)
            {
                EtceteraCalls.Instance.SetReviewButtons(Language.Get(m_ksRemindMeLaterReview, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksDontAskAgainReview, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksRateItReview, GameManager.sk_sTUTADV_SHEET));                
                EtceteraCalls.Instance.AskForReview(Language.Get(m_ksTitleAdviceReview, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksMessageAdviceReview, GameManager.sk_sTUTADV_SHEET));                
                iCurrentCounter = 0;
            }
            PlayerPrefs.SetInt(m_ksRateThisAppCounter, iCurrentCounter);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Differs from StopFuelRainSFXNow only in passing false as the last SFXManager.Stop argument.
    /// </summary>
    void StopFuelRainSFX()
    {
        if (m_iFuelRain != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.GUI_FUELRAIN, m_iFuelRain, false);
            m_iFuelRain = -1;
        }
        StopPillsSound();
    }

    void StopFuelRainSFXNow()
    {
        if (m_iFuelRain != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.GUI_FUELRAIN, m_iFuelRain, true);
            m_iFuelRain = -1;
        }
		m_oAudioSourcePillsFalling.Stop();
    }

    void StopPillsSound()
    {
        m_oAudioSourcePillsFalling.Stop();
    }
	
	public void Hide()
	{
        // Stopping coroutines cancels pending Wait and WaitAndPlayAnim callbacks, such as the
        // delayed Activate or the face loop; TimerUtils timers are separate components and are not
        // touched here.
        StopAllCoroutines();
		m_oFinalMenu.SetActive(false);
	}

    public void SetEndLevelReward(EndLevelReward oEndLevelReward)
    {
        m_oEndLevelReward = oEndLevelReward;
    }

    /// <summary>
    /// Runs on GameManager's restart event: it cuts the delayed callbacks, stops the face and all
    /// its children, and silences the jingle.
    /// </summary>
    void RestartMatch()
    {
        StopAllCoroutines();
        StopAnimation(m_oUbaldo, true);
        m_oAudioSourceFinalJingle.Stop();
    }

    /// <summary>
    /// Registered as a finish callback when star 0 appears; it unregisters itself and clears the
    /// handle, so StopAllSFX will not stop an effect that has already ended.
    /// </summary>
    void RestoreIndexSFXStarAppear_0()
    {
        SFXManager.Instance.DeregisterFXFinish(SFXEnum.STAR_APPEAR_0, m_iStarAppear_0, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_0));
        m_iStarAppear_0 = -1;
    }

    void RestoreIndexSFXStarAppear_1()
    {
        SFXManager.Instance.DeregisterFXFinish(SFXEnum.STAR_APPEAR_1, m_iStarAppear_1, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_1));
        m_iStarAppear_1 = -1;
    }

    void RestoreIndexSFXStarAppear_2()
    {
        SFXManager.Instance.DeregisterFXFinish(SFXEnum.STAR_APPEAR_2, m_iStarAppear_2, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_2));
        m_iStarAppear_2 = -1;
    }

    void StopAllSFX()
    {
        // Stops every tracked effect immediately and returns each handle to -1, so it is harmless
        // to call with nothing playing.
        StopFuelRainSFXNow();

        if (m_iStarAppear_0 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_APPEAR_0, m_iStarAppear_0, true);
            RestoreIndexSFXStarAppear_0();
        }
        if (m_iStarAppear_1 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_APPEAR_1, m_iStarAppear_1, true);
            RestoreIndexSFXStarAppear_1();
        }
        if (m_iStarAppear_2 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_APPEAR_2, m_iStarAppear_2, true);
            RestoreIndexSFXStarAppear_2();
        }

        if (m_iStarLoop_0 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_LOOP, m_iStarLoop_0, true);
            m_iStarLoop_0 = -1;
        }
        if (m_iStarLoop_1 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_LOOP, m_iStarLoop_1, true);
            m_iStarLoop_1 = -1;
        }
        if (m_iStarLoop_2 != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.STAR_LOOP, m_iStarLoop_2, true);
            m_iStarLoop_2 = -1;
        }

        if (m_iCoinsReward != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.REWARD_APPEAR, m_iCoinsReward, true);
            m_iCoinsReward = -1;
        }
        if (m_iCombosReward != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.REWARD_APPEAR, m_iCombosReward, true);
            m_iCombosReward = -1;
        }
        if (m_iLivesReward != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.REWARD_APPEAR, m_iLivesReward, true);
            m_iLivesReward = -1;
        }
        if (m_iScoreMenu != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.SCORE_MENU_GOAL, m_iScoreMenu, true);
            m_iScoreMenu = -1;
        }
    }
	
	/// <summary>
	/// Returns the menu to its pre-show state: hidden game-over objects are restored, and the
	/// reward label, game-over objects, buttons and stars are hidden. Hiding the label also stops
	/// Update from driving FinalScoreAnim.
	/// </summary>
	public void ResetFinalMenuGUI()
    {
		StopAllSFX();

        for (uint uiIter = 0; uiIter < m_aoFinalObjToHideForGameOver.Length; uiIter++)
        {
            m_aoFinalObjToHideForGameOver[uiIter].gameObject.SetActive(true);
        }

        m_oFinalFuelReward.gameObject.SetActive(false);
        m_oFinalScoreImage.gameObject.SetActive(false);

        for (uint uiIter = 0; uiIter < m_oFinalGameOverObjects.Length; uiIter++)
        {
            m_oFinalGameOverObjects[uiIter].SetActive(false);
        }

        for (uint uiIter = 0; uiIter < m_aoFinalButtons.Length; uiIter++)
        {
            m_aoFinalButtons[uiIter].gameObject.SetActive(false);
        }

        for (uint uiIter = 0; uiIter < m_aoFinalScoreStars.Length; uiIter++)
        {
            m_aoFinalScoreStars[uiIter].gameObject.SetActive(false);

            // Discarding stops any pending star-loop start from firing after the reset.
            m_aoStarTimers[uiIter].Discard();
        }
		m_oAudioSourcePillsFalling.Stop();                
    }

	public void ShowEveryPlayReplay()
	{
		EveryPlayManager.Instance.PlayLastVideo();
		m_oFinalWatchReplayButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}

    public void FBShareBUttonPressed()
    {
        // The share runs after the button's in/out animation length, so the press animation plays
        // first.
        StartCoroutine(Wait(m_kfInOutAnimLength, new System.Action(FBShare)));
		if (m_oFBShareButton.GetComponent<Animation>() != null && m_oFBShareButton.GetComponent<Animation>().GetClip(m_ksButtonUp))
			m_oFBShareButton.GetComponent<Animation>().Play(m_ksButtonUp);
    }

	public void TwitterShareBUttonPressed()
	{
		StartCoroutine(Wait(m_kfInOutAnimLength, new System.Action(TwitterShare)));
		if (m_oTwitterShareButton.GetComponent<Animation>() != null && m_oTwitterShareButton.GetComponent<Animation>().GetClip(m_ksButtonUp))
			m_oTwitterShareButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}

	/// <summary>
	/// On a successful login, FBShare is called again; this time it takes the posting branch.
	/// </summary>
	private void LoginCallback(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled by Player");
		}
		else
		{
			FBShare();          
		}
	}

    void FBShare()
    {             
        if (!FB.IsLoggedIn)
        {
            // Logging in is asynchronous; LoginCallback finishes the share.
            FB.Login("user_games_activity, publish_actions", LoginCallback);          
        }
        else
        {

            // World and sublevel are 1-based, with 4 levels per world; level 6 becomes world 2,
            // sublevel 3.
            int iWorld = LevelsManager.Instance.GetCurrentLevel() / mk_iLevelsPerWorld + 1;
            int iSubLevel = LevelsManager.Instance.GetCurrentLevel() % mk_iLevelsPerWorld + 1;
            int iScore = m_oEndLevelReward.GetLifeReward() + m_oEndLevelReward.GetCoinsReward() + m_oEndLevelReward.GetComboReward();
            FacebookCalls.PostLevelScore(iWorld, iSubLevel, "" + iScore);
        }
    }

	void TwitterShare()
	{
		// When not logged in, this call only starts the login and does not compose a tweet.
		if (!Twitter.Instance.IsLogged())
		{
			Twitter.Instance.Login();
		}
		else
		{
			int iWorld = LevelsManager.Instance.GetCurrentLevel() / mk_iLevelsPerWorld + 1;
			int iSubLevel = LevelsManager.Instance.GetCurrentLevel() % mk_iLevelsPerWorld + 1;
			int iScore = m_oEndLevelReward.GetLifeReward() + m_oEndLevelReward.GetCoinsReward() + m_oEndLevelReward.GetComboReward();
            // The localized text carries placeholders: [1] is the score, [2] is the sublevel and
            // [3] is the world.
            string sTweetMessage = Language.Get(m_ksShareScore, GameManager.sk_sSOCIAL_SHEET);
            sTweetMessage = sTweetMessage.Replace("[1]", "" + iScore);
            sTweetMessage = sTweetMessage.Replace("[2]", "" + iSubLevel);
            sTweetMessage = sTweetMessage.Replace("[3]", "" + iWorld);
			Twitter.Instance.ShowTweetComposer(sTweetMessage);
		}
	}

    /// <summary>
    /// Per-frame reward phase machine: between phases it waits out a pause, then either counts the
    /// label toward the target or, at the target, stops the count sound and starts the next pause.
    /// </summary>
    private void FinalScoreAnim()
    {
        if (m_iCurrentScoreUpdating != -1)
        {
            if (m_fTimeBeforeShowNextScore > 0)
            {                
                // Unscaled time keeps this count independent of Time.timeScale, unlike the
                // WaitForSeconds-based Wait, which uses scaled time.
                m_fTimeBeforeShowNextScore -= Time.unscaledDeltaTime;
                if (m_fTimeBeforeShowNextScore <= 0)
                {
                    GoToNextShowScore();
                }
                return;
            }

            // At least one point per frame, so a zero rate still ends. A zero reward clamps at
            // once, and a 200 reward at 400 per second rises about 6 per frame at 60 fps and
            // finishes in about half a second.
            int iScoreToAdd = (int)(m_iIncPerSecond * Time.unscaledDeltaTime);
            if (iScoreToAdd < 1)
            {
                iScoreToAdd = 1;
            }
            m_iCurrentShowedScore += iScoreToAdd;
            if (m_iCurrentShowedScore >= m_iTargetScoreToShow)
            {
                m_oAudioSourceScoreIncrease.Stop();
                SoundManager.Instance.PlaySoundOneShot(m_oScoreIncreaseStop);
                // Clamps any overshoot from the last step so the label ends exactly on the target.
                m_iCurrentShowedScore = m_iTargetScoreToShow;        
                m_fTimeBeforeShowNextScore = m_fTimeScaleBounce + (m_fTimeScaleBounce - m_fTimeToShowNewElement);
            }            
            m_oFinalFuelReward.text = "" + m_iCurrentShowedScore;
        }
    }

    void GameOver()
    {
        // On game over, the replay button takes the upper slot normally used by the next button.
        m_oReplayButton.transform.position = m_v3UpperPosition;
        m_oReplayButton.transform.localScale = m_v3UpperScale;

        for (uint uiIter = 0; uiIter < m_oFinalGameOverObjects.Length; ++uiIter)
        {
            m_oFinalGameOverObjects[uiIter].SetActive(true);
        }

        for (int iIter = 0; iIter < m_aoFinalObjToHideForGameOver.Length; ++iIter)
        {
            m_aoFinalObjToHideForGameOver[iIter].SetActive(false);
        }

        m_oGameOverImage.GetComponent<Animation>().Play(m_ksGameOverImageIn);
        m_oGameOverFace.GetComponent<Animation>().Play(m_ksGameOverFaceIn);
    }

    /// <summary>
    /// Phase 1: a zero combo reward skips straight to coins without a count or pause.
    /// </summary>
    void StartComboReward()
    {
        if (m_oEndLevelReward.GetComboReward() > 0)
        {          
            m_iIncPerSecond = (int)((float)m_oEndLevelReward.GetComboReward() / m_fTimeToShowNewElement);
            m_iTargetScoreToShow += m_oEndLevelReward.GetComboReward();
            // The score image is already active from the lives phase; only its texture and bounce
            // animation change.
            m_oFinalScoreImage.BaseTexture = m_atexScore[1];
            m_iCombosReward = SFXManager.Instance.Play(SFXEnum.REWARD_APPEAR, m_oFinalScoreImage.gameObject.transform.position, false);
            m_oFinalScoreImage.GetComponent<Animation>().Play(m_ksFinalScoreAnim);
            m_iCurrentScoreUpdating = 1;
            SoundManager.Instance.PlaySoundOneShot(m_oIconEnemyCombo);
        }
        else
        {
            StartCoinsReward();
        }
    }

    /// <summary>
    /// Phase 2: a zero coin reward ends the sequence directly.
    /// </summary>
    void StartCoinsReward()
    {
        if (m_oEndLevelReward.GetCoinsReward() > 0)
        {          
            m_iIncPerSecond = (int)((float)m_oEndLevelReward.GetCoinsReward() / m_fTimeToShowNewElement);
            m_iTargetScoreToShow += m_oEndLevelReward.GetCoinsReward();
            m_oFinalScoreImage.BaseTexture = m_atexScore[2];
            m_iCoinsReward = SFXManager.Instance.Play(SFXEnum.REWARD_APPEAR, m_oFinalScoreImage.gameObject.transform.position, false);
            m_oFinalScoreImage.GetComponent<Animation>().Play(m_ksFinalScoreAnim);
            m_iCurrentScoreUpdating = 2;
            SoundManager.Instance.PlaySoundOneShot(m_oIconCoins);
        }
        else
        {
            FinishScoreUpdate();
        }
    }

    /// <summary>
    /// Ends the reveal: the score image hides, the buttons come in, and phase -1 makes
    /// FinalScoreAnim idle while the label stays visible.
    /// </summary>
    void FinishScoreUpdate()
    {        
        m_oAudioSourceScoreIncrease.Stop();
        m_oFinalScoreImage.gameObject.SetActive(false);
        ShowFinalButtons();
        m_iCurrentScoreUpdating = -1;
    }

    /// <summary>
    /// Called when a pause expires. It restarts the looping count sound before moving to the next
    /// phase; a finishing phase stops that sound again in FinishScoreUpdate.
    /// </summary>
    void GoToNextShowScore()
    {
        m_oAudioSourceScoreIncrease.loop = true;
        SoundManager.Instance.PlaySound(m_oAudioSourceScoreIncrease, m_oScoreIncrease);

        switch (m_iCurrentScoreUpdating)
        {
            case 0:
                {
                    StartComboReward();
                    break;
                }
            case 1:
                {
                    StartCoinsReward();
                    break;
                }
            case 2:
                {
                    FinishScoreUpdate();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Each call fills the first free loop handle, and the star timers fire in star order, so
    /// handle i belongs to star i.
    /// </summary>
    void StartStarLoop()
    {
        if (m_iStarLoop_0 == -1)
        {
            m_iStarLoop_0 = SFXManager.Instance.Play(SFXEnum.STAR_LOOP, m_aoFinalScoreStars[0].transform.position, true);
        }
        else if (m_iStarLoop_1 == -1)
        {
            m_iStarLoop_1 = SFXManager.Instance.Play(SFXEnum.STAR_LOOP, m_aoFinalScoreStars[1].transform.position, true);
        }
        else if (m_iStarLoop_2 == -1)
        {
            m_iStarLoop_2 = SFXManager.Instance.Play(SFXEnum.STAR_LOOP, m_aoFinalScoreStars[2].transform.position, true);
        }
    }

    /// <summary>
    /// Also starts the star reveal: star 0 always appears, then the lives ratio either chains to
    /// ShowSecondStar or, below half, goes straight to StartScoreUpdate.
    /// </summary>
    void UpdateFinalLabels()
    {
        m_iCurrentShowedScore = 0;
        m_iTargetScoreToShow = 0;
        m_iCurrentScoreUpdating = -1;
        m_oFinalFuelReward.text = "" + m_iCurrentShowedScore;
        m_fTimeBeforeShowNextScore = 0.0f;

        m_aoFinalScoreStars[1].SetActive(false);
        m_aoFinalScoreStars[2].SetActive(false);

        m_aoFinalScoreStars[0].SetActive(true);
        m_aoFinalScoreStars[0].GetComponent<Animation>().Play(m_ksStarAnim);
        m_iStarAppear_0 = SFXManager.Instance.Play(SFXEnum.STAR_APPEAR_0, m_aoFinalScoreStars[0].transform.position, false);
        // The finish callback clears m_iStarAppear_0 when the effect ends by itself.
        SFXManager.Instance.RegisterFXFinish(SFXEnum.STAR_APPEAR_0, m_iStarAppear_0, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_0));
        m_aoStarTimers[0].Start(m_kfTimeStartStarLoop, new System.Action(StartStarLoop));
        SoundManager.Instance.PlaySoundOneShot(m_aoStarHighLight[0]);

        // Saved stars only go up: a stored 3 is never lowered by a later 1-star finish.
        int iSavedStars = PlayerPrefs.GetInt(m_ksLevelStarsTitle + LevelsManager.Instance.GetCurrentLevel(), 0);
        
        float fLifesPercent = (float)PlayerBase.Instance.CurrentPlayerLives / (float)LevelsManager.Instance.GetLevelLives();
        
        m_iScoreMenu = SFXManager.Instance.Play(SFXEnum.SCORE_MENU_GOAL, true);
        
        if (fLifesPercent >= 0.5f)
		{
            m_oTimer.Start(m_fTimeToShowNewElement, new System.Action(ShowSecondStar));
            if (fLifesPercent >= 1)
            {
                if (iSavedStars < 3)
                {
                    PlayerPrefs.SetInt(m_ksLevelStarsTitle + LevelsManager.Instance.GetCurrentLevel(), 3);
                    PlayerPrefs.Save();
                }
                // A perfect finish plays the perfect jingle; every other win plays the normal
                // final jingle.
                m_oPerfectMatchJingle = Resources.Load(m_sPerfectJingleName) as UnityEngine.AudioClip;
                SoundManager.Instance.PlaySound(m_oAudioSourceFinalJingle, m_oPerfectMatchJingle);
            }
            else
            {
                if (iSavedStars < 2)
                {
                    PlayerPrefs.SetInt(m_ksLevelStarsTitle + LevelsManager.Instance.GetCurrentLevel(), 2);
                    PlayerPrefs.Save();
                }
                m_oFinalJingle = Resources.Load(m_sFinalJingleName) as UnityEngine.AudioClip;
                SoundManager.Instance.PlaySound(m_oAudioSourceFinalJingle, m_oFinalJingle);
            }
		}
		else
		{            
            if (iSavedStars < 1)
            {
                PlayerPrefs.SetInt(m_ksLevelStarsTitle + LevelsManager.Instance.GetCurrentLevel(), 1);
                PlayerPrefs.Save();
            }
            m_oFinalJingle = Resources.Load(m_sFinalJingleName) as UnityEngine.AudioClip;            
            SoundManager.Instance.PlaySound(m_oAudioSourceFinalJingle, m_oFinalJingle);
            m_oTimer.Start(m_fTimeToShowNewElement, new System.Action(StartScoreUpdate));
		}
        
    }

    /// <summary>
    /// Phase 0, lives: unlike the later phases, it always runs, even for a zero reward. It
    /// activates the label, which lets Update start calling FinalScoreAnim.
    /// </summary>
    private void StartScoreUpdate()
    {
        // The rate is chosen so the count takes m_fTimeToShowNewElement seconds; 200 points over
        // 0.5 s gives 400 per second.
        m_iIncPerSecond = (int)((float)m_oEndLevelReward.GetLifeReward() / m_fTimeToShowNewElement);
        m_iTargetScoreToShow += m_oEndLevelReward.GetLifeReward();
        m_iCurrentScoreUpdating = 0;
        m_oFinalFuelReward.gameObject.SetActive(true);
        m_oFinalScoreImage.BaseTexture = m_atexScore[0];
        m_iLivesReward = SFXManager.Instance.Play(SFXEnum.REWARD_APPEAR, m_oFinalScoreImage.gameObject.transform.position, false);
        m_oFinalScoreImage.gameObject.SetActive(true);
        m_oFinalScoreImage.GetComponent<Animation>().Play(m_ksFinalScoreAnim);
        SoundManager.Instance.PlaySoundOneShot(m_oIconLife);
    }

    void ShowSecondStar()
    {
        m_aoFinalScoreStars[1].SetActive(true);
        m_aoFinalScoreStars[1].GetComponent<Animation>().Play(m_ksStarAnim);
        m_iStarAppear_1 = SFXManager.Instance.Play(SFXEnum.STAR_APPEAR_1, m_aoFinalScoreStars[1].transform.position, false);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.STAR_APPEAR_1, m_iStarAppear_1, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_1));
        m_aoStarTimers[1].Start(m_kfTimeStartStarLoop, new System.Action(StartStarLoop));
        SoundManager.Instance.PlaySoundOneShot(m_aoStarHighLight[1]);

		// Recomputes the same ratio as StartLoop; only a full-lives finish goes on to the third
		// star.
		float fLifesPercent = 
			(float)PlayerBase.Instance.CurrentPlayerLives / 
				(float)LevelsManager.Instance.GetLevelLives();
		if (fLifesPercent >= 1.0f)
		{
			m_oTimer.Start(m_fTimeToShowNewElement, new System.Action(ShowThirdStar));            
		}
		else
		{
			m_oTimer.Start(m_fTimeToShowNewElement, new System.Action(StartScoreUpdate));
		}
    }

    /// <summary>
    /// The third star always hands over to the reward count after the usual delay.
    /// </summary>
    void ShowThirdStar()
    {
        m_aoFinalScoreStars[2].SetActive(true);
        m_aoFinalScoreStars[2].GetComponent<Animation>().Play(m_ksStarAnim);
        m_iStarAppear_2 = SFXManager.Instance.Play(SFXEnum.STAR_APPEAR_2, m_aoFinalScoreStars[2].transform.position, false);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.STAR_APPEAR_2, m_iStarAppear_2, new SFXData.SFXEvent(RestoreIndexSFXStarAppear_2));
        m_aoStarTimers[2].Start(m_kfTimeStartStarLoop, new System.Action(StartStarLoop));
        SoundManager.Instance.PlaySoundOneShot(m_aoStarHighLight[2]);
        m_oTimer.Start(m_fTimeToShowNewElement, new System.Action(StartScoreUpdate));
    }

	void HideFinalButtons()
	{
		for (int iIter = 0; iIter < m_aoFinalButtons.Length; ++iIter)
		{
			m_aoFinalButtons[iIter].SetActive(false);
		}
	}
	
	/// <summary>
	/// Depth-first over the object and all its descendants; only objects whose Animation has the
	/// clip play it, and StopAll stops their other clips.
	/// </summary>
	void PlayAnimation(GameObject obj, string sAnim, bool bChildrenToo)
    {
        if (obj.GetComponent<Animation>() != null )
        {
            if (obj.GetComponent<Animation>().GetClip(sAnim) != null)
            {
                obj.GetComponent<Animation>().Play(sAnim, PlayMode.StopAll);
            }
        }
        if (bChildrenToo && obj.transform.childCount != 0)
        {
            for (int iIter = 0; iIter < obj.transform.childCount; ++iIter)
            {
                PlayAnimation(obj.transform.GetChild(iIter).gameObject, sAnim, bChildrenToo);
            }
        }
    }

    /// <summary>
    /// Stops every Animation in the subtree, whatever clip is running.
    /// </summary>
    void StopAnimation(GameObject obj, bool bChildrenToo)
    {
        if (obj.GetComponent<Animation>() != null)
        {            
            obj.GetComponent<Animation>().Stop();
        }
        if (bChildrenToo && obj.transform.childCount != 0)
        {
            for (int iIter = 0; iIter < obj.transform.childCount; ++iIter)
            {
                StopAnimation(obj.transform.GetChild(iIter).gameObject, bChildrenToo);
            }
        }
    }
	
    /// <summary>
    /// Colliders on the menu are off while buttons animate in and are turned back on by Activate
    /// after m_kfInOutAnimLength.
    /// </summary>
    void ShowFinalButtons()
    {
		for (int iIter = 0; iIter < m_aoFinalButtons.Length; ++iIter)
		{
			m_aoFinalButtons[iIter].SetActive(false);
		}

		ColliderUtils.SetCollider(m_oFinalMenu, false, true);
		
		if (PlayerBase.Instance.CurrentPlayerLives > 0)
		{
			for (int iIter = 0; iIter < m_aoWinButtons.Length; ++iIter)
			{
				// && binds tighter than ||: an ordinary button always passes, the watch-replay
				// button passes only when replay is available, and the next and menu buttons pass
				// only when this is not the world's last level.
				if (!m_aoWinButtons[iIter].Equals(m_oFinalWatchReplayButton)  && 
                    !m_aoWinButtons[iIter].Equals(m_oNextButton) && 
                    !m_aoWinButtons[iIter].Equals(m_oMenuButton) || 
                    (m_aoWinButtons[iIter].Equals(m_oFinalWatchReplayButton) && EveryPlayManager.Instance.IsEveryPlayAvailable) || 
                    (m_aoWinButtons[iIter].Equals(m_oNextButton) && !LevelsManager.Instance.IsCurrentLevelLastOfItsWorld()) || 
                    (m_aoWinButtons[iIter].Equals(m_oMenuButton) && !LevelsManager.Instance.IsCurrentLevelLastOfItsWorld()))
				{
					// The Twitter button is never animated in here; with m_bAmazon set, the
					// Facebook and watch-replay buttons are skipped as well.
					if (m_aoWinButtons[iIter] == m_oTwitterShareButton)
						continue;
					if (m_bAmazon)
					{
						if (m_aoWinButtons[iIter] == m_oFBShareButton)
						{
							continue;
						}

						if (m_aoWinButtons[iIter] == m_oFinalWatchReplayButton)
						{
							continue;
						}
					}
					// Each button gets a random delay of 0 to 0.5 s, so they pop in staggered.
					StartCoroutine(WaitAndPlayAnim(UnityEngine.Random.Range(0.0f, 0.5f), m_aoWinButtons[iIter], m_ksButtonIn, true));
				}
			}

            // On a world's last level, the replay button moves up, the menu button appears at once
            // and pulses after its in-clip, and the finished world is published using the name
            // entry at level divided by 4.
            if (LevelsManager.Instance.IsCurrentLevelLastOfItsWorld())
            {
                m_oReplayButton.transform.position = m_v3UpperPosition;
                m_oReplayButton.transform.localScale = m_v3UpperScale;
				m_oMenuButton.SetActive(true);
                m_oMenuButton.GetComponent<Animation>().Play(m_ksButtonIn);
                StartCoroutine(Wait(m_oMenuButton.GetComponent<Animation>().GetClip(m_ksButtonIn).length, new System.Action(MenuButtonAnimateScale)));

                int worldIndex = LevelsManager.Instance.GetCurrentLevel() / mk_iLevelsPerWorld;                                              
                FacebookCalls.PublishWorldFinished(m_asWorldFBNames[worldIndex]);                
            }
        }
        else
        {
			for (int iIter = 0; iIter < m_aoLoseButtons.Length; ++iIter)
			{
				StartCoroutine(WaitAndPlayAnim(UnityEngine.Random.Range(0.0f, 0.5f), m_aoLoseButtons[iIter], m_ksButtonIn, true));
			}
        }

        StartCoroutine(Wait(m_kfInOutAnimLength, new System.Action(Activate)));
	}

    /// <summary>
    /// Uses WaitForSeconds, so the delay follows Time.timeScale.
    /// </summary>
    IEnumerator Wait(float fTime, System.Action OnAfterWait)
    {
        yield return new WaitForSeconds(fTime);
        OnAfterWait();
    }

    IEnumerator WaitAndPlayAnim(float fTime, GameObject obj, string sAnim, bool bHideAtStart)
    {
        // Hiding first keeps the object from showing during its delay before the in-animation.
        if (bHideAtStart)
        {
            obj.SetActive(false);
        }
        if (fTime > 0.0f)
        {
            yield return new WaitForSeconds(fTime);
        }
        obj.SetActive(true);        
        if (obj.GetComponent<Animation>() != null)
        {
            if (obj.GetComponent<Animation>().GetClip(sAnim) != null)
            {
                obj.GetComponent<Animation>().Play(sAnim);
            }
        }
    }

    /// <summary>
    /// Turns the menu's colliders back on after the button entrance, reversing the call in
    /// ShowFinalButtons.
    /// </summary>
    void Activate()
    {
        ColliderUtils.SetCollider(m_oFinalMenu, true, true);
    }

    void MenuButtonAnimateScale()
    {
        m_oMenuButton.GetComponent<Animation>().Play(m_ksButtonScale);
    }
}
