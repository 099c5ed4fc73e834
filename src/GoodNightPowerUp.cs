/*
 * Grants extra lives by dropping heart objects onto the player base one after another, then shows
 * an icon-and-label effect on the GUI camera. Launch schedules each heart through the Wait
 * coroutine and arms a timer for the effect. InitializeHeartMovement starts a heart, Update moves
 * every started heart along a two-point path each frame, and a heart adds one life when it
 * arrives. The effect timer is reused, first to start the effect and then to fade it out. Its own
 * pause flag keeps movement, tweens, sounds and timer paused together, and StopPowerUp and
 * FinishLaunch park the hearts again.
 */
using UnityEngine;
using System.Collections;

public class GoodNightPowerUp : BasePowerUp
{
    // **************************************General  variables**************************************
    [SerializeField]
    private int m_iExtraLives;
    /// <summary>
    /// One life is granted per heart that lands; m_iExtraLives only serves the consistency check in
    /// Start.
    /// </summary>
    [SerializeField]
    private GameObject[] m_aoHearts;

    [SerializeField]
    private float m_fFallTime;

    [SerializeField]
    private GameObject m_oGoodNight_Effect;
    [SerializeField]
    private GameObject m_oLifeGUI;
    [SerializeField]
    private GameObject m_oGUICamera;


    [SerializeField]
    private float m_fYStartPosOfHearts = 10f;
    [SerializeField]
    private float m_fXStartPosOfHearts = -3f;   
    /// <summary>
    /// Fraction of the fall after which a heart starts fading; at 0.65 with a 2 s fall, the fade
    /// begins at 1.3 s and, lasting 0.33 s, ends at 1.63 s, before landing.
    /// </summary>
    [SerializeField]
    private float m_fPercentageOfFallTimeToFadeHearts = 0.65f;

    [SerializeField]
    private float m_fDelayTime = 0.66f;
    [SerializeField]
    private float m_fDelayBetweenHearts = 0.33f;
    [SerializeField]
    private float m_fFadeHeartsTime = 0.33f;
    private TimerUtils m_oGoodNightEffectTimer;
    /// <summary>
    /// Fraction of the heart sequence that passes before the effect starts, so the effect overlaps
    /// the last hearts.
    /// </summary>
    [SerializeField]
    private float m_fPercentageOfPreviousAnimToFadeInTime = 0.8f;
    [SerializeField]
    private float m_fFadeInTime = 0.33f;
    [SerializeField]
    private float m_fFadeOutTime = 0.33f;

    [SerializeField]
    private float m_fIconAndLabelTime = 0.66f;
    [SerializeField]
    private float m_fIconAndLabelMoveTime = 2f;
    /// <summary>
    /// Upward distance the effect travels during its move tween.
    /// </summary>
    [SerializeField]
    private float m_fYArrivePosIconAndLabelMove = 0.2f;

    /// <summary>
    /// Plane through the life GUI facing the GUI camera; the player position is projected onto it
    /// in GUI space.
    /// </summary>
    private Plane m_oGUIPlane;
    /// <summary>
    /// Separate from the base state so that Pause and UnPause each run once, and so Update can
    /// freeze movement.
    /// </summary>
    private bool m_bPause = false;
    // **************************************General  variables**************************************

    // **************************************Movement  variables**************************************
    private bool m_bHeart1 = false;
    /// <summary>
    /// Each heart has a moving flag, an elapsed fall time and a two-point path, numbered 1 to 3 by
    /// name.
    /// </summary>
    private bool m_bHeart2 = false;
    private bool m_bHeart3 = false;
    private float m_fHeart1MovTimePassed = 0;
    private float m_fHeart2MovTimePassed = 0;
    private float m_fHeart3MovTimePassed = 0;    
    private Vector3[] m_av3Heart1Path =  new Vector3[2];
    private Vector3[] m_av3Heart2Path =  new Vector3[2];
    private Vector3[] m_av3Heart3Path =  new Vector3[2];
    // **************************************Movement  variables**************************************

    // **************************************SFX variables**************************************
    int m_iMainSFXIndex = -1;
    /// <summary>
    /// -1 means no sound handle is held for that slot.
    /// </summary>
    int m_iHeart1SFXIndex = -1;
    int m_iHeart2SFXIndex = -1;
    int m_iHeart3SFXIndex = -1;
    // **************************************SFX variables**************************************	

