using System.Collections;
using UnityEngine;

/// <summary>
/// BaseEnemy.
/// </summary>
public class BaseEnemy : MonoBehaviour
{
    // ---------------------------------------------------------------------
    // CONSTANTS
    // ---------------------------------------------------------------------
    /// <summary>
    /// The m_kf money label anim time.
    /// </summary>
    const float m_kfMoneyLabelAnimTime = 0.66f;

    /// <summary>
    /// The m_ci circle layer.
    /// </summary>
    const int m_ciCircleLayer = 512;

    /// <summary>
    /// The m_ks walk anim.
    /// </summary>
    protected const string mk_sWalkAnim = "Walk";

    /// <summary>
    /// The mk_s walk anim_ f.
    /// </summary>
    const string mk_sWalkAnim_F = "Walk_F";

    /// <summary>
    /// The mk_s walk anim_ b.
    /// </summary>
    const string mk_sWalkAnim_B = "Walk_B";

    /// <summary>
    /// The mk_s shake anim.
    /// </summary>
    protected const string mk_sShakeAnim = "Shake";

    /// <summary>
    /// The mk_s death anim.
    /// </summary>
    const string mk_sDeathAnim = "Death";

    /// <summary>
    /// The m_ks color property.
    /// </summary>
    const string m_ksColorProperty = "_Color";

    /// <summary>
    /// The m_f distance scale ratio.
    /// </summary>
    const float m_fDistanceScaleRatio = 0.1f;

    /// <summary>
    /// The m_kf coin text scale.
    /// </summary>
	const float m_kfCoinTextScale = 0.66f;
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    // ATTRIBUTES
    // ---------------------------------------------------------------------
    /// <summary>
    /// The m_bool dead.
    /// </summary>
    protected bool m_bDead = true;

    [SerializeField]
    protected GameObject m_oGreenLifeBar = null;

    [SerializeField]
    protected GameObject m_oRedLifeBar = null;

    [SerializeField]
    private Color m_oFreezedColor = Color.blue;

    [SerializeField]
    private float m_fFadeOutTime = 1f;

    [SerializeField]
    private float m_fPercentageOfPlayEffect = 0.8f;

    [SerializeField]
    private float m_fWaitEffectTime = 0.2f;

    [SerializeField]
    private float m_fHitCenterEffectTime = 1f;

    [SerializeField]
    private iTween.EaseType m_eHitCenterEffectTween = iTween.EaseType.linear;

    /// <summary>
    /// The m_e enemy type.
    /// </summary>
    public EnemyManager.eEnemyType m_eEnemyType;

    /// <summary>
    /// The m_e last hit tower type.
    /// </summary>
    protected TowerXMLManager.eTowerType m_eLastHitTowerType = TowerXMLManager.eTowerType.COUNT;

    [SerializeField]
    protected sGUILabel m_oMoneyLabel = null;
    [SerializeField]
    protected GameObject m_oMovementLogicObj = null;
    [SerializeField]
    private GameObject m_oProjectileTarget = null;
    [SerializeField]
    private bool m_bUseUpDownAnim = false;
    /// <summary>
    /// The ma_snd enemy battlecry.
    /// </summary>
    public AudioClip[] ma_sndEnemyBattlecry;
    /// <summary>
    /// The ma_snd enemy die.
    /// </summary>
    public AudioClip[] ma_sndEnemyDie;

    /// <summary>
    /// The m_v3_proj orig position.
    /// </summary>
    Vector3 m_v3ProjOrigPosition;

    /// <summary>
    /// The m_ks last anim played.
    /// </summary>
    protected string m_sLastAnimPlayed = string.Empty;

    /// <summary>
    /// The m_v3_orig money label pos.
    /// </summary>
    Vector3 m_v3OrigMoneyLabelPos;

    /// <summary>
    /// There are five slots because SetHitCenterEffectPath fills indices 0 to 4.
    /// </summary>
    Vector3[] m_av3HitCenterEffectPath = new Vector3[5];

    /// <summary>
    /// The m_o in match store.
    /// </summary>
    InMatchStore m_oInMatchStore;

    /// <summary>
    /// The m_o enemy movement.
    /// </summary>
    protected BaseEnemyMovement m_oEnemyMovement;

    /// <summary>
    /// The m_i_money earn on die.
    /// </summary>
    int m_iMoneyEarnOnDie;

    /// <summary>
    /// The m_f_max_enemy_life.
    /// </summary>
    protected float m_fMaxEnemyLife = 100;

    /// <summary>
    /// The m_s_enemy_stage.
    /// </summary>
    protected string m_sEnemyStage;

    /// <summary>
    /// The m_o_renderer.
    /// </summary>
    protected Renderer m_oRenderer;

    /// <summary>
    /// The m_q_initial_rotation.
    /// </summary>
    protected Quaternion m_qInitialRotation;

    /// <summary>
    /// The m_f_original_speed.
    /// </summary>
    protected float m_fOriginalSpeed;

    // enemy can be active but dead so it plays the dead animation!
    /// <summary>
    /// The m_b_is_active.
    /// </summary>
    protected bool m_bIsActive = false;

    /// <summary>
    /// The m_b_paused.
    /// </summary>
    protected bool m_bPaused = false;

    /// <summary>
    /// The m_b_stopped_by_projectile.
    /// </summary>
    protected bool m_bStoppedByProjectile = false;
    /// <summary>
    /// The m_b_stop_movement_by_projectile.
    /// </summary>
    protected bool m_bStopMovementByProjectile = false;

    /// <summary>
    /// The m_b_stopped_by_power_up.
    /// </summary>
    protected bool m_bStoppedByPowerUp = false;
    /// <summary>
    /// The m_b_stop_movement_by_power_up.
    /// </summary>
    protected bool m_bStopMovementByPowerUp = false;

    /// <summary>
    /// The m_b_continuos_damage.
    /// </summary>
    protected bool m_bContinuosDamage = false;
    /// <summary>
    /// The m_b_shaked_by_centrifuge.
    /// </summary>
    protected bool m_bShakedByCentrifuge = false;
    /// <summary>
    /// The m_b_going_right.
    /// </summary>
    protected bool m_bGoingRight = false;


    /// <summary>
    /// The m_b_check_hide.
    /// </summary>
    bool m_bCheckHide;
    // all behaviours
    /// <summary>
    /// The m_b_stopped_by_behavior.
    /// </summary>
    protected bool m_bStoppedByBehavior = false;

    /// <summary>
    /// The m_kf channel color with rest max to white.
    /// </summary>
    float m_fChannelColorWithRestMaxToWhite;
    /// <summary>
    /// The m_f_time_to_reach_normal_speed.
    /// </summary>
    float m_fTimeToReachNormalSpeed;
    /// <summary>
    /// The m_f_stop_duration.
    /// </summary>
    float m_fStopDuration;

    /// <summary>
    /// The m_o_orig_color.
    /// </summary>
    Color m_cOrigColor;

    /// <summary>
    /// The m_f_continuos_damage.
    /// </summary>
    protected float m_fContinuosDamage;

    /// <summary>
    /// The m_f_damage_mult.
    /// </summary>
    protected float m_fDamageMult;

    /// <summary>
    /// The m_f_damage_barrier.
    /// </summary>
    protected float m_fDamageBarrier;

    // general animation boolean alert
    /// <summary>
    /// The m_o_animation_manager.
    /// </summary>
    protected AnimationManager m_oAnimationManager;

    // general timers 
    /// <summary>
    /// The m_o_move to money ht.
    /// </summary>
    Hashtable m_oMoveToMoneyHT;

    /// <summary>
    /// The m_o_timer for stop.
    /// </summary>
    TimerUtils m_oTimerForStop;

    /// <summary>
    /// The m_o_timer for slow down.
    /// </summary>
    TimerUtils m_oTimerForSlowDown;

    /// <summary>
    /// The m_o_timer for continuos damage.
    /// </summary>
    TimerUtils m_oTimerForContinuosDamage;

    /// <summary>
    /// The m_o_timer death.
    /// </summary>
    TimerUtils m_oTimerDeath;

    /// <summary>
    /// The m_o_timer death anim.
    /// </summary>
    TimerUtils m_oTimerDeathAnim;

    /// <summary>
    /// The m_o_timer for hit center.
    /// </summary>
    TimerUtils m_oTimerForHitCenter;

    /// <summary>
    /// The m_o speed effect timer.
    /// </summary>
    TimerUtils m_oSpeedEffectTimer;

    /// <summary>
    /// The m_o resistance effect timer.
    /// </summary>
    TimerUtils m_oResistanceEffectTimer;

    // general SFX
    /// <summary>
    /// The m_i_sfx leader speed id.
    /// </summary>
    private int m_iSFXLeaderSpeedId = -1;
    /// <summary>
    /// The m_i_sfx leader resistance id.
    /// </summary>
    private int m_iSFXLeaderResistanceId = -1;
    /// <summary>
    /// The m_i_sfx freeze id.
    /// </summary>
    private int m_iSFXFreezeId = -1;
    /// <summary>
    /// The m_i_sfx soul index.
    /// </summary>
    private int m_iSFXSoulIndex = -1;
    /// <summary>
    /// The m_i_sfx damage index.
    /// </summary>
    private int m_iSFXDamageIndex = -1;
    /// <summary>
    /// The m_i_sfx slowdown index.
    /// </summary>
    private int m_iSFXSlowdownIndex = -1;
    /// <summary>
    /// The m_i_sfx bubble index.
    /// </summary>
    private int m_iSFXBubbleIndex = -1;
    /// <summary>
    /// The m_i_iced effect index.
    /// </summary>
    private int m_iIcedEffectIndex = -1;
    /// <summary>
    /// The m_i_smoke disappear index.
    /// </summary>
    private int m_iSmokeDisappearIndex = -1;


    /// <summary>
    /// The m_b_hit.
    /// </summary>
    protected bool m_bHit;
    /// <summary>
    /// The m_f_hit center effect percent.
    /// </summary>
    float m_fHitCenterEffectPercent;

