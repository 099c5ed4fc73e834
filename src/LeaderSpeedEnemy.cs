/*
 * A leader whose effect sets a speed multiplier on nearby enemies for a duration. LaunchEffect
 * runs the base sound and wait timer first, then applies the multiplier and plays a speed effect.
 * The pause, stop and finish checks track that effect's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderSpeedEnemy : LeaderEnemy {
    private int m_iSFXSpeed = -1;


    protected override void LaunchEffect() {
        base.LaunchEffect();

        // The exclusion list keeps the leader from speeding itself up.
        List<BaseEnemy> aoIgnoreSelf = new List<BaseEnemy>();
        aoIgnoreSelf.Add(this);

        //Launch effect over enemies
        List<BaseEnemy> aoEnemiesAffected = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(aoIgnoreSelf, 
                                                                                              transform.position, 
                                                                                              m_fEffectDistance);

        foreach (BaseEnemy oEnemy in aoEnemiesAffected) {
            //The following enemies will be unafected by the speed increase
            if ((oEnemy.m_eEnemyType != EnemyManager.eEnemyType.TINYWINGS) && 
				(oEnemy.m_eEnemyType != EnemyManager.eEnemyType.ANGRYBIRD) &&
				(oEnemy.m_eEnemyType != EnemyManager.eEnemyType.MOSQUITO) &&
				(oEnemy.m_eEnemyType != EnemyManager.eEnemyType.TIGERMOSQUITO) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.LEADERINCREASERESISTANCE) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.LEADERINCREASESPEED)) {

                // The value and duration come from EnemyManager in Spawn, per enemy type and
                // stage.
                oEnemy.SetLeaderSpeedMultiplier(m_fEffect, m_fEffectDuration);
            }
        }

        // The effect is parented to this enemy's parent, not to the enemy, and its index is passed
        // by ref to the finish registration.
        m_iSFXSpeed = Singleton<SFXManager>.Instance.Play(SFXEnum.SPEED_EFFECT, m_oEnemyMovement.transform.position, this.gameObject.transform.parent, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.SPEED_EFFECT, ref m_iSFXSpeed, DeregisterSFX);
    }


    public override void Pause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		if(!m_bPaused){
            base.Pause(bIsForCircleRotation);

            // A pause for circle rotation leaves the speed effect playing.
            if (!bIsForCircleRotation && (m_iSFXSpeed != -1)) {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.SPEED_EFFECT, m_iSFXSpeed);
            }
        }
    }

    public override void UnPause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		if(m_bPaused){
            base.UnPause(bIsForCircleRotation);

            if (!bIsForCircleRotation && (m_iSFXSpeed != -1)) {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.SPEED_EFFECT, m_iSFXSpeed);
            }
        }
    }


    protected override void StopAllSFX() {
        base.StopAllSFX();

        // A live effect is stopped and its index reset to -1.
        if (m_iSFXSpeed != -1) {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.SPEED_EFFECT, m_iSFXSpeed, true);
            m_iSFXSpeed = -1;
        }
    }


    protected override bool AreSFXFinished() {
        // An index whose effect the SFXManager no longer reports alive is reset, so only a live
        // effect delays the result.
        if ((m_iSFXSpeed != -1) && (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.SPEED_EFFECT, m_iSFXSpeed))) {
            m_iSFXSpeed = -1;
        }

        return base.AreSFXFinished() && (m_iSFXSpeed == -1);
    }
}