    protected override void Start()
    {
        base.Start();

        // fDuration1 is when the last heart lands: the initial delay, the gaps for the other
        // hearts, then one fall.
        float fDuration1 = m_fFallTime + (m_fDelayTime + m_fDelayBetweenHearts * (m_aoHearts.Length - 1));
        float fDuration2 = m_fFadeInTime + m_fFadeOutTime + m_fIconAndLabelTime;
        // Example: with a 2 s fall and three hearts, fDuration1 = 2 + 0.66 + 2 × 0.33 = 3.32. The
        // effect starts at 0.8 × 3.32 = 2.656, leaving 0.664 s of hearts, less than fDuration2 =
        // 0.33 + 0.33 + 0.66 = 1.32, so the duration becomes 2.656 + 1.32 = 3.976. Otherwise the
        // hearts end last and fDuration1 alone is used.
        if (fDuration1 - fDuration1 * m_fPercentageOfPreviousAnimToFadeInTime > fDuration2)
        {
            m_fPowerUpDuration = fDuration1;
        }
        else
        {
            m_fPowerUpDuration = fDuration1 * m_fPercentageOfPreviousAnimToFadeInTime + fDuration2;
        }

        if (m_iExtraLives != m_aoHearts.Length)
        {
            Debug.LogError("GoodNightPU Error. Bonus Lives Number != hearts array. Please Adjust Hearts Array");
        }

        if ((m_oGUICamera != null) && (m_oLifeGUI != null))
        {
            m_oGUIPlane = new Plane(m_oGUICamera.transform.forward, m_oLifeGUI.transform.position);
        }

        // Added at runtime; Launch, Pause, UnPause and StopPowerUp all use this timer.
        m_oGoodNightEffectTimer = gameObject.AddComponent<TimerUtils>();
    }

    private void Update()
    {
        // Heart movement advances with Time.deltaTime rather than through a tween, so m_bPause has
        // to gate it here.
        if (m_bIsActive && !m_bPause)
        {
            UpdateHeartMovement();
        }
    }

    private void InitializeHeartMovement(int iIndex)
    {
        m_aoHearts[iIndex].SetActive(true);
        // Unparented so the heart's world position can be set freely; HideHearts parents it back.
        m_aoHearts[iIndex].transform.parent = null;
        // Reset to opaque because a previous run's fade left the heart transparent.
        m_aoHearts[iIndex].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

        iTween.ColorTo(m_aoHearts[iIndex], iTween.Hash("color", new Color(1, 1, 1, 0), "NamedColorValue", "_Color", "includechildren", false, "time", m_fFadeHeartsTime, "delay", m_fFallTime * m_fPercentageOfFallTimeToFadeHearts));

        // Only indices 0 to 2 get a path, a flag and a sound slot; any other heart is shown and
        // faded but not moved.
        if (iIndex == 0)
        {
            // The start point is offset from the player base, by default by (-3, 10, -1).
            m_aoHearts[iIndex].transform.position = m_av3Heart1Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
            m_fHeart1MovTimePassed = 0;
            m_bHeart1 = true;

            // The heart's sound is attached to the heart's transform.
            m_iHeart1SFXIndex = SFXManager.Instance.Play(SFXEnum.PU_GOOD_NIGHT_LIFE, m_aoHearts[iIndex].transform.position, m_aoHearts[iIndex].transform, true);
        }
        else if (iIndex == 1)
        {
            m_aoHearts[iIndex].transform.position = m_av3Heart2Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
            m_fHeart2MovTimePassed = 0;
            m_bHeart2 = true;
            m_iHeart2SFXIndex = SFXManager.Instance.Play(SFXEnum.PU_GOOD_NIGHT_LIFE, m_aoHearts[iIndex].transform.position, m_aoHearts[iIndex].transform, true);
        }
        else if (iIndex == 2)
        {
            m_aoHearts[iIndex].transform.position = m_av3Heart3Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
            m_fHeart3MovTimePassed = 0;
            m_bHeart3 = true;
            m_iHeart3SFXIndex = SFXManager.Instance.Play(SFXEnum.PU_GOOD_NIGHT_LIFE, m_aoHearts[iIndex].transform.position, m_aoHearts[iIndex].transform, true);
        }
    }