    // asset movements
    /// <summary>
    /// The m_v3_parable peak.
    /// </summary>
    private Vector3 m_v3ParablePeak;
    /// <summary>
    /// The m_v3_initial pos.
    /// </summary>
    private Vector3 m_v3InitialPos;

    /// <summary>
    /// The m_f_life_bar_max_scale.
    /// </summary>
    protected float m_fLifeBarMaxScale;

    /// <summary>
    /// The m_fcurrent_enemy_life.
    /// </summary>
    protected float m_fCurrentEnemyLife;
    /// <summary>
    /// The m_f_base_scale.
    /// </summary>
    float m_fBaseScale;
    // ---------------------------------------------------------------------

    // ---------------------------------------------------------------------
    // METHODS
    // ---------------------------------------------------------------------
    // Used for initialization
    /// <summary>
    /// Awake this instance.
    /// </summary>
    public virtual void Awake()
    {
        // The red bar has the same scale, so only the green one is measured. UpdateLifeBar scales
        // relative to this value.
        m_fLifeBarMaxScale = m_oGreenLifeBar.transform.localScale.x; // the red is the same

        m_qInitialRotation = gameObject.transform.rotation;


        // The movement component is added at run time to the separate movement object, so Awake
        // must run only once per enemy.
        m_oEnemyMovement = m_oMovementLogicObj.AddComponent<BaseEnemyMovement>();


        m_oEnemyMovement.UseUpDownAnim = m_bUseUpDownAnim;

        m_oInMatchStore = Singleton<StoreManager>.Instance.m_oInMatchStore;


        // The largest gap between a freeze-colour channel and 1, used to blend between the frozen
        // tint and full brightness. For a freeze colour (0.2, 0.4, 1) this gives max(0.8, 0.6, 0)
        // = 0.8.
        m_fChannelColorWithRestMaxToWhite = Mathf.Max(1 - m_oFreezedColor.r, 1 - m_oFreezedColor.g, 1 - m_oFreezedColor.b);

        // store original projectile target position, to be moved when animating
        m_v3ProjOrigPosition = m_oProjectileTarget.transform.localPosition;

        m_v3OrigMoneyLabelPos = m_oMoneyLabel.transform.localPosition;

        // Each effect has its own timer so it can be paused or discarded on its own. A new timer
        // must also be added to Pause, UnPause and DiscardAllTimers.
        m_oTimerForStop = gameObject.AddComponent<TimerUtils>();

        m_oTimerForSlowDown = gameObject.AddComponent<TimerUtils>();

        m_oTimerForContinuosDamage = gameObject.AddComponent<TimerUtils>();

        m_oTimerDeath = gameObject.AddComponent<TimerUtils>();
        m_oTimerDeathAnim = gameObject.AddComponent<TimerUtils>();

        m_oTimerForHitCenter = gameObject.AddComponent<TimerUtils>();

        m_oSpeedEffectTimer = gameObject.AddComponent<TimerUtils>();
        m_oResistanceEffectTimer = gameObject.AddComponent<TimerUtils>();

        // obtain enemy's animationManager
        m_oAnimationManager = gameObject.GetComponent<AnimationManager>();
        // The renderer lookup below needs an AnimationManager on this object or on a child.
        if (m_oAnimationManager == null)
        {
            // try with children
            m_oAnimationManager = gameObject.GetComponentInChildren<AnimationManager>();
        }

        // obtain original color
        if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
        {
            // Read only when the shader has _Color. Otherwise m_cOrigColor keeps its default
            // value.
            m_cOrigColor = m_oAnimationManager.gameObject.GetComponent<Renderer>().material.color;
        }
        m_oRenderer = m_oAnimationManager.GetComponent<Renderer>();

        // One table is reused for every death. Die overwrites the "position" entry each time, and
        // HideMoneyLabel is called by message on this gameObject. "ignoretimescale" keeps the
        // label moving whatever the time scale is.
        m_oMoveToMoneyHT = iTween.Hash("time", m_kfMoneyLabelAnimTime, "ignoretimescale", true,
                                       "easytype", "linear", "position", Vector3.zero,
                                       "oncomplete", "HideMoneyLabel", "oncompletetarget", gameObject);
    }

    // Update is called once per frame
    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update()
    {
        // handle movement
        UpdateMovement();

        if (m_bIsActive && !m_bDead && !m_bPaused)
        {
            // handle continuos damage
            if (m_bContinuosDamage)
            {
                // The damage is a per-second rate, so it is scaled by the frame time: 10 per
                // second at a 0.02 s frame gives 0.2. The barrier is skipped because a flat
                // barrier taken from each small slice would usually clamp it to 0.
                EnemyHitForDamage(m_fContinuosDamage * Time.deltaTime, true, m_eLastHitTowerType);
            }
        }

        // fix rotation
        if (m_bIsActive)
        {
            // Every frame, this undoes any rotation inherited from a rotating parent.
            gameObject.transform.rotation = m_qInitialRotation;
        }

        // check deactivation
        if (m_bIsActive && m_bCheckHide && AreSFXFinished())
        {
            // Hiding waits for m_bCheckHide, set after the coin spawn or HitCenter, and for the
            // tracked effects to end.
            HideMe();
        }
    }

    /// <summary>
    /// Updates the movement.
    /// </summary>
    protected virtual void UpdateMovement()
    {
        if (m_bIsActive && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused &&
            !m_bStopMovementByProjectile && !m_bStopMovementByPowerUp && !m_bStoppedByBehavior)
        {
            m_oEnemyMovement.MoveEnemy();
        }
    }

    /// <summary>
    /// Shakes the name of the by centrifuge.
    /// </summary>
    public virtual void ShakeByCentrifuge()
    {
        Circle oParentCircle = EnemyMovement.GetParentCircle(gameObject);
        // Only enemies on circle index 2 react to the centrifuge.
        if (oParentCircle != null && oParentCircle.m_iCircleIndex == 2)
        {
            // keep in mind last animation
            m_sLastAnimPlayedBeforeCentrifuge = m_oAnimationManager.GetCurrentAnimName();
            m_oAnimationManager.PlayAnimation(mk_sShakeAnim);
            m_bShakedByCentrifuge = true;
        }
    }

    /// <summary>
    /// Gets the parent cicle.
    /// </summary>
    /// <returns>The parent cicle.</returns>
    public Circle GetParentCicle()
    {
        return EnemyMovement.GetParentCircle(gameObject);
    }

    /// <summary>
    /// The m_ks last anim played before ice skating.
    /// </summary>
    protected string m_sLastAnimPlayedBeforeIceSkating = string.Empty;

    /// <summary>
    /// The m_ks last anim played before centrifuge.
    /// </summary>
    protected string m_sLastAnimPlayedBeforeCentrifuge = string.Empty;
    /// <summary>
    /// Stops the name of the shake by centrifuge.
    /// </summary>
    public virtual void StopShakeByCentrifuge()
    {
        // recover this animation
        if (!m_sLastAnimPlayedBeforeCentrifuge.Equals(string.Empty))
        {
            // The saved name is not cleared, so a later restore without a new shake plays the same
            // animation.
            m_oAnimationManager.PlayAnimation(m_sLastAnimPlayedBeforeCentrifuge, true);
        }

        m_oAnimationManager.UnPauseAnim();
        m_bShakedByCentrifuge = false;
    }

    /// <summary>
    /// Pause the specified bIsForCircleRotation.
    /// </summary>
    /// <param name="bIsForCircleRotation">If set to <c>true</c> b is for circle rotation.</param>
    public virtual void Pause(bool bIsForCircleRotation)
    {
        if (!m_bIsActive)
        {
            return;
        }

        // first pause timers
        if (!m_bPaused)
        {
            // m_bPaused makes repeated Pause calls harmless. Inactive pooled enemies never set it.
            m_bPaused = true;

            m_oTimerForStop.Pause();
            m_oTimerForSlowDown.Pause();
            m_oTimerForContinuosDamage.Pause();
            m_oSpeedEffectTimer.Pause();
            m_oTimerForHitCenter.Pause();
            m_oResistanceEffectTimer.Pause();
            m_oTimerDeath.Pause();
            m_oTimerDeathAnim.Pause();
            iTween.Pause(this.gameObject);

            // A circle-rotation pause only stops timers and this object's tweens. Animations,
            // effects and the label keep running, so PauseCircleRotation can play the shake.
            if (!bIsForCircleRotation)
            {
                iTween.Pause(m_oProjectileTarget);
                iTween.Pause(m_oMoneyLabel.gameObject);
                iTween.Pause(m_oRenderer.gameObject);

                if (m_oAnimationManager != null)
                {
                    m_oAnimationManager.PauseAnim();
                }

                if (this.m_iIcedEffectIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.ICE_ENEMIES, this.m_iIcedEffectIndex);
                }

                if (this.m_iSFXFreezeId != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.PU_FREEZE_ENEMY, this.m_iSFXFreezeId);
                }

                if (this.m_iSmokeDisappearIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.ENE_SOUL_DISAPPEAR, this.m_iSmokeDisappearIndex);
                }

