/*
 * An enemy that, when hit by a ZAPPER tower, takes no damage and instead becomes invincible for
 * m_fInvincibleTime seconds, showing a shield effect and the special animation. While invincible
 * it ignores damage unless the hit comes from a power-up source, and it ignores stop and slowdown
 * entirely. A TimerUtils component added in Start ends invincibility through
 * InvincibleTimeFinished. The pause overrides freeze and resume that timer, so the invincible
 * window does not run down during a pause.
 */
using UnityEngine;

public class Dynamo : BaseEnemy {
    private const string m_ksSpecialAnim = "Special";
    [SerializeField]
    private AudioClip   m_sndShieldSound;
    [SerializeField]
    private GameObject  m_oInvincibilityFX;
    [SerializeField]
    private Animation   m_oInvincibilityFXAnim;

    private TimerUtils  m_oTimer;
    [SerializeField]
    private float       m_fInvincibleTime = 3;
    private bool        m_bIsInvincible;

    private void Start() {
        m_oTimer = gameObject.AddComponent<TimerUtils>();
        m_oInvincibilityFX.SetActive(false);
    }

    private void InvincibleTimeFinished() {
        // Spawn clears the flag without stopping the timer, so a leftover callback can still
        // arrive; this guard turns it into a no-op.
        if( m_bIsInvincible ) {
            m_bIsInvincible = false;
            m_oInvincibilityFX.SetActive(false);

            // The walk animation is restored only for a live, active enemy, so a dead one's
            // animation is not overwritten.
            if( m_bIsActive && !m_bDead ) {
                m_oAnimationManager.PlayAnimation(mk_sWalkAnim, true);
            }
        }
    }

    public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave) {
        // Invincibility is cleared before the base spawn, so state from an earlier spawn of this
        // object does not carry over.
        m_bIsInvincible = false;
        m_oInvincibilityFX.SetActive(false);

        base.Spawn(aoPathToFollow, sStage, iWave);
    }

    public override void EnemyHitForDamage(float fDemange, bool bIgnoreBarrier, bool bIgnoreDamageMult, TowerXMLManager.eTowerType eTowerType, bool bSourceIsPU) {
        // While invincible, only hits with bSourceIsPU set get through; inactive, dead or
        // already-hit enemies ignore every hit.
        if( !m_bIsActive || m_bDead || m_bHit || (m_bIsInvincible && !bSourceIsPU) ) {
            return;
        }

        // A ZAPPER hit never reaches the base damage path; it only triggers the shield.
        if( eTowerType == TowerXMLManager.eTowerType.ZAPPER ) {
            m_bIsInvincible = true;
            m_oAnimationManager.PlayAnimation(m_ksSpecialAnim, true);
            m_oTimer.Start(m_fInvincibleTime, InvincibleTimeFinished, true, false);

            m_oInvincibilityFX.SetActive(true);
            Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndShieldSound);
        } else {
            base.EnemyHitForDamage(fDemange, bIgnoreBarrier, bIgnoreDamageMult, eTowerType, bSourceIsPU);
        }
    }

    public override void EnemyHitForStop(float fStopDuration, float fTimeToReachNormalSpeed, bool bStopByPowerUp) {
        // Stops arriving during invincibility are dropped, not queued for later.
        if( !m_bIsInvincible ) {
            base.EnemyHitForStop(fStopDuration, fTimeToReachNormalSpeed, bStopByPowerUp);
        }
    }

    public override void EnemyHitForSlowdown(float fSlowdownFactor, float fSlowdownDuration) {
        if( !m_bIsInvincible ) {
            base.EnemyHitForSlowdown(fSlowdownFactor, fSlowdownDuration);
        }
    }

    ///
    /// On the Center circle for the Ball Whell mode, Dynamo must be in the special anim (shield) when invicible
    ///
    public override void BackToMainAnimationAfterCircleRotation() {
        // While the circle is still rotating or the enemy is dead, nothing is replayed.
        if(m_oAnimationManager != null && !m_bDead && !IsMyCircleRotating() ) {
            if( m_bIsInvincible )
                m_oAnimationManager.PlayAnimation(m_ksSpecialAnim, true);
            else
                base.BackToMainAnimationAfterCircleRotation();
        }
    }
    ///
    /// Specific PauseCircleRotation
    ///
    public override void PauseCircleRotation() {
        if( !m_bIsActive ) {
            return;
        }
        // The timer is paused here so the invincibility does not expire while the circle rotation
        // is paused.
        if( m_bIsInvincible ) {
            m_oTimer.Pause();
        }
        base.PauseCircleRotation();
    }

    ///
    /// Specific UnPauseCircleRotation
    ///
    public override void UnPauseCircleRotation() {
        if( !m_bIsActive ) {
            return;
        }
        if( m_bIsInvincible ) {
            m_oTimer.UnPause();
        }
        base.UnPauseCircleRotation();
    }

    public override void UnPause(bool bIsForCircleRotation) {
        if( !m_bIsActive ) {
            return;
        }
        // Resumes the effect animation that Pause stopped, alongside the timer.
        if( m_bIsInvincible ) {
            m_oTimer.UnPause();
            m_oInvincibilityFXAnim.Play();
        }

        base.UnPause(bIsForCircleRotation);
    }

    public override void Pause(bool bIsForCircleRotation) {
        if( !m_bIsActive ) {
            return;
        }
        if( m_bIsInvincible ) {
            m_oTimer.Pause();
            m_oInvincibilityFXAnim.Stop();
        }

        base.Pause(bIsForCircleRotation);
    }

    public override void EnemyHitCenter() {
        // Only the effect is hidden here; the flag and the timer are left to the base handling and
        // the timer callback.
        m_oInvincibilityFX.SetActive(false);

        base.EnemyHitCenter();
    }
}
