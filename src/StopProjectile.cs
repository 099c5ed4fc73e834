/*
 * Applies normal projectile damage on hit, then halts the enemy for a duration that depends on the
 * tower's upgrade level.
 */
using UnityEngine;

public class StopProjectile : Projectile
{
    /// <summary>
    /// Passed as the recovery time to EnemyHitForStop.
    /// </summary>
    [SerializeField] float m_fTimeToReachNormalSpeed = 2.0f;
    //-------------------------------------------------------------------------
    protected override void HitEnemy()
	{
        base.HitEnemy();

        float fDuration = TowerManager.Instance.GetEnemyStopDuration((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade);

        m_oEnemyTarget.EnemyHitForStop(fDuration, m_fTimeToReachNormalSpeed, false);
	}
}