                if (this.m_iSFXBubbleIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.BUBBLE, this.m_iSFXBubbleIndex);
                }

                if (this.m_iSFXLeaderSpeedId != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.SPEED_ENEMIES, this.m_iSFXLeaderSpeedId);
                }

                if (this.m_iSFXLeaderResistanceId != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.RESISTANCE_ENEMIES, this.m_iSFXLeaderResistanceId);
                }

                if (this.m_iSFXSoulIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_iSFXSoulIndex);
                }

                if (this.m_iSFXDamageIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Pause(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, this.m_iSFXDamageIndex);
                }

                if (this.m_iSFXSlowdownIndex != -1)
                {
                    if (this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASERESISTANCE ||
                        this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASESPEED)
                    {
                        Singleton<SFXManager>.Instance.Pause(SFXEnum.GLUE_LEADERS, this.m_iSFXSlowdownIndex);
                    }
                    else if (this.m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4 )
                    {
                        Singleton<SFXManager>.Instance.Pause(SFXEnum.GLUE_BOSSES, this.m_iSFXSlowdownIndex);
                    }
                    else
                    {
                        Singleton<SFXManager>.Instance.Pause(SFXEnum.GLUE_ENEMIES, this.m_iSFXSlowdownIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uns the pause.
    /// </summary>
    /// <param name="bIsForCircleRotation">If set to <c>true</c> b is for circle rotation.</param>
    public virtual void UnPause(bool bIsForCircleRotation)
    {
        if (!m_bIsActive)
        {
            return;
        }

        if (m_bPaused)
        {
            m_bPaused = false;

            m_oTimerForStop.UnPause();
            m_oTimerForSlowDown.UnPause();
            m_oTimerForContinuosDamage.UnPause();
            m_oSpeedEffectTimer.UnPause();
            m_oTimerForHitCenter.UnPause();
            m_oResistanceEffectTimer.UnPause();
            m_oTimerDeath.UnPause();
            m_oTimerDeathAnim.UnPause();

            // Direction is recomputed before the movement tweens resume.
            m_oEnemyMovement.RecomputeDirection();
            
            iTween.Resume(this.gameObject);

            if (!bIsForCircleRotation)
            {
                iTween.Resume(m_oProjectileTarget);
                iTween.Resume(m_oMoneyLabel.gameObject);
                iTween.Resume(m_oRenderer.gameObject);

                if (m_oAnimationManager != null)
                {
                    m_oAnimationManager.UnPauseAnim();
                }

                if (this.m_iIcedEffectIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.ICE_ENEMIES, this.m_iIcedEffectIndex);
                }

                if (this.m_iSFXFreezeId != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.PU_FREEZE_ENEMY, this.m_iSFXFreezeId);
                }

                if (this.m_iSmokeDisappearIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.ENE_SOUL_DISAPPEAR, this.m_iSmokeDisappearIndex);
                }

                if (this.m_iSFXBubbleIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.BUBBLE, this.m_iSFXBubbleIndex);
                }

                if (this.m_iSFXLeaderSpeedId != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.SPEED_ENEMIES, this.m_iSFXLeaderSpeedId);
                }

                if (this.m_iSFXLeaderResistanceId != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.RESISTANCE_ENEMIES, this.m_iSFXLeaderResistanceId);
                }

                if (this.m_iSFXSoulIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_iSFXSoulIndex);
                }

                if (this.m_iSFXDamageIndex != -1)
                {
                    Singleton<SFXManager>.Instance.Unpause(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, this.m_iSFXDamageIndex);
                }

                if (this.m_iSFXSlowdownIndex != -1)
                {
                    if (this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASERESISTANCE ||
                        this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASESPEED)
                    {
                        Singleton<SFXManager>.Instance.Unpause(SFXEnum.GLUE_LEADERS, this.m_iSFXSlowdownIndex);
                    }
                    else if (this.m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                             this.m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS || 
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||                             
                             this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4)
                    {
                        Singleton<SFXManager>.Instance.Unpause(SFXEnum.GLUE_BOSSES, this.m_iSFXSlowdownIndex);
                    }
                    else
                    {
                        Singleton<SFXManager>.Instance.Unpause(SFXEnum.GLUE_ENEMIES, this.m_iSFXSlowdownIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pauses the circle rotation.
    /// </summary>
    public virtual void PauseCircleRotation()
    {
        if (!m_bIsActive)
        {
            return;
        }

        Pause(true);

        // reproduce shake animation
        if (m_oAnimationManager != null && !m_bDead)
        {
            // If the enemy's own circle is not turning, the enemy just freezes. The shake only
            // plays on the rotating circle.
            if (!IsMyCircleRotating())
            {
                m_oAnimationManager.PauseAnim();
            } else if (mk_sShakeAnim != m_oAnimationManager.GetCurrentAnimName())
            {
                // keep in mind last animation
                m_sLastAnimPlayed = m_oAnimationManager.GetCurrentAnimName();
                m_oAnimationManager.PlayAnimation(mk_sShakeAnim);
            }
        }
    }

    /// <summary>
    /// Backs to main animation after circle rotation.
    /// If the circle stayed in rotation, it DOESN'T start the walk animation.
    /// </summary>
    public virtual void BackToMainAnimationAfterCircleRotation()
    {
        if (m_oAnimationManager != null && !m_bDead && !IsMyCircleRotating())
        {
            // An empty string means nothing was recorded, so the walk animation is used instead.
            if (m_sLastAnimPlayed != string.Empty)
            {
                m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed, true);
            } else
            {
                m_oAnimationManager.PlayAnimation(mk_sWalkAnim, true);
            }
            // The restored animation is held paused until UnPauseCircleRotation resumes it.
            m_oAnimationManager.PauseAnim();
        }
    }

    /// <summary>
    /// Uns the pause circle rotation.
    /// </summary>
    public virtual void UnPauseCircleRotation()
    {
        if (!m_bIsActive)
        {
            return;
        }

        UnPause(true);

        // restore last animation
        if (m_oAnimationManager != null && !m_bDead)
        {
            // Still shaking means the circle was rotating, so the saved animation replaces the
            // shake. Otherwise the paused animation simply resumes.
            if (m_oAnimationManager.GetCurrentAnimName() == mk_sShakeAnim)
            {
                m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed, true);
            }
            else
            {
                m_oAnimationManager.UnPauseAnim();
            }
        }
    }

    /// <summary>
    /// Backs to main animation after circle rotation during tutorial.
    /// Difference from other methods is it it does NOT pause all timers. (In the tutorial, there's a button to unpause, 
    /// so I wanted to avoid messing with it. Hence, this one is available for calls only in the tutorial. Sorry.)
    /// </summary>
    public virtual void UnPauseCircleRotationDuringTutorial()
    {
        // restore last animation
        if (m_oAnimationManager != null && !m_bDead)
        {
            if (m_oAnimationManager.GetCurrentAnimName() == mk_sShakeAnim)
            {
                m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed, true);
                // The restored animation stays paused because the tutorial keeps the game paused
                // here.
                m_oAnimationManager.PauseAnim();
            }
        }
    }

    /// <summary>
    /// Activates the ice skating slow down.
    /// </summary>
    /// <param name="fIceSlowDownMult">If set to <c>true</c> f ice slow down.</param>
    public virtual void ActivateIceSkatingSlowDown(float fIceSlowDownMult)
    {
        // early exit
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        // Saved so DeactivateIceSkatingSlowDown can restore it.
        m_sLastAnimPlayedBeforeIceSkating = m_oAnimationManager.GetCurrentAnimName();
        m_oAnimationManager.PlayAnimation(mk_sShakeAnim);
        m_oEnemyMovement.ActivateIceSkatingSlowDown(fIceSlowDownMult);
    }

    /// <summary>
    /// Determines whether is ice skating.
    /// </summary>
    /// <returns><c>true</c> if is ice skating; otherwise, <c>false</c>.</returns>
    public bool IsIceSkating()
    {
        return m_oEnemyMovement.IsZigZagActive();
    }

    /// <summary>
    /// Deactivates the ice skating slow down.
    /// </summary>
    public virtual void DeactivateIceSkatingSlowDown()
    {
        // early exit
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        m_oAnimationManager.PlayAnimation(m_sLastAnimPlayedBeforeIceSkating);
        
        m_oEnemyMovement.DeactivateIceSkatingSlowDown();
    }

    /// <summary>
    /// Enemies the hit center.
    /// </summary>
    public virtual void EnemyHitCenter()
    {
        // don't call this when dead
        if (!m_bHit)
        {
            // m_bHit makes a second call a no-op and also blocks every damage and stop entry
            // point.
            m_bHit = true;

            // Deregistered from targeting before the fade starts.
            Singleton<EnemyManager>.Instance.EnemieNoMoreActive(this);
            FadeOut();
        }
    }

    /// <summary>
    /// Deregisters the SFX.
    /// </summary>
    /// <param name="eType">E type.</param>
    /// <param name="iIndex">I index.</param>
    protected void DeregisterSFX(SFXEnum eType, ref int iIndex)
    {
        if (iIndex != -1)
        {
            // The id is passed by ref and set to -1 afterwards. -1 marks "no effect tracked" for
            // every SFX id in this class.
            Singleton<SFXManager>.Instance.DeregisterFXFinish(eType, ref iIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
            iIndex = -1;
        }
    }

    /// <summary>
    /// Sets the leader speed multiplier.
    /// </summary>
    /// <param name="fSpeedMult">F speed mult.</param>
    public void SetLeaderSpeedMultiplier(float fSpeedMult, float fDuration)
    {
        // early exit
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        m_oEnemyMovement.SetLeaderSpeedMultiplier(fSpeedMult);

        // wait for duration to reset speed multiplier
        m_oSpeedEffectTimer.Start(fDuration, ResetLeaderSpeedMultiplier, true);

        m_iSFXLeaderSpeedId = Singleton<SFXManager>.Instance.Play(SFXEnum.SPEED_ENEMIES,
                                                                  this.m_oEnemyMovement.transform.position,
                                                                  this.gameObject.transform,
                                                                  SFXManager.Hash("simulationSpace", ParticleSystemSimulationSpace.Local),
                                                                  true);

    }

    /// <summary>
    /// Resets the leader speed multiplier.
    /// </summary>
    private void ResetLeaderSpeedMultiplier()
    {
        m_oEnemyMovement.SetLeaderSpeedMultiplier(1);

        if (m_iSFXLeaderSpeedId != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.SPEED_ENEMIES, m_iSFXLeaderSpeedId, true);
            m_iSFXLeaderSpeedId = -1;
        }
    }

    /// <summary>
    /// Sets the damage multiplier.
    /// </summary>
    /// <param name="fDamageMult">F damage mult.</param>
    public void SetDamageMultiplier(float fDamageMult, float fDuration)
    {
        m_fDamageMult = fDamageMult;

        // wait for duration to reset damage multiplier
        m_oResistanceEffectTimer.Start(fDuration, ResetDamageMultiplier, true);

        m_iSFXLeaderResistanceId = Singleton<SFXManager>.Instance.Play(SFXEnum.RESISTANCE_ENEMIES,
                                                                       this.m_oEnemyMovement.transform.position,
                                                                       this.gameObject.transform,
                                                                       SFXManager.Hash("simulationSpace", ParticleSystemSimulationSpace.Local),
                                                                       true);
    }

    /// <summary>
    /// Resets the damage multiplier.
    /// </summary>
    private void ResetDamageMultiplier()
    {
        m_fDamageMult = 1f;

        if (m_iSFXLeaderResistanceId != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.RESISTANCE_ENEMIES, m_iSFXLeaderResistanceId, true);
            m_iSFXLeaderResistanceId = -1;
        }
    }

    /// <summary>
    /// Determines whether is my circle rotating.
    /// </summary>
    /// <returns><c>true</c> if is my circle rotating; otherwise, <c>false</c>.</returns>
    protected bool IsMyCircleRotating()
    {
        // The nearest ancestor with a Circle decides. With no Circle in the chain, the result is
        // false.
        for (Transform trParent = gameObject.transform.parent; trParent != null; trParent = trParent.transform.parent)
        {
            Circle scriptCircle = trParent.gameObject.GetComponent<Circle>();

            if (scriptCircle != null)
            {
                return scriptCircle.IsRotating();
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the life.
    /// </summary>
    /// <param name="fLife">F life.</param>
    public void AddLife(float fLife)
    {
        m_fCurrentEnemyLife += fLife;

        // Healing never goes past the maximum.
        if (m_fCurrentEnemyLife >= m_fMaxEnemyLife)
        {
            m_fCurrentEnemyLife = m_fMaxEnemyLife;
        }

        UpdateLifeBar();
    }

    /// <summary>
    /// Updates the life bar.
    /// </summary>
    protected void UpdateLifeBar()
    {
        Vector3 v3Scale = m_oGreenLifeBar.transform.localScale;
        // Example: a max scale of 2 at 25 of 100 life gives 0.5. m_fMaxEnemyLife must be non-zero.
        v3Scale.x = m_fLifeBarMaxScale * (m_fCurrentEnemyLife / m_fMaxEnemyLife);
        m_oGreenLifeBar.transform.localScale = v3Scale;
    }

    /// <summary>
    /// Die.
    /// </summary>
    /// <param name="bWithDeadAnimation">If set to <c>true</c> b with dead animation.</param>
    protected virtual void Die(bool bWithDeadAnimation)
    {
        // Effects, tweens and timers are cleared first, so nothing left over fires on a dead
        // enemy. The death timers below start after the discard, so they survive it.
        StopAllSFX();
        StopAllTween();
        DiscardAllTimers();

        // for making the money thing appear
        if (m_iMoneyEarnOnDie != 0)
        {
            m_oMoneyLabel.gameObject.SetActive(true);
            Vector3 v3MoneyTarget = m_v3OrigMoneyLabelPos;
            v3MoneyTarget.y += 0.5f;
            InitMoneyLabelPos();
            // The target is converted only after InitMoneyLabelPos has detached the label, because
            // the tween moves the label in world space.
            v3MoneyTarget = m_oMoneyLabel.transform.TransformPoint(v3MoneyTarget);
            m_oMoveToMoneyHT["position"] = v3MoneyTarget;
            iTween.MoveTo(m_oMoneyLabel.gameObject, m_oMoveToMoneyHT);
            // and earn the money!
            m_oInMatchStore.EarnMoney(m_iMoneyEarnOnDie);
        }

        // notify others
        Singleton<EnemyManager>.Instance.EnemyDied((int)m_eEnemyType, gameObject);

        // Set after EnemyDied is notified. From here on, every damage, stop and slowdown entry
        // point returns early.
        m_bDead = true;
        // deregister enemy for being targeted from this moment on      
        Singleton<EnemyManager>.Instance.EnemieNoMoreActive(this);

        // for making it appear (if required)
        if (bWithDeadAnimation)
        {
            m_oEnemyMovement.DeactivateIceSkatingSlowDown();

            m_oAnimationManager.UnPauseAnim();
            // ensure speed is normal
            m_oAnimationManager.ResetSpeed();
            // play DEATH anim!!
            m_oAnimationManager.PlayAnimation(mk_sDeathAnim, true);

            // wait for animation end
            FinishBackToNormalSpeed();
            m_oTimerDeathAnim.Start(m_oAnimationManager.GetAnimDuration(mk_sDeathAnim), FinishedDeadAnim, true);
            // Coin spawn and hide wait for the death animation plus 0.3 s, but never less than the
            // money label tween. A 0.2 s animation gives 0.66 s and a 1.0 s animation gives 1.3 s.
            m_oTimerDeath.Start(Mathf.Max(m_oAnimationManager.GetAnimDuration(mk_sDeathAnim) + 0.3f, m_kfMoneyLabelAnimTime), SpawnCoinAndCheckHide, true);
        }
        else
        {
            SpawnCoinAndCheckHide();
        }
    }

    /// <summary>
    /// Ares the SFX finished.
    /// </summary>
    /// <returns><c>true</c>, if SF xs finished was aresed, <c>false</c> otherwise.</returns>
    protected virtual bool AreSFXFinished()
    {
        // Each check clears ids whose effects have ended, so this works as a lazy cleanup as well
        // as a test.
        if (this.m_iSFXBubbleIndex != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.BUBBLE, this.m_iSFXBubbleIndex))
        {
            this.m_iSFXBubbleIndex = -1;
        }

        if (this.m_iSFXDamageIndex != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, this.m_iSFXDamageIndex))
        {
            this.m_iSFXDamageIndex = -1;
        }

        if (this.m_iSFXFreezeId != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.PU_FREEZE_ENEMY, this.m_iSFXFreezeId))
        {
            this.m_iSFXFreezeId = -1;
        }

        if (this.m_iSFXLeaderResistanceId != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.RESISTANCE_ENEMIES, this.m_iSFXLeaderResistanceId))
        {
            this.m_iSFXLeaderResistanceId = -1;
        }

        if (this.m_iSFXLeaderSpeedId != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.SPEED_ENEMIES, this.m_iSFXLeaderSpeedId))
        {
            this.m_iSFXLeaderSpeedId = -1;
        }

        if (this.m_iSFXSlowdownIndex != -1)
        {
            if (this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASERESISTANCE ||
                this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASESPEED)
            {
                if (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.GLUE_LEADERS, this.m_iSFXSlowdownIndex))
                {
                    this.m_iSFXSlowdownIndex = -1;
                }
            }
            else if (this.m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS ||                     
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 ||                             
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||                             
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||                             
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4)
            {
                if (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.GLUE_BOSSES, this.m_iSFXSlowdownIndex))
                {
                    this.m_iSFXSlowdownIndex = -1;
                }
            }
            else if (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.GLUE_ENEMIES, this.m_iSFXSlowdownIndex))
            {
                this.m_iSFXSlowdownIndex = -1;
            }
        }

        if (this.m_iSFXSoulIndex != -1 &&
            !Singleton<SFXManager>.Instance.IsAlive(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_iSFXSoulIndex))
        {
            this.m_iSFXSoulIndex = -1;
        }

        // True only when all seven tracked ids are -1. m_iIcedEffectIndex and
        // m_iSmokeDisappearIndex are not part of this check.
        return this.m_iSFXBubbleIndex == -1 &&
               this.m_iSFXDamageIndex == -1 &&
               this.m_iSFXFreezeId == -1 &&
               this.m_iSFXLeaderResistanceId == -1 &&
               this.m_iSFXLeaderSpeedId == -1 &&
               this.m_iSFXSlowdownIndex == -1 &&
               this.m_iSFXSoulIndex == -1;
    }

    /// <summary>
    /// Finisheds the dead anim.
    /// </summary>
    protected virtual void FinishedDeadAnim()
    {
        // do nothing
    }
    
    /// <summary>
    /// Inits the money label pos.
    /// </summary>
    private void InitMoneyLabelPos()
    {
        m_oMoneyLabel.transform.localPosition = m_v3OrigMoneyLabelPos;
        m_oMoneyLabel.text = "+" + m_iMoneyEarnOnDie;
        // Setting the parent to null keeps the world position, so the label stays put and visible
        // after the enemy is pooled and deactivated. HideMoneyLabel re-parents it.
        m_oMoneyLabel.transform.parent = null;
    }

    /// <summary>
    /// Spawns the coin and check hide.
    /// </summary>
    protected void SpawnCoinAndCheckHide()
    {
        // spawn coin

        this.SpawnCoin();

        m_bCheckHide = true;
    }

    /// <summary>
    /// Spawns the coin.
    /// </summary>
    private void SpawnCoin()
    {
        // These types never drop a coin.
        if (m_eEnemyType != EnemyManager.eEnemyType.TINYWINGS &&
            m_eEnemyType != EnemyManager.eEnemyType.ANGRYBIRD &&
            m_eEnemyType != EnemyManager.eEnemyType.MOSQUITO &&
            m_eEnemyType != EnemyManager.eEnemyType.TIGERMOSQUITO &&
            m_eEnemyType != EnemyManager.eEnemyType.GHOSTBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.GENERATORBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.INHIBITORBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.HEAVYFOOTBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_1 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_2 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_3 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_4)
        {
            Singleton<InGameCoinsManager>.Instance.SpawnCoin(m_oEnemyMovement.transform);
        }
    }

    /// <summary>
    /// Enemies the hit for demage.
    /// </summary>
    /// <param name="fDemange">F demange.</param>
    public void EnemyHitForDamage(float fDamage, TowerXMLManager.eTowerType eTowerType)
    {
        // Applies the barrier and the damage multiplier, and does not count as a power-up.
        EnemyHitForDamage(fDamage, false, eTowerType);
    }
    /// <summary>
    /// Enemies the hit for damage.
    /// </summary>
    /// <param name="fDamage">F damage.</param>
    /// <param name="bIgnoreBarrier">If set to <c>true</c> b ignore barrier.</param>
    public void EnemyHitForDamage(float fDamage, bool bIgnoreBarrier, TowerXMLManager.eTowerType eTowerType)
    {
        EnemyHitForDamage(fDamage, bIgnoreBarrier, false, eTowerType);
    }
    /// <summary>
    /// Enemies the hit for damage.
    /// </summary>
    /// <param name="fDemange">F demange.</param>
    /// <param name="bIgnoreBarrier">If set to <c>true</c> b ignore barrier.</param>
    /// <param name="bIgnoreDamageMult">If set to <c>true</c> b ignore damage mult.</param>
    public virtual void EnemyHitForDamage(float fDamage, bool bIgnoreBarrier, bool bIgnoreDamageMult, TowerXMLManager.eTowerType eTowerType)
    {
        EnemyHitForDamage(fDamage, bIgnoreBarrier, bIgnoreDamageMult, eTowerType, false);
    }
    /// <summary>
    /// Enemies the hit for damage.
    /// </summary>
    /// <param name="fDemange">F demange.</param>
    /// <param name="bIgnoreBarrier">If set to <c>true</c> b ignore barrier.</param>
    /// <param name="bIgnoreDamageMult">If set to <c>true</c> b ignore damage mult.</param>
    public virtual void EnemyHitForDamage(float fDemange, bool bIgnoreBarrier, bool bIgnoreDamageMult, TowerXMLManager.eTowerType eTowerType, bool bSourceIsPU)
    {
        // early exit
        if (!m_bIsActive || m_bDead || m_bHit)
        {
            return;
        }

        // Recorded before any early return below, so later continuous-damage ticks are attributed
        // to the last tower that hit.
        m_eLastHitTowerType = eTowerType;

        // Example: 10 damage with multiplier 1.5 and barrier 3 gives 12. A barrier larger than the
        // scaled hit gives 0, never a heal.
        float fDamage = fDemange * (bIgnoreDamageMult ? 1 : m_fDamageMult) - (bIgnoreBarrier ? 0 : m_fDamageBarrier);
        if (fDamage < 0)
        {
            fDamage = 0;
        }

        m_fCurrentEnemyLife -= fDamage;
        // Life is clamped to 0 before Die, and UpdateLifeBar still runs afterwards, so the bar
        // ends empty.
        if (m_fCurrentEnemyLife <= 0)
        {
            m_fCurrentEnemyLife = 0;
            Die(true);
        }

        UpdateLifeBar();
    }

    /// <summary>
    /// Enemies the hit for continuos damage.
    /// </summary>
    /// <param name="fDamage">F damage.</param>
    /// <param name="fDuration">F duration.</param>
    public virtual void EnemyHitForContinuosDamage(float fDamage, float fDuration)
    {
        // early exit
        if (!m_bIsActive || m_bDead || m_bHit)
        {
            return;
        }

        // start timer
        m_oTimerForContinuosDamage.Start(fDuration, FinishContinuosDamage, true);

        // A new call replaces the rate rather than adding to it, and restarts the timer.
        m_fContinuosDamage = fDamage;
        m_bContinuosDamage = true;
    }

    /// <summary>
    /// Finishes the continuos damage.
    /// </summary>
    private void FinishContinuosDamage()
    {
        m_bContinuosDamage = false;
    }

    /// <summary>
    /// Enemies the hit for continuos damage.
    /// </summary>
    /// <param name="fDamage">F damage.</param>
    public virtual void EnemyHitForContinuosDamage(float fDamage)
    {
        // early exit
        if (!m_bIsActive || m_bDead || m_bHit)
        {
            return;
        }

        // One frame's share of a per-second rate, without the barrier.
        EnemyHitForDamage(fDamage * Time.deltaTime, true, m_eLastHitTowerType);
    }

    /// <summary>
    /// Enemies the hit for slowdown.
    /// </summary>
    /// <param name="fSlowdownFactor">F slowdown factor.</param>
    /// <param name="fSlowdownDuration">F slowdown duration.</param>
    public virtual void EnemyHitForSlowdown(float fSlowdownFactor, float fSlowdownDuration)
    {
        // early exit
        if (!m_bIsActive || m_bDead || m_bHit || m_bStopMovementByPowerUp || m_bStopMovementByProjectile)
        {
            return;
        }

        // if slowdown not active yet
        if (!IsSlowDownActive())
        {
            m_iSFXBubbleIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.BUBBLE, m_oEnemyMovement.transform.position, this.gameObject.transform, false);
            // The bubble plays once and clears its own id through DeregisterSFX when it ends. The
            // glue effect below loops until FinishSlowDown stops it.
            Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.BUBBLE, ref this.m_iSFXBubbleIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));

            if (this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASERESISTANCE ||
                this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASESPEED)
            {
                this.m_iSFXSlowdownIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.GLUE_LEADERS, m_oEnemyMovement.transform.position, this.gameObject.transform, true);
            }
            else if (this.m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4)
            {
                this.m_iSFXSlowdownIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.GLUE_BOSSES, this.m_oEnemyMovement.transform.position, this.gameObject.transform, true);
            }
            else
            {
                this.m_iSFXSlowdownIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.GLUE_ENEMIES, this.m_oEnemyMovement.transform.position, this.gameObject.transform, true);
            }

            m_oEnemyMovement.SetSpeedSlowDownMult(fSlowdownFactor);

            if (m_oAnimationManager != null)
            {
                // Animation speed is the inverse of the factor: a factor of 2 plays at half speed.
                // The factor must be non-zero.
                m_oAnimationManager.SetSpeed(1f / fSlowdownFactor);
            }
        }

        // starts or restarts slow down timer
        m_oTimerForSlowDown.Start(fSlowdownDuration, FinishSlowDown, true);
    }

    /// <summary>
    /// Finishes the slow down.
    /// </summary>
    private void FinishSlowDown()
    {
        // Not immediate: the glue fades and its id is cleared by the finish callback.
        this.StopSFXGlue(false);

        m_oEnemyMovement.SetSpeedSlowDownMult(1);

        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.SetSpeed(1f);
        }
    }

    /// <summary>
    /// Enemies the hit for stop.
    /// </summary>
    /// <param name="fStopDuration">F stop duration.</param>
    /// <param name="bStopByPowerUp">If set to <c>true</c> b stop by power up.</param>
    public void EnemyHitForStop(float fStopDuration, bool bStopByPowerUp)
    {
        EnemyHitForStop(fStopDuration, 0f, bStopByPowerUp);
    }
    /// <summary>
    /// Enemies the hit for stop.
    /// </summary>
    /// <param name="fStopDuration">F stop duration.</param>
    /// <param name="fTimeToReachNormalSpeed">F time to reach normal speed.</param>
    /// <param name="bStopByPowerUp">If set to <c>true</c> b stop by power up.</param>
    public virtual void EnemyHitForStop(float fStopDuration, float fTimeToReachNormalSpeed, bool bStopByPowerUp)
    {
        // early exit
        if (!m_bIsActive || m_bDead || m_bHit || (m_bStoppedByProjectile && !bStopByPowerUp))
        {
            return;
        }

        // stops slow down!!
        if (IsSlowDownActive())
        {
            // An active slowdown is ended first, so its glue effect and animation speed do not mix
            // with the freeze.
            m_oTimerForSlowDown.FinishTimer();
        }

        bool bBossBehaviour = (m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                               m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                               m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS ||
                               m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 || 
                               m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||
                               m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||
                               m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4 ||
                               m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS
                              );

        m_fTimeToReachNormalSpeed = fTimeToReachNormalSpeed;

        // 0.2 is to finish the animation, only when a boss is not stopped by a power up
        if (bBossBehaviour && !bStopByPowerUp)
        {
            // Bosses hit by a projectile only pause for 0.2 s, long enough to finish the slow-down
            // animation. Power-ups use the full duration.
            m_fStopDuration = 0.2f;
        }
        else
        {
            m_fStopDuration = fStopDuration;
        }

        // if being stopped by a power up, stop other power up!
        if (bStopByPowerUp)
        {
            // if being stopped by a projectile, cancel this
            if (m_bStoppedByProjectile)
            {
                // Cancels the projectile stop in whichever phase it is in: the frozen wait uses
                // the stop timer, and the recovery uses a tween on this gameObject.
                if (m_bStopMovementByProjectile)
                {
                    // cancel wait
                    m_oTimerForStop.Discard();

                    m_bStopMovementByProjectile = false;
                }
                else
                {
                    // cancel back to normal speed
                    iTween.Stop(gameObject);
                }

                // Restores speed, colour and clears m_bStoppedByProjectile before the power-up
                // stop begins.
                FinishBackToNormalSpeed();
            }

            StartSlowDownToStop();
        }
        else
        {
            if (bBossBehaviour)
            {
                // Bosses decelerate through a tween, and no ice or freeze effect is played for
                // them.
                StartSlowDownToStop(true);
            }
            else
            {
                // if being stopped by a powerup, cancel this
                if (m_bStoppedByPowerUp)
                {
                    // Mirror of the power-up branch: a projectile on a non-boss replaces a running
                    // power-up stop.
                    if (m_bStopMovementByPowerUp)
                    {
                        // cancel wait
                        m_oTimerForStop.Discard();

                        m_bStopMovementByPowerUp = false;
                    }
                    else
                    {
                        // cancel back to normal speed
                        iTween.Stop(gameObject);
                    }

                    FinishBackToNormalSpeed();
                }

                // stop the enemy!
                m_bStoppedByProjectile = true;
                // m_bStoppedByProjectile covers the whole episode, including recovery.
                // m_bStopMovementByProjectile covers only the frozen part that UpdateMovement
                // checks.
                m_bStopMovementByProjectile = true;

                // The ice effect is played once. A repeat stop while it is still tracked reuses
                // it.
                if (this.m_iIcedEffectIndex == -1)
                {
                    m_iIcedEffectIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.ICE_ENEMIES, gameObject.transform.position, gameObject.transform, true);
                }

                // wait for duration to reset gameobject
                m_oTimerForStop.Start(m_fStopDuration, StartBackToNormalSpeed, true);

                // stop animations
                if (m_oAnimationManager != null)
                {
                    m_oAnimationManager.PauseAnim();
                    if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
                    {
                        m_oAnimationManager.GetComponent<Renderer>().material.color = m_oFreezedColor;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Determines whether this instance is slow down active.
    /// </summary>
    /// <returns><c>true</c> if this instance is slow down active; otherwise, <c>false</c>.</returns>
    public bool IsSlowDownActive()
    {
        return m_oTimerForSlowDown.IsRunning;
    }

    /// <summary>
    /// Determines whether this instance is stop by projectile active.
    /// </summary>
    /// <returns><c>true</c> if this instance is stop by projectile active; otherwise, <c>false</c>.</returns>
    public bool IsStopByProjectileActive()
    {
        return m_bStoppedByProjectile;
    }

    /// <summary>
    /// Determines whether this instance is stop by power up active.
    /// </summary>
    /// <returns><c>true</c> if this instance is stop by power up active; otherwise, <c>false</c>.</returns>
    public bool IsStopByPowerUpActive()
    {
        return m_bStoppedByPowerUp;
    }

    public bool IsActive()
    {
        return m_bIsActive;
    }

    /// <summary>
    /// Starts the slow down until stopped.
    /// </summary>
    /// <param name="bBossBehaviour">If set to <c>true</c> b boss behaviour.</param>
    private void StartSlowDownToStop()
    {
        StartSlowDownToStop(false);
    }
    private void StartSlowDownToStop(bool bBossBehaviour)
    {
        // early exit for optimizations
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        if (!bBossBehaviour && this.m_iSFXFreezeId == -1)
        {
            this.m_iSFXFreezeId = Singleton<SFXManager>.Instance.Play(SFXEnum.PU_FREEZE_ENEMY, this.m_oEnemyMovement.transform.position, this.gameObject.transform, true);
        }

        // prepare animations
        if (m_oAnimationManager != null)
        {
            // Without an AnimationManager none of the stop flags are set and no tween starts.
            if (bBossBehaviour)
            {
                // stop is notified by here!! since this are the bosses, active movement is still active PD:LEGACY NAME
                m_bStoppedByProjectile = true;
            }
            else
            {
                m_bStoppedByPowerUp = true;
            }

            // The multiplier is reset to 1 so the deceleration always starts from full speed.
            m_oEnemyMovement.SetFreezeControlMultiplier(1);

            // slowdown normal walk animation
            if (!bBossBehaviour)
            {
                m_oAnimationManager.ResetSpeed();
            }

            // Bosses decelerate over the fixed m_fDistanceScaleRatio seconds (0.1). Others use the
            // caller's m_fTimeToReachNormalSpeed, which is also the time used to recover.
            float fSlTime = bBossBehaviour ? m_fDistanceScaleRatio : m_fTimeToReachNormalSpeed;

            // go for the full control slowdown! slow down the enemy from 1 to 0!
            iTween.ValueTo(gameObject, iTween.Hash("from", m_fOriginalSpeed,
                                                   "to", 0f, "time", fSlTime,
                                                   "onupdatetarget", gameObject,
                                                   "onupdate", "UpdateSlowDownToStop",
                                                   "oncompletetarget", gameObject,
                                                   "oncomplete", "FinishSlowDownToStop")); // code behind
        }
    }

    /// <summary>
    /// Starts the back to normal speed.
    /// </summary>
    private void StartBackToNormalSpeed()
    {
        // early exit for optimizations
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        // prepare animations
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.UnPauseAnim();
            m_oEnemyMovement.SetFreezeControlMultiplier(0f);
            // The animation is unpaused but held at speed 0, so it speeds up together with the
            // movement instead of jumping back to full speed.
            m_oAnimationManager.SetSpeed(0f);

            // speed the enemy back up from 0 to its original speed
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f,
                                                   "to", m_fOriginalSpeed,
                                                   "time", m_fTimeToReachNormalSpeed,
                                                   "onupdatetarget", gameObject,
                                                   "onupdate", "UpdateBackToNormalSpeed",
                                                   "oncompletetarget", gameObject,
                                                   "oncomplete", "FinishBackToNormalSpeed")); // code behind

            // then it can't be moved more
            if (m_bStopMovementByProjectile)
            {
                m_bStopMovementByProjectile = false;
                if (this.m_iIcedEffectIndex != -1)
                {
                    Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.ICE_ENEMIES, ref this.m_iIcedEffectIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
                    // The effect is stopped without the immediate flag, with a finish callback
                    // registered first. DeregisterSFX then resets the id once the effect has
                    // faded, and AreSFXFinished waits for that.
                    Singleton<SFXManager>.Instance.Stop(SFXEnum.ICE_ENEMIES, m_iIcedEffectIndex, false);
                }
            }

            if (m_bStopMovementByPowerUp)
            {
                m_bStopMovementByPowerUp = false;

                if (this.m_iSFXFreezeId != -1)
                {
                    Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.PU_FREEZE_ENEMY, ref this.m_iSFXFreezeId, new SFXData.SFXEventWithValue(this.DeregisterSFX));
                    Singleton<SFXManager>.Instance.Stop(SFXEnum.PU_FREEZE_ENEMY, m_iSFXFreezeId, false);
                }
            }
        }
    }
    
    /// <summary>
    /// Updates the back to normal speed.
    /// </summary>
    /// <param name="fValue">F value.</param>
    private void UpdateBackToNormalSpeed(float fValue)
    {
        // The ratio climbs from 0 to 1 over m_fTimeToReachNormalSpeed. Movement and animation
        // speed rise together.
        float fSlMult = fValue / m_fOriginalSpeed;
        m_oEnemyMovement.SetFreezeControlMultiplier(fSlMult);
        m_oAnimationManager.SetSpeed(fSlMult);

        // reset color
        float fRestColor = m_fChannelColorWithRestMaxToWhite * fSlMult;
        if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
        {                        
            Color oColor = m_oFreezedColor;
            oColor.r = Mathf.Clamp01(oColor.r + fRestColor);
            oColor.g = Mathf.Clamp01(oColor.g + fRestColor);
            oColor.b = Mathf.Clamp01(oColor.b + fRestColor);
            m_oAnimationManager.gameObject.GetComponent<Renderer>().material.color = oColor;
        }
    }

    /// <summary>
    /// Updates the slow down to stop.
    /// </summary>
    /// <param name="fValue">F value.</param>
    private void UpdateSlowDownToStop(float fValue)
    {
        // The tween runs from m_fOriginalSpeed to 0, so this ratio is a multiplier going from 1 to
        // 0. m_fOriginalSpeed must be non-zero.
        float fSlMult = fValue / m_fOriginalSpeed;
        m_oEnemyMovement.SetFreezeControlMultiplier(fSlMult);

        // Bosses keep their animation speed while slowing and only the movement multiplier
        // changes.
        if (m_eEnemyType != EnemyManager.eEnemyType.GENERATORBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.GHOSTBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_1 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_2 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_3 &&
            m_eEnemyType != EnemyManager.eEnemyType.SPLITBOSS_4 &&
            m_eEnemyType != EnemyManager.eEnemyType.INHIBITORBOSS &&
            m_eEnemyType != EnemyManager.eEnemyType.HEAVYFOOTBOSS)
        {
            m_oAnimationManager.SetSpeed(fSlMult);
        }

        // modify color
        float fRestColor = m_fChannelColorWithRestMaxToWhite * (1 - fSlMult);
        if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
        {
            Color oColor = m_cOrigColor;
            oColor.r = Mathf.Clamp(oColor.r - fRestColor, m_oFreezedColor.r, 1);
            oColor.g = Mathf.Clamp(oColor.g - fRestColor, m_oFreezedColor.g, 1);
            oColor.b = Mathf.Clamp(oColor.b - fRestColor, m_oFreezedColor.b, 1);
            m_oAnimationManager.gameObject.GetComponent<Renderer>().material.color = oColor;
        }
    }

    /// <summary>
    /// Finishes the slow down to stop.
    /// </summary>
    private void FinishSlowDownToStop()
    {
        if (!m_bIsActive || m_bDead)
        {
            return;
        }

        // set us to correct fSpeedMult
        m_oAnimationManager.PauseAnim();
        // Set for both boss and power-up stops. UpdateMovement halts on this flag until
        // StartBackToNormalSpeed clears it.
        m_bStopMovementByPowerUp = true;

        if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
        {
            m_oAnimationManager.gameObject.GetComponent<Renderer>().material.color = m_oFreezedColor;
        }

        // wait for duration to come back to normal
        m_oTimerForStop.Start(m_fStopDuration, StartBackToNormalSpeed, true);
    }

    /// <summary>
    /// Finishes the back to normal speed.
    /// </summary>
    protected virtual void FinishBackToNormalSpeed()
    {
        if (!m_bIsActive || m_bDead)
        {
            return;
        }
        
        ResetFreezeControlMultiplier();
        
        m_oAnimationManager.ResetSpeed();

        if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
        {
            m_oAnimationManager.gameObject.GetComponent<Renderer>().material.color = m_cOrigColor;
        }

        // Only one flag is cleared per call, the projectile flag first. A power-up stop that
        // replaced a projectile stop has already cleared the projectile flag through this method.
        if (m_bStoppedByProjectile)
        {
            m_bStoppedByProjectile = false;
        }
        else if (m_bStoppedByPowerUp)
        {
            m_bStoppedByPowerUp = false;
        }
    }

    // if so, must be reverted for the others to not happen...
    /// <summary>
    /// Resets the freeze control multiplier.
    /// </summary>
    private void ResetFreezeControlMultiplier()
    {
        m_oEnemyMovement.SetFreezeControlMultiplier(1);
    }
    
    /// <summary>
    /// Entereds the in path element.
    /// </summary>
    /// <param name="aoPathToFollow">Ao path to follow.</param>
    /// <param name="oPathElement">O path element.</param>
    public virtual void EnteredInPathElement(GameObject[] aoPathToFollow, PathElement oPathElement)
    {
        // just announce them you've entered in this
        m_oEnemyMovement.CheckNewPathElement(aoPathToFollow, oPathElement);
    }

    /// <summary>
    /// Spawn the specified aoPathToFollow, sStage and iWave.
    /// </summary>
    /// <param name="aoPathToFollow">Ao path to follow.</param>
    /// <param name="sStage">S stage.</param>
    /// <param name="iWave">I wave.</param>
    public virtual void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave)
    {
        // Only an inactive, pooled enemy is reset. Calling Spawn on an active one does nothing.
        if (!m_bIsActive)
        {
            // fix transform
            gameObject.transform.parent = null;
            gameObject.transform.rotation = m_qInitialRotation;

            // rest to initial values
            m_sEnemyStage = sStage;

            // 0 means the scale has not been captured yet, so the base scale is read only on the
            // first spawn.
            if (m_fBaseScale == 0)
            {
                m_fBaseScale = gameObject.transform.localScale.x;
            }

            // set up the enemy so they can move
            m_oMoneyLabel.gameObject.SetActive(false);


            float fNewSpeed = m_fOriginalSpeed = Singleton<EnemyManager>.Instance.GetEnemySpeed((int)m_eEnemyType, this.m_sEnemyStage);
            m_oEnemyMovement.InitialSetup(aoPathToFollow, fNewSpeed);

            // fix projectile target pos
            m_oProjectileTarget.transform.localPosition = m_v3ProjOrigPosition;

            m_iMoneyEarnOnDie = Singleton<EnemyManager>.Instance.GetEnemyMoneyEarnFromEnum((int)this.m_eEnemyType, m_sEnemyStage);
            // Life starts full, and the max is per type, stage and wave.
            m_fCurrentEnemyLife = m_fMaxEnemyLife = Singleton<EnemyManager>.Instance.GetEnemyLife((int)m_eEnemyType, m_sEnemyStage, iWave);
            m_fDamageBarrier = Singleton<EnemyManager>.Instance.GetEnemyDemageBarrier((int)m_eEnemyType, m_sEnemyStage);

            // Sets the multiplier back to 1 and stops any resistance effect left from the previous
            // life.
            ResetDamageMultiplier();
            ResetFreezeControlMultiplier();

            // set height to max (draw)
            Vector3 v3Scale = m_oGreenLifeBar.transform.localScale;
            v3Scale.x = m_fLifeBarMaxScale;
            m_oGreenLifeBar.transform.localScale = v3Scale;

            // make appear
            UpdateFadeOut(1f);


            // reset variables...
            m_bStoppedByProjectile = false;
            m_bStopMovementByProjectile = false;
            m_bStopMovementByPowerUp = false;
            m_bStoppedByBehavior = false;
            m_bStoppedByPowerUp = false;
            m_bShakedByCentrifuge = false;
            m_bContinuosDamage = false;
            // Set only after speed, life and barrier are loaded, so Update does not act on stale
            // values.
            m_bIsActive = true;
            m_bDead = false;
            m_bPaused = false;
            m_bHit = false;
            m_bCheckHide = false;

            // play walk animation
            if (m_oAnimationManager != null)
            {
                m_oAnimationManager.PlayAnimation(mk_sWalkAnim, true);

                // reset color
                if (m_oAnimationManager.gameObject.GetComponent<Renderer>().material.HasProperty(m_ksColorProperty))
                {
                    m_oAnimationManager.GetComponent<Renderer>().material.color = m_cOrigColor;
                }
            }
        }
    }

    /// <summary>
    /// Spawn the specified v3InitPos, trParent and iNextStep.
    /// </summary>
    /// <param name="v3InitPos">V3 init position.</param>
    /// <param name="trParent">Tr parent.</param>
    /// <param name="iNextStep">I next step.</param>
    public void Spawn(Vector3 v3InitPos, Transform trParent, int iNextStep, PathElement newPath, GameObject[] aoPathToFollow, string sStage, int iWave)
    {
        // entry point for respawns
        Spawn(aoPathToFollow, sStage, iWave);

        if (m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS ||
            m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
            m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO ||
            m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO)
        { // stick to following the first...
            // These enemy types always start from path step 1, whatever the caller passed.
            iNextStep = 1;
        }

        if (m_bIsActive)
        {
            m_oEnemyMovement.InitialSetup(v3InitPos, trParent, iNextStep, newPath);
        }
    }

    /// <summary>
    /// Backs to walk animation.
    /// </summary>
    public void BackToWalk()
    {
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.PlayAnimation(mk_sWalkAnim, true);
        }
    }

    /// <summary>
    /// Flip the specified goingRight.
    /// </summary>
    /// <param name="goingRight">Going right.</param>
    public virtual void Flip(bool bFlipped)
    {
        // m_bGoingRight is always the inverse of bFlipped.
        m_bGoingRight = !bFlipped;
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.FlipAnim(m_bGoingRight);
        }
    }



    /// <summary>
    /// Gos the up.
    /// </summary>
    /// <param name="bGoUp">If set to <c>true</c> b go up.</param>
    public void GoUp(bool bGoUp)
    {
        if (m_oAnimationManager != null)
        {
            if (bGoUp)
            {
                m_oAnimationManager.PlayAnimation(mk_sWalkAnim_B);
            }
            else
            {
                m_oAnimationManager.PlayAnimation(mk_sWalkAnim_F);
            }
        }
    }

    /// <summary>
    /// Hides the money label.
    /// </summary>
    private void HideMoneyLabel()
    {
        // back to original parent
        if (m_oMoneyLabel.transform.parent != this.transform)
        {
            m_oMoneyLabel.transform.parent = this.transform;
        }

        // save calls
        if (m_oMoneyLabel.gameObject.activeInHierarchy)
        {
            m_oMoneyLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the projectile target.
    /// </summary>
    /// <value>The projectile target.</value>
    public Vector3 ProjectileTarget
    {
        get { return m_oProjectileTarget.transform.position; }
    }

    /// <summary>
    /// Gets the enemy movement.
    /// </summary>
    /// <value>The enemy movement.</value>
    public BaseEnemyMovement EnemyMovement
    {
        get { return m_oEnemyMovement; }
    }

    /// <summary>
    /// Gets the enemy life.
    /// </summary>
    /// <value>The enemy life.</value>
    public float GetEnemyLife()
    {
        return m_fCurrentEnemyLife;
    }

    /// <summary>
    /// Determines whether this instance is dead.
    /// </summary>
    /// <returns><c>true</c> if this instance is dead; otherwise, <c>false</c>.</returns>
    public bool IsDead
    {
        get { return m_bDead; }
    }

    /// <summary>
    /// Determines whether this instance is shaken by centrifuge.
    /// </summary>
    /// <returns><c>true</c> if this instance is shaken by centrifuge; otherwise, <c>false</c>.</returns>
    public bool IsShakenByCentrifuge
    {
        get { return m_bShakedByCentrifuge; }
    }

    /// <summary>
    /// Returns us to 0 and disables us.
    /// </summary>
    private void ReturnToPoolAndDeactivate()
    {
        // The pooled enemy is parented under the EnemyManager at local zero and deactivated. Spawn
        // detaches it again.
        gameObject.transform.parent = Singleton<EnemyManager>.Instance.transform;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the out.
    /// </summary>
    private void FadeOut()
    {
        // Everything is cleared before new effects are started below, and those are then tracked
        // afresh.
        StopAllSFX();
        StopAllTween();
        DiscardAllTimers();

        // For example Mosquito does not have any
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.StopAnimation();
        }

        PlayRedHitEffect();

        this.m_iSmokeDisappearIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.ENE_SOUL_DISAPPEAR, this.gameObject.transform.position, this.gameObject.transform, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.ENE_SOUL_DISAPPEAR, ref this.m_iSmokeDisappearIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
        
        // The tween runs on the renderer object, which Pause and StopAllTween cover, and calls
        // UpdateFadeOut on this gameObject.
        iTween.ValueTo(m_oRenderer.gameObject, iTween.Hash("time", m_fFadeOutTime, "from", 1f, "to", 0f,
                                                           "onupdate", "UpdateFadeOut",
                                                           "onupdatetarget", gameObject));

        // The hit-centre sequence starts before the fade ends: 1 s at 0.8 gives 0.8 s.
        m_oTimerForHitCenter.Start(m_fFadeOutTime * m_fPercentageOfPlayEffect, WaitForHitCenterAnimation, true);
    }

    /// <summary>
    /// Plaies the red hit effect.
    /// </summary>
    protected virtual void PlayRedHitEffect()
    {
        this.m_iSFXDamageIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, Singleton<PlayerBase>.Instance.transform.position, Singleton<PlayerBase>.Instance.transform, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, ref this.m_iSFXDamageIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
    }

    /// <summary>
    /// Discards all timers.
    /// </summary>
    protected virtual void DiscardAllTimers()
    {
        m_oTimerForStop.Discard();
        m_oTimerForSlowDown.Discard();
        m_oTimerForContinuosDamage.Discard();
        m_oSpeedEffectTimer.Discard();
        m_oResistanceEffectTimer.Discard();
        m_oTimerForHitCenter.Discard();
        m_oTimerDeath.Discard();
        m_oTimerDeathAnim.Discard();
    }

    /// <summary>
    /// Stops the SFX glue.
    /// </summary>
    private void StopSFXGlue(bool bNow)
    {
        // With bNow the effect is cut at once and the id is cleared here. Otherwise a finish
        // callback clears it after the fade.
        if (this.m_iSFXSlowdownIndex != -1)
        {
            // The glue category must match the one chosen in EnemyHitForSlowdown, and the same one
            // must be used in Pause, UnPause and AreSFXFinished.
            if (this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASERESISTANCE ||
                this.m_eEnemyType == EnemyManager.eEnemyType.LEADERINCREASESPEED)
            {
                if (!bNow)
                {
                    Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.GLUE_LEADERS, ref this.m_iSFXSlowdownIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
                }
                Singleton<SFXManager>.Instance.Stop(SFXEnum.GLUE_LEADERS, m_iSFXSlowdownIndex, bNow);
            }
            else if (this.m_eEnemyType == EnemyManager.eEnemyType.GHOSTBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.HEAVYFOOTBOSS ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_1 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_2 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_3 ||
                     this.m_eEnemyType == EnemyManager.eEnemyType.SPLITBOSS_4)
            {
                if (!bNow)
                {
                    Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.GLUE_BOSSES, ref this.m_iSFXSlowdownIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
                }
                Singleton<SFXManager>.Instance.Stop(SFXEnum.GLUE_BOSSES, m_iSFXSlowdownIndex, bNow);
            }
            else
            {
                if (!bNow)
                {
                    Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.GLUE_ENEMIES, ref this.m_iSFXSlowdownIndex, new SFXData.SFXEventWithValue(this.DeregisterSFX));
                }
                Singleton<SFXManager>.Instance.Stop(SFXEnum.GLUE_ENEMIES, m_iSFXSlowdownIndex, bNow);

            }

            if (bNow)
            {
                m_iSFXSlowdownIndex = -1;
            }
        }
    }

    /// <summary>
    /// Stops all tween.
    /// </summary>
    protected virtual void StopAllTween()
    {
        iTween.Stop(this.gameObject);
        iTween.Stop(m_oMoneyLabel.gameObject);
        iTween.Stop(m_oProjectileTarget);

        // visually
        iTween.Stop(m_oRenderer.gameObject);
    }

    /// <summary>
    /// Stops all SFX.
    /// </summary>
    protected virtual void StopAllSFX()
    {
        if (this.m_iIcedEffectIndex != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ICE_ENEMIES, this.m_iIcedEffectIndex, true);
            this.m_iIcedEffectIndex = -1;
        }

        if (this.m_iSFXFreezeId != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.PU_FREEZE_ENEMY, this.m_iSFXFreezeId, true);
            this.m_iSFXFreezeId = -1;
        }

        if (this.m_iSmokeDisappearIndex != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENE_SOUL_DISAPPEAR, this.m_iSmokeDisappearIndex, true);
            this.m_iSmokeDisappearIndex = -1;
        }

        this.StopSFXGlue(true);

        if (this.m_iSFXBubbleIndex != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.BUBBLE, this.m_iSFXBubbleIndex, true);
            this.m_iSFXBubbleIndex = -1;
        }

        if (this.m_iSFXLeaderSpeedId != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.SPEED_ENEMIES, this.m_iSFXLeaderSpeedId, true);
            this.m_iSFXLeaderSpeedId = -1;
        }

        if (this.m_iSFXLeaderResistanceId != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.RESISTANCE_ENEMIES, this.m_iSFXLeaderResistanceId, true);
            this.m_iSFXLeaderResistanceId = -1;
        }

        if (this.m_iSFXSoulIndex != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_iSFXSoulIndex, true);
            this.m_iSFXSoulIndex = -1;
        }

        if (this.m_iSFXDamageIndex != -1)
        {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.SLEEPINGMONSTER_HIT_BY_ENEMY, this.m_iSFXDamageIndex, true);
            this.m_iSFXDamageIndex = -1;
        }
    }

    /// <summary>
    /// Hides me.
    /// </summary>
    public virtual void HideMe()
    {
        // For example Mosquito does not have any
        if (m_oAnimationManager != null)
        {
            m_oAnimationManager.StopAnimation();
        }

        // Cleared first, so Pause, UnPause and the stop and recovery callbacks all return early
        // from here on.
        m_bIsActive = false;

        StopAllSFX();
        StopAllTween();
        // Re-parents a detached money label, so it is pooled together with the enemy.
        HideMoneyLabel();
        DiscardAllTimers();

        ReturnToPoolAndDeactivate();
    }

    /// <summary>
    /// Updates the fade out.
    /// </summary>
    /// <param name="fAlpha">F alpha.</param>
    protected void UpdateFadeOut(float fAlpha)
    {
        // body
        Color oColor = m_oRenderer.material.color;
        // Only alpha changes, so RGB tints such as the freeze colour are kept.
        oColor.a = fAlpha;
        m_oRenderer.material.color = oColor;

        // lifebar
        oColor = m_oGreenLifeBar.GetComponent<Renderer>().material.color;
        oColor.a = fAlpha;
        m_oGreenLifeBar.GetComponent<Renderer>().material.color = oColor;
        oColor = m_oRedLifeBar.GetComponent<Renderer>().material.color;
        oColor.a = fAlpha;
        m_oRedLifeBar.GetComponent<Renderer>().material.color = oColor;
    }

    /// <summary>
    /// Waits for hit center animation.
    /// </summary>
    private void WaitForHitCenterAnimation()
    {
        m_iSFXSoulIndex = Singleton<SFXManager>.Instance.Play(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_oProjectileTarget.transform.position, this.m_oProjectileTarget.transform, true);
        // With a wait of 0 the effect starts at once. Otherwise the same timer is reused, since
        // its first run has just fired.
        if (m_fWaitEffectTime == 0)
        {
            StartHitCenterEffect();
        }
        else
        {
            m_oTimerForHitCenter.Start(m_fWaitEffectTime, StartHitCenterEffect, true);
        }
    }

    /// <summary>
    /// Starts the hit center effect.
    /// </summary>
    protected void StartHitCenterEffect()
    {
        // do effect, target attached to me means that the robot will move with it
        m_oProjectileTarget.transform.parent = Singleton<PlayerBase>.Instance.transform;

        // initial is position in the projectile target	
        SetHitCenterEffectPath();

        // move towards our patient
        iTween.MoveTo(m_oProjectileTarget, iTween.Hash("movetopath", false, "islocal", true,
                                                       "time", m_fHitCenterEffectTime,
                                                       "path", m_av3HitCenterEffectPath,
                                                       "easetype", m_eHitCenterEffectTween,
                                                       "oncomplete", "HitCenter",
                                                       "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Hits the center.
    /// </summary>
    protected void HitCenter()
    {
        // return
        m_oProjectileTarget.transform.parent = this.transform;

        // The soul effect is stopped at once, so it cannot hold up the hide check.
        Singleton<SFXManager>.Instance.Stop(SFXEnum.ENEMY_HIT_SLEEPINGMONSTER, this.m_iSFXSoulIndex, true);
        this.m_iSFXSoulIndex = -1;

        // announce...
        DecreasePlayerLife();

        // Lets Update hide the enemy once the remaining effects have ended.
        m_bCheckHide = true;
    }

    /// <summary>
    /// Decreases the player life.
    /// </summary>
    protected virtual void DecreasePlayerLife()
    {
        GameManager.Instance.EnemyReachCenter(Singleton<EnemyManager>.Instance.GetLivesDamage((int)m_eEnemyType, m_sEnemyStage));
    }

    /// <summary>
    /// Sets the hit center effect path.
    /// </summary>
    private void SetHitCenterEffectPath()
    {
        // puntos en coordenadas locales desde target de tiro del enemigo hasta portal
        Vector3 v3Target = Singleton<PlayerBase>.Instance.m_oSoulTarget.transform.position;
        // The path has five points from the projectile target to the soul target. The peak sits
        // 0.2 above the higher endpoint. Example: start y 0 and target y 1 give a peak at 1.2 and
        // point heights 0, 0.6, 1.2, 1.1, 1.
        Vector3 v3Current = m_oProjectileTarget.transform.position;
        Vector3 v3ParabolaPeak = Vector3.Lerp(v3Current, v3Target, 0.5f);
        v3ParabolaPeak.y = (v3Target.y > v3Current.y) ? v3Target.y + 0.2f : v3Current.y + 0.2f;

        // poner en bordes ?
        v3ParabolaPeak.z -= m_fDistanceScaleRatio;
        // The last slot is always the exact target, so the path ends on it.
        m_av3HitCenterEffectPath[4] = v3Target;

        // fill array (disparo parabola ?)
        m_av3HitCenterEffectPath[0] = v3Current;
        m_av3HitCenterEffectPath[1] = Vector3.Lerp(v3Current, v3Target, 0.25f);
        // The middle points are pulled 0.1 back on z.
        m_av3HitCenterEffectPath[1].z -= m_fDistanceScaleRatio;
        m_av3HitCenterEffectPath[1].y = Vector3.Lerp(v3Current, v3ParabolaPeak, 0.5f).y;
        m_av3HitCenterEffectPath[2] = Vector3.Lerp(v3Current, v3Target, 0.5f);
        m_av3HitCenterEffectPath[2].z -= m_fDistanceScaleRatio;
        m_av3HitCenterEffectPath[2].y = v3ParabolaPeak.y;
        m_av3HitCenterEffectPath[3] = Vector3.Lerp(v3Current, v3Target, 0.75f);
        m_av3HitCenterEffectPath[3].z -= m_fDistanceScaleRatio;
        m_av3HitCenterEffectPath[3].y = Vector3.Lerp(v3Target, v3ParabolaPeak, 0.5f).y;
    }
}
