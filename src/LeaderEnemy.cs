/*
 * An enemy that walks its path and periodically stops to run an effect, which subclasses extend
 * through LaunchEffect. UpdateMovement counts walking time; when it reaches the interval, it plays
 * the Effect animation and starts a timer for the animation's length. That timer calls
 * LaunchEffect, which reuses the same timer to wait before ComeBackToWalk resumes walking.
 */
using UnityEngine;

public class LeaderEnemy : BaseEnemy {
    private const string m_ksEffectAnim = "Effect";

    [SerializeField]
    private float m_fLeaderDuringEffectWait = 0.5f;

    [SerializeField]
    private AudioClip m_oLeaderEffectAudio;


    protected TimerUtils m_oTimerToLaunchEffect;

    protected float m_fTimeBeforeEffectLaunch;

    protected bool m_bLaunchEffect;

    protected float m_fActualTime;
    protected float m_fTimeEffectLaunch;
    protected float m_fEffectDuration;
    protected float m_fEffectDistance;
    protected float m_fEffectRadiusDistance;
    protected float m_fEffect;


    //Override base enemy function to add the effect state
    public override void Awake () {
        base.Awake ();

        m_oTimerToLaunchEffect = gameObject.AddComponent<TimerUtils>();
    }
		
    protected override void UpdateMovement() {
        if (m_bIsActive && !m_bDead && !m_bPaused && !m_bLaunchEffect) {

            m_fActualTime += Time.deltaTime;

            // Time is only counted while no effect runs. Subtracting the interval keeps the
            // excess: with an interval of 4 and 4.03 counted, 0.03 carries toward the next one.
            if (m_fActualTime >= m_fTimeEffectLaunch) {
                m_fActualTime -= m_fTimeEffectLaunch;

                // m_bLaunchEffect stops both counting and movement until ComeBackToWalk clears it.
                m_bLaunchEffect = true;
                m_oTimerToLaunchEffect.Start(m_fTimeBeforeEffectLaunch, LaunchEffect, true);
                m_oAnimationManager.PlayAnimation(m_ksEffectAnim);
            }
            else if (m_bIsActive && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused
                && !m_bStopMovementByProjectile && !m_bStopMovementByPowerUp) {
                m_oEnemyMovement.MoveEnemy();
            }
        }
    }


    protected virtual void LaunchEffect() {
        m_oTimerToLaunchEffect.Start(m_fLeaderDuringEffectWait, ComeBackToWalk, true);
        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_oLeaderEffectAudio);
    }


    private void ComeBackToWalk() {
        m_oAnimationManager.PlayAnimation(mk_sWalkAnim);
        m_bLaunchEffect = false;
    }


    public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave) {
        if (!m_bIsActive) {
            base.Spawn (aoPathToFollow, sStage, iWave);

            m_bLaunchEffect = false;
            m_fActualTime = 0;
            // The interval is the inverse of the frequency, so 0.25 gives 4; a frequency of 0
            // gives positive infinity, so the effect never starts.
            m_fTimeEffectLaunch = 1f / Singleton<EnemyManager>.Instance.GetEffectFrequency((int)m_eEnemyType, m_sEnemyStage);
            m_fEffectDistance = Singleton<EnemyManager>.Instance.GetEffectDistance((int)m_eEnemyType, m_sEnemyStage);
            m_fEffectDuration = Singleton<EnemyManager>.Instance.GetEffectDuration((int)m_eEnemyType, m_sEnemyStage);
            m_fEffect = Singleton<EnemyManager>.Instance.GetEffect((int)m_eEnemyType, m_sEnemyStage);
            // The effect launch waits for the whole Effect animation at 15 frames per second; for
            // example, a last frame of 30 gives 2.
            m_fTimeBeforeEffectLaunch = m_oAnimationManager.GetLastFrame(m_ksEffectAnim) / 15f; //Animation fps
        }
    }


    protected override void DiscardAllTimers() {
        base.DiscardAllTimers();
        m_oTimerToLaunchEffect.Discard();
    }

    public override void Pause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		// Acts only on an active enemy that is not yet paused, and pauses the shared effect timer
		// along with the base.
		if(!m_bPaused){
            base.Pause(bIsForCircleRotation);
            m_oTimerToLaunchEffect.Pause();
		}
	}
	
    public override void UnPause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		if(m_bPaused){
            base.UnPause(bIsForCircleRotation);
            m_oTimerToLaunchEffect.UnPause();
		}
	}
}