    private void UpdateHeartMovement()
    {
        if (m_bHeart1)
        {
            m_fHeart1MovTimePassed += Time.deltaTime;
            // Ratio from 0 to 1 along the path; a zero fall time gives infinity on the first
            // frame, so the heart lands immediately.
            float fRatio1 = m_fHeart1MovTimePassed / m_fFallTime;

            if (fRatio1 <= 1f)
            {
                // Both ends are recomputed every frame from the player base, so the heart keeps
                // following it if it moves.
                m_av3Heart1Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
                Vector3 v3EndPath = PlayerBase.Instance.transform.position;
                v3EndPath.z += 0.002f;//0.002f because ipad on editor has wrong values
                m_av3Heart1Path[1] = v3EndPath;
                m_aoHearts[0].transform.position = iTween.PointOnPath(m_av3Heart1Path, fRatio1);
            }
            else
            {
                // On landing, the heart's sound is stopped non-immediately, one life is added and
                // the heart stops moving; the object stays in place until HideHearts.
                StopGoodNightLifeSFX(ref m_iHeart1SFXIndex, false);
                GainLife();
                m_bHeart1 = false;
            }
        }
        // Hearts 2 and 3 repeat the same steps with their own state.
        if (m_bHeart2)
        {
            m_fHeart2MovTimePassed += Time.deltaTime;
            float fRatio2 = m_fHeart2MovTimePassed / m_fFallTime;

            if (fRatio2 <= 1f)
            {
                m_av3Heart2Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
                Vector3 v3EndPath = PlayerBase.Instance.transform.position;
                v3EndPath.z += 0.002f;//0.002f because ipad on editor has wrong values
                m_av3Heart2Path[1] = v3EndPath;
                m_aoHearts[1].transform.position = iTween.PointOnPath(m_av3Heart2Path, fRatio2);
            }
            else
            {
                StopGoodNightLifeSFX(ref m_iHeart2SFXIndex, false);
                GainLife();
                m_bHeart2 = false;
            }
        }
        if (m_bHeart3)
        {
            m_fHeart3MovTimePassed += Time.deltaTime;
            float fRatio3 = m_fHeart3MovTimePassed / m_fFallTime;

            if (fRatio3 <= 1f)
            {
                m_av3Heart3Path[0] = PlayerBase.Instance.transform.position + new Vector3(m_fXStartPosOfHearts, m_fYStartPosOfHearts, -1f);
                Vector3 v3EndPath = PlayerBase.Instance.transform.position;
                v3EndPath.z += 0.002f;//0.002f because ipad on editor has wrong values
                m_av3Heart3Path[1] = v3EndPath;
                m_aoHearts[2].transform.position = iTween.PointOnPath(m_av3Heart3Path, fRatio3);
            }
            else
            {
                StopGoodNightLifeSFX(ref m_iHeart3SFXIndex, false);
                GainLife();
                m_bHeart3 = false;
            }
        }
    }

    protected override void StopPowerUp()
    {
        // Cancels pending Wait coroutines so that hearts not yet started never appear after the
        // stop.
        StopAllCoroutines(); //critical when we stop without finish
        StopAllTween();

        StopAllSFX(true);

        HideHearts();
        m_bHeart1 = false;
        m_bHeart2 = false;
        m_bHeart3 = false;
        // Drops a pending effect start or fade-out.
        m_oGoodNightEffectTimer.Discard();
        // Cleared so the next launch starts unpaused.
        m_bPause = false;

        base.StopPowerUp();
    }

