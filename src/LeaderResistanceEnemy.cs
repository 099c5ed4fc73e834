/*
 * A leader whose effect sets a damage multiplier on nearby enemies for a duration. LaunchEffect
 * first runs the base sound and wait timer, then applies the multiplier to enemies in range and
 * plays a resistance effect. The pause, stop and finish checks all follow that effect's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderResistanceEnemy : LeaderEnemy {
    private int m_iSFXResistance = -1;


    protected override void LaunchEffect() {
        base.LaunchEffect();

        // Passed as the exclusion list so the leader never affects itself.
        List<BaseEnemy> aoIgnoreSelf = new List<BaseEnemy>();
        aoIgnoreSelf.Add(this);

        //Launch effect over enemies
        List<BaseEnemy> aoEnemiesAffected = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(aoIgnoreSelf, 
                                                                                              transform.position, 
                                                                                              m_fEffectDistance);

        foreach (BaseEnemy oEnemy in aoEnemiesAffected) {
            //The following enemies will be unafected by the resistance increase
            if ((oEnemy.m_eEnemyType != EnemyManager.eEnemyType.TINYWINGS) && 
				(oEnemy.m_eEnemyType != EnemyManager.eEnemyType.ANGRYBIRD) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.MOSQUITO) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.TIGERMOSQUITO) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.LEADERINCREASERESISTANCE) &&
                (oEnemy.m_eEnemyType != EnemyManager.eEnemyType.LEADERINCREASESPEED)) {

                // m_fEffect and m_fEffectDuration were read from EnemyManager in Spawn for this
                // enemy type and stage.
                oEnemy.SetDamageMultiplier(m_fEffect, m_fEffectDuration);
            }
        }

        // Placed at the movement object's position and parented to this enemy's parent rather than
        // to the enemy; the index is passed by ref to the finish registration.
        m_iSFXResistance = Singleton<SFXManager>.Instance.Play(SFXEnum.RESISTANCE_EFFECT, m_oEnemyMovement.transform.position, this.gameObject.transform.parent, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.RESISTANCE_EFFECT, ref m_iSFXResistance, DeregisterSFX);
    }


    public override void Pause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		if(!m_bPaused){
            base.Pause(bIsForCircleRotation);

            // Circle-rotation pauses leave the resistance effect running; other pauses freeze it.
            if (!bIsForCircleRotation && (m_iSFXResistance != -1)) {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.RESISTANCE_EFFECT, m_iSFXResistance);
            }
		}
	}
	
    public override void UnPause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;
		
		if(m_bPaused){
            base.UnPause(bIsForCircleRotation);

            if (!bIsForCircleRotation && (m_iSFXResistance != -1)) {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.RESISTANCE_EFFECT, m_iSFXResistance);
            }
        }
    }


    protected override void StopAllSFX() {
        base.StopAllSFX();

        if (m_iSFXResistance != -1) {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.RESISTANCE_EFFECT, m_iSFXResistance, true);
            m_iSFXResistance = -1;
        }
    }


    /// <summary>
    /// Forgets the index once the effect is no longer alive, so the result only waits on a live
    /// effect.
    /// </summary>
    protected override bool AreSFXFinished() {
        if ((m_iSFXResistance != -1) && (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.RESISTANCE_EFFECT, 
                                                                                 m_iSFXResistance))) {
            m_iSFXResistance = -1;
        }

        return base.AreSFXFinished() && (m_iSFXResistance == -1);
    }
}
