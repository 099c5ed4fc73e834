/*
 * An enemy that, when killed, can split. If its type has sub-enemies it plays a split animation
 * instead of dying at once, then spawns two new enemies. Each of them flies in an arc to an
 * assigned path point and then resumes walking. Die starts the animation and ground sound,
 * schedules smoke after 0.5 s and hooks SplitAndFly to the animation's end. SplitAndFly spawns the
 * children, gives each its light-ball sound ID, start position and target point, then removes the
 * parent with base.Die(false). Each child flies through UpdateFlying while m_bFlyingAnim is set,
 * and FinishFall returns it to walking.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplitEnemy : BaseEnemy
{
    const string m_ksSplitAnim = "Split";

    /// <summary>
    /// Length in seconds of a child's flight; UpdateFlying divides elapsed time by it to get the
    /// 0..1 position along the arc.
    /// </summary>
    [SerializeField] float m_fSplitEnemiesFlyingAndFallTime;

    //Sounds
    [SerializeField] AudioClip m_oSplit;
    [SerializeField] AudioClip m_oLandedAfterSplit;

    /// <summary>
    /// Two-element arrays filled in Spawn from a Split entry; index i gives the landing point and
    /// path element for the i-th child in SplitAndFly. When GetSplit returns null they are left
    /// unchanged.
    /// </summary>
    GameObject[] m_aoNextSplitEnemies_PointOnPath;
    PathElement[] m_aoNextSplitEnemies_PathElement;

    SplitTransformations m_oSplitTransformations;

    /// <summary>
    /// Wave number from Spawn, passed on to the spawned children.
    /// </summary>
    int m_iWave;

    TimerUtils m_oSplitAnimTimer;

    /// <summary>
    /// Start and target are set by SetStartAndTargetPath and form the arc's ends; the elapsed
    /// flight time is reset in Spawn.
    /// </summary>
    Vector3 m_v3Start;
    GameObject m_oTarget;
    float m_fActualTime;

    /// <summary>
    /// Parent saved when flying starts and restored on landing, because SplitAndFly detaches the
    /// child for the flight.
    /// </summary>
    Transform m_trParent;

    /// <summary>
    /// While flying, Update runs the arc instead of base movement.
    /// </summary>
    bool m_bFlyingAnim;
    /// <summary>
    /// Set from the moment Die starts a split; makes the circle-rotation pause and unpause
    /// overrides skip their base calls.
    /// </summary>
    bool m_bSplittingAnim;

    /// <summary>
    /// True only during a full pause, not a circle-rotation pause; it stops the flight from
    /// advancing.
    /// </summary>
    bool m_bRealPause;

    // SFX IDs
    int m_iSFXLightBall = -1;
    /// <summary>
    /// Each ID comes from SFXManager.Play or SetLightBallSFX and is compared with -1 before every
    /// use.
    /// </summary>
    int m_iSFXSmoke = -1;
    int m_iSFXGroundrock = -1;

    public override void Awake()
    {
        base.Awake();

        // Looks up the shared table by scene object name, so a GameObject called
        // "SplitTransformations" must exist.
        m_oSplitTransformations = GameObject.Find("SplitTransformations").GetComponent<SplitTransformations>();

        // A dedicated timer, so Pause, UnPause and DiscardAllTimers can reach the smoke delay.
        m_oSplitAnimTimer = gameObject.AddComponent<TimerUtils>();
    }

    public override void Update()
    {
        // base.Update is skipped while flying so base movement does not fight the arc.
        if (m_bIsActive == true && m_bFlyingAnim == false)
        {
            base.Update();
        }
        else
        {
            if (m_bIsActive == true && m_bFlyingAnim == true && m_bRealPause == false)
            {
                UpdateFlying();
            }
        }
    }

    void UpdateFlying()
    {
        // Example: with a 2 s flight and 0.5 s elapsed, t = 0.25 on the four-point path. Once
        // elapsed time passes the limit, FinishFall runs and clears m_bFlyingAnim, so this runs
        // only once.
        m_fActualTime += Time.deltaTime;
        if (m_fActualTime <= m_fSplitEnemiesFlyingAndFallTime)
        {
            // The path is rebuilt each frame from the target's current position.
            Vector3[] path = GetFlyingPath();
            float t = m_fActualTime / m_fSplitEnemiesFlyingAndFallTime;

            gameObject.transform.position = iTween.PointOnPath(path, t);
        }
        else
        {
            FinishFall();
        }
    }

    #region ExecutionPatternsManaging

    public override void PauseCircleRotation()
    {
        if (m_bIsActive == false)
        {
            return;
        }

        if (m_bSplittingAnim == false)
        {
            base.PauseCircleRotation();
        }
        else
        {
            // We don't pause the rotation.
            // We continue rotating around it. We just prevent from
            // calling it again. We delay this action until the anim is finished
        }
    }

    public override void UnPauseCircleRotation()
    {
        if (m_bIsActive == false)
        {
            return;
        }

        if (m_bSplittingAnim == false)
        {
            base.UnPauseCircleRotation();
        }
        else
        {
            // We don't pause the rotation, we are already rotating around it
            // because of the anim
        }
    }

    /// <summary>
    /// Set a real pause for all the animations, etc...
    /// </summary>
    public override void Pause(bool bIsForCircleRotation)
    {
        // A circle-rotation pause only holds the timer and the base state; a full pause also
        // freezes the split sounds, the animation and the flight.
        if (bIsForCircleRotation == false)
        {
            m_bRealPause = true;

            if (m_iSFXGroundrock != -1)
            {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.ENE_SPLIT_GROUNDROCK, m_iSFXGroundrock);
            }

            if (m_iSFXLightBall != -1)
            {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.ENE_SPLIT_LIGHTBALL, m_iSFXLightBall);
            }

            if (m_iSFXSmoke != -1)
            {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.ENE_SPLIT_SMOKE, m_iSFXSmoke);
            }

            m_oAnimationManager.PauseAnim();
        }

        // The smoke timer pauses in both cases.
        m_oSplitAnimTimer.Pause();

        base.Pause(bIsForCircleRotation);
    }

    public override void UnPause(bool bIsForCircleRotation)
    {
        if (bIsForCircleRotation == false)
        {
            m_bRealPause = false;

            if (m_iSFXGroundrock != -1)
            {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.ENE_SPLIT_GROUNDROCK, m_iSFXGroundrock);
            }

            if (m_iSFXSmoke != -1)
            {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.ENE_SPLIT_SMOKE, m_iSFXSmoke);
            }

            if (m_iSFXLightBall != -1)
            {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.ENE_SPLIT_LIGHTBALL, m_iSFXLightBall);
            }

            m_oAnimationManager.UnPauseAnim();
        }
        m_oSplitAnimTimer.UnPause();

        base.UnPause(bIsForCircleRotation);
    }

    #endregion

    protected override void Die(bool bWithDeadAnimation)
    {
        // A non-null list means this type splits; null falls through to a normal death with
        // animation.
        List<EnemyManager.SubEnemy> lNextSplit = Singleton<EnemyManager>.Instance.GetSubEnemies((int)m_eEnemyType);
        
        if (lNextSplit != null)
        {
            // Marked dead now, though the object stays until SplitAndFly calls base.Die.
            m_bDead = true;

            m_bSplittingAnim = true; // Some of the tweenings are stopped during the anim
            m_oAnimationManager.PlayAnimation(m_ksSplitAnim);
            m_iSFXGroundrock = Singleton<SFXManager>.Instance.Play(SFXEnum.ENE_SPLIT_GROUNDROCK, gameObject.transform.position, false);

            m_oSplitAnimTimer.Start(0.5f, StartSmoke, true, false);

            // SplitAndFly removes this handler on its first call, so it runs once per split.
            m_oAnimationManager.OnAnimFinished += new AnimationManager.AnimationManagerEvent(SplitAndFly);			
        }
        else
        {
            base.Die(true);
        }
    }    

    void FinishFall()
    {
        if (m_iSFXLightBall != -1)
        {
            // The finish callback is registered before stopping so the ID is cleared through
            // DeregisterSFX.
            Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.ENE_SPLIT_LIGHTBALL, ref m_iSFXLightBall, DeregisterSFX);
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENE_SPLIT_LIGHTBALL, m_iSFXLightBall, false);
        }

        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_oLandedAfterSplit);

        // Restores the parent and walking animation, or joins the circle rotation.
        AfterSplitComeBackToWalk();
    }

    protected override void DiscardAllTimers()
    {
        base.DiscardAllTimers();

        m_oSplitAnimTimer.Discard();
    }

    protected override void StopAllSFX()
    {
        base.StopAllSFX();

        if (m_iSFXSmoke != -1)
        {
            // Each stopped effect has its ID reset to -1 so later checks skip it.
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENE_SPLIT_SMOKE, m_iSFXSmoke, true);
            m_iSFXSmoke = -1;
        }

        if (m_iSFXLightBall != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENE_SPLIT_LIGHTBALL, m_iSFXLightBall, true);
            m_iSFXLightBall = -1;
        }

        if (m_iSFXGroundrock != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENE_SPLIT_GROUNDROCK, m_iSFXGroundrock, true);
            m_iSFXGroundrock = -1;
        }
    }

    protected override bool AreSFXFinished()
    {
        // Polls each effect, clearing IDs whose effect has ended; the result is true only when the
        // base is done and all three are -1.
        if (m_iSFXSmoke != -1 && !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.ENE_SPLIT_SMOKE, m_iSFXSmoke))
        {
            m_iSFXSmoke = -1;
        }

        if (m_iSFXLightBall != -1 && !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.ENE_SPLIT_LIGHTBALL, m_iSFXLightBall))
        {
            m_iSFXLightBall = -1;
        }

        if (m_iSFXGroundrock != -1 && !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.ENE_SPLIT_GROUNDROCK, m_iSFXGroundrock))
        {
            m_iSFXGroundrock = -1;
        }

        return base.AreSFXFinished() && m_iSFXSmoke == -1 && m_iSFXLightBall == -1 && m_iSFXGroundrock == -1;
    }

    #region Animations
    public void ShakeDuringFlying()
    {
        if (m_bIsActive == true && m_bFlyingAnim == false)
        {
            m_trParent = gameObject.transform.parent;

            m_bFlyingAnim = true;
            // Switches to the shake animation only if it isn't already playing, remembering the
            // previous one to restore on landing.
            if (m_oAnimationManager != null && m_bDead == false && mk_sShakeAnim != m_oAnimationManager.GetCurrentAnimName())
            {
                m_sLastAnimPlayed = m_oAnimationManager.GetCurrentAnimName();
                m_oAnimationManager.PlayAnimation(mk_sShakeAnim);
            }
        }
    }

    void AfterSplitComeBackToWalk()
    {
        if (m_bIsActive == true && m_bFlyingAnim == true)
        {
            gameObject.transform.parent = m_trParent;
            m_bFlyingAnim = false;
            // If a circle is rotating, it calls the rotation-pause override instead; on a child
            // m_bSplittingAnim is false, so the base version runs.
            if (Singleton<CirclesManager>.Instance.IsAnyCircleRotating() == false)
            {
                if (m_oAnimationManager != null && m_oAnimationManager.GetCurrentAnimName() == mk_sShakeAnim)
                {
                    m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed);
                }
            }
            else
            {
                PauseCircleRotation();
            }
        }
    }
    #endregion

    Vector3[] GetFlyingPath()
    {
        // Four points: start, lifted start, lifted target, target. Example: start (0,0,0) and
        // target (2,0,0) give (0.1,4,-0.1) and (1.9,4,-0.1) as the lifted points, each nudged
        // toward the other end.
        Vector3[] path = new Vector3[4];

        path[1] = path[0] = m_v3Start;
        path[2] = path[3] = m_oTarget.transform.position;

        path[1].x += (m_oTarget.transform.position.x > m_v3Start.x ? 0.1f : -0.1f);
        path[1].y += 4f;
        path[1].z -= 0.1f;

        path[2].x -= (m_oTarget.transform.position.x > m_v3Start.x ? 0.1f : -0.1f);
        path[2].y += 4f;
        path[2].z -= 0.1f;

        return path;
    }

    void StartSmoke()
    {
        m_iSFXSmoke = Singleton<SFXManager>.Instance.Play(SFXEnum.ENE_SPLIT_SMOKE, gameObject.transform.position, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.ENE_SPLIT_SMOKE, ref m_iSFXSmoke, DeregisterSFX);
    }

    public void SetLightBallSFX(int iIndex)
    {
        m_iSFXLightBall = iIndex;
    }

    public void SetStartAndTargetPath(Vector3 v3Start, GameObject oTarget)
    {
        m_v3Start = v3Start;
        m_oTarget = oTarget;
    }

    void SplitAndFly()
    {
        m_oAnimationManager.OnAnimFinished -= new AnimationManager.AnimationManagerEvent(SplitAndFly);

        List<EnemyManager.SubEnemy> lSubEnemilst = Singleton<EnemyManager>.Instance.GetSubEnemies((int)m_eEnemyType);
        // Needs a single sub-enemy whose ID lies from 9 to 13; otherwise it logs and returns
        // without spawning or calling base.Die.
        if (lSubEnemilst.Count > 1 || lSubEnemilst[0].m_iID < 9 || lSubEnemilst[0].m_iID > 13)
        {
            Debug.Log("There's more than one subenemy or the subenemy choosen is not a split enemy");
            return;
        }

        // Exactly two children, one per configured landing point.
        for (int i = 0; i < 2; ++i)
        {
            BaseEnemyMovement.MovementState oMvmtState = new BaseEnemyMovement.MovementState();
            oMvmtState.m_oPathElement = m_aoNextSplitEnemies_PathElement[i];
            oMvmtState.m_v3Pos = m_aoNextSplitEnemies_PointOnPath[i].transform.position;
            oMvmtState.m_trParent = m_aoNextSplitEnemies_PathElement[i].transform.parent;
            oMvmtState.m_aoPathToFollow = m_aoNextSplitEnemies_PathElement[i].GetPathFromPoint(m_aoNextSplitEnemies_PointOnPath[i]);
            // Movement resumes toward the point after the landing point on that path.
            oMvmtState.m_iNextPointToReach = m_aoNextSplitEnemies_PathElement[i].GetIndexOfPathFromPoint(m_aoNextSplitEnemies_PointOnPath[i]) + 1;

            GameObject lNextSplitBaseEnemy = Singleton<EnemyManager>.Instance.SpawnEnemyOnPoint(oMvmtState, lSubEnemilst[0].m_iID, lSubEnemilst[0].m_sStage, m_iWave);

            lNextSplitBaseEnemy.transform.position = gameObject.transform.position;

            SplitEnemy lNextSplitEnemy = lNextSplitBaseEnemy.GetComponent<SplitEnemy>();
            lNextSplitEnemy.ShakeDuringFlying();
            // The light ball is attached to the child and its ID handed over, so the child's
            // FinishFall stops it.
            lNextSplitEnemy.SetLightBallSFX(Singleton<SFXManager>.Instance.Play(SFXEnum.ENE_SPLIT_LIGHTBALL, lNextSplitBaseEnemy.transform.position, lNextSplitBaseEnemy.transform, true));
            lNextSplitEnemy.SetStartAndTargetPath(lNextSplitBaseEnemy.transform.position, m_aoNextSplitEnemies_PointOnPath[i]);
            // Detached only after ShakeDuringFlying saved the spawn parent, which
            // AfterSplitComeBackToWalk restores on landing.
            lNextSplitBaseEnemy.transform.parent = null;

        }

        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_oSplit);

        // Removes the parent without the dead animation, since the split animation replaced it.
        base.Die(false);
    }

    public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave)
    {
        // Re-initialises only inactive enemies; each spawn claims a Split entry, marking it used.
        if (m_bIsActive == false)
        {
            base.Spawn(aoPathToFollow, sStage, iWave);

            m_bFlyingAnim = false;
            m_bSplittingAnim = false;

            m_bRealPause = false;
            m_fActualTime = 0;

            m_iWave = iWave;

            SplitTransformations.Split oSplit = m_oSplitTransformations.GetSplit(m_eEnemyType);
            if (oSplit != null)
            {
                m_aoNextSplitEnemies_PathElement = oSplit.GetPathElement();
                m_aoNextSplitEnemies_PointOnPath = oSplit.GetPoinOnPath();
            }
        }
    }
}