    private IEnumerator Wait(float fTime, System.Action<int> OnAfterWait, int iIndex)
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(fTime);
        OnAfterWait(iIndex);
    }

    public override void Launch()
    {
        if (!m_bIsActive)
        {
            m_iMainSFXIndex = SFXManager.Instance.Play(SFXEnum.PU_GOOD_NIGHT, PlayerBase.Instance.transform.position, PlayerBase.Instance.transform, true);

            for (int i = 0; i < m_aoHearts.Length; i++)
            {
                // Heart i starts after m_fDelayTime + i × m_fDelayBetweenHearts, by default 0.66,
                // 0.99 and 1.32 s.
                StartCoroutine(Wait(m_fDelayTime + m_fDelayBetweenHearts * i, new System.Action<int>(InitializeHeartMovement), i));
            }

            // The effect fires at the given fraction of the time the last heart lands, 2.656 s in
            // the Start example.
            m_oGoodNightEffectTimer.Start((m_fDelayTime + m_fDelayBetweenHearts * (m_aoHearts.Length - 1) + m_fFallTime) * m_fPercentageOfPreviousAnimToFadeInTime, StartGoodNightEffect, true, false);

            base.Launch();
        }
    }

    private void StartGoodNightEffect()
    {
        // Projects the player base's position from the main camera onto the GUI plane, so the
        // effect appears over it on the GUI camera.
        Vector3 v3TemP = MathUtils.TrasformPointFromCameraToCamera(Camera.main, m_oGUICamera.GetComponent<Camera>(), m_oGUIPlane, PlayerBase.Instance.transform.position);
        m_oGoodNight_Effect.transform.position = v3TemP;
        Vector3 v3TempPos = m_oGoodNight_Effect.transform.position;
        v3TempPos.y += m_fYArrivePosIconAndLabelMove;
        iTween.MoveTo(m_oGoodNight_Effect, iTween.Hash("time", m_fIconAndLabelMoveTime, "position", v3TempPos));

        Color oColor = new Color(1, 1, 1, 0);
        // The effect and its first child text both begin fully transparent before the fade-in.
        m_oGoodNight_Effect.GetComponent<Renderer>().material.color = oColor;
        GameObject oGoodNightText = m_oGoodNight_Effect.transform.GetChild(0).gameObject;
        oGoodNightText.GetComponent<Renderer>().material.color = oColor;
        iTween.ColorTo(m_oGoodNight_Effect, iTween.Hash("color", new Color(1, 1, 1, 1), "time", m_fFadeInTime));

        // The same timer is re-armed: the fade-out starts after fade-in plus hold time, so the
        // visible span matches fDuration2 from Start.
        m_oGoodNightEffectTimer.Start(m_fIconAndLabelTime + m_fFadeInTime, StartTweenGoodNightEffect, true, false);
    }

    private void StartTweenGoodNightEffect()
    {
        iTween.ColorTo(m_oGoodNight_Effect, iTween.Hash("color", new Color(1, 1, 1, 0), "time", m_fFadeOutTime));        
    }

    private void GainLife()
    {
        // Each landed heart adds exactly one life.
        PlayerBase.Instance.ChangeNumberPlayerLives(1, false);
    }

    
    protected override void Pause()
    {
        // m_bPause keeps repeated Pause calls from pausing anything twice.
        if (m_bIsActive && !m_bPause)
        {
            base.Pause();

            if (m_iMainSFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_GOOD_NIGHT, m_iMainSFXIndex);
            }
            if (m_iHeart1SFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart1SFXIndex);
            }
            if (m_iHeart2SFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart2SFXIndex);
            }
            if (m_iHeart3SFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart3SFXIndex);
            }

            // Heart fade tweens, effect tweens and the effect timer are paused here; movement
            // stops through m_bPause in Update.
            for (int i = 0; i < m_aoHearts.Length; i++)
            {
                iTween.Pause(m_aoHearts[i]);
            }

            iTween.Pause(m_oGoodNight_Effect);           
            m_oGoodNightEffectTimer.Pause();
            
            m_bPause = true;
        }
    }
    /// <summary>
    /// Unpause the PowerUp
    /// </summary>
    protected override void UnPause()
    {
        // Runs only after a matching Pause.
        if (m_bIsActive && m_bPause)
        {
            base.UnPause();

            if (m_iMainSFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_GOOD_NIGHT, m_iMainSFXIndex);
            }
            if (m_iHeart1SFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart1SFXIndex);
            }
            if (m_iHeart2SFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart2SFXIndex);
            }
            if (m_iHeart3SFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_GOOD_NIGHT_LIFE, m_iHeart3SFXIndex);
            }

            for (int i = 0; i < m_aoHearts.Length; i++)
            {
                iTween.Resume(m_aoHearts[i]);
            }

            iTween.Resume(m_oGoodNight_Effect);
            m_oGoodNightEffectTimer.UnPause();

            m_bPause = false;
        }
    }
    /// <summary>
    /// With bNow true, the sound is stopped immediately and its handle forgotten; with false, the
    /// non-immediate flag is passed and the handle is kept.
    /// </summary>
    private void StopAllSFX(bool bNow)
    {
        if (m_iMainSFXIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_GOOD_NIGHT, m_iMainSFXIndex, bNow);
            if (bNow)
            {
                m_iMainSFXIndex = -1;
            }
        }
        StopGoodNightLifeSFX(bNow);
    }

    private void StopGoodNightLifeSFX(bool bNow)
    {
        StopGoodNightLifeSFX(ref m_iHeart1SFXIndex, bNow);
        StopGoodNightLifeSFX(ref m_iHeart2SFXIndex, bNow);
        StopGoodNightLifeSFX(ref m_iHeart3SFXIndex, bNow);
    }

    private void StopGoodNightLifeSFX(ref int iIndex, bool bNow)
    {
        if (iIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_GOOD_NIGHT_LIFE, iIndex, bNow);
            if (bNow)
            {
                iIndex = -1;
            }
        }
    }

    private void StopAllTween()
    {
        for (int i = 0; i < m_aoHearts.Length; i++)
        {
            iTween.Stop(m_aoHearts[i]);
        }

        iTween.Stop(m_oGoodNight_Effect);
    }

    private void HideHearts()
    {
        for (int i = 0; i < m_aoHearts.Length; i++)
        {
            // Hearts are parked under the SFXManager transform at its origin and deactivated until
            // the next launch.
            m_aoHearts[i].transform.parent = SFXManager.Instance.transform;
            m_aoHearts[i].transform.localPosition = Vector3.zero;

            m_aoHearts[i].SetActive(false);
        }
    }

    public override void FinishLaunch()
    {

        if (m_bIsActive)
        {
            // Sounds are stopped non-immediately here with their handles kept; StopPowerUp uses
            // the immediate variant.
            StopAllSFX(false);
            HideHearts();

            base.FinishLaunch();
        }
    }
}
