/*
 * Turns the stretched barrier between two laser towers into a damage zone. The base barrier runs
 * Attack each frame while it is active and not paused. Attack hurts every enemy that lies within
 * m_fDistanceFromBarrier of the segment joining the two towers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A barrier which look and sounds like Laser. Damages the enemy
/// </summary>
public class LaserBarrier : BaseBarrier 
{
    [SerializeField]
    private float[] m_afDamageMult;
    [SerializeField]
    protected float m_fDistanceFromBarrier = 0.05f;
    
    protected override void Attack()
    {
        Vector3 line = m_oSecondBarrierTower.transform.position - m_oFirstBarrierTower.transform.position;
        line.Normalize();
        
        // Getting all he enemies within Laser Barrier Area
        List<BaseEnemy> ListEnemy = EnemyManager.Instance.GetAllEnemyInRayRange(new Vector2(m_oFirstBarrierTower.transform.position.x,m_oFirstBarrierTower.transform.position.y),
                                                                                new Vector2(m_oSecondBarrierTower.transform.position.x,m_oSecondBarrierTower.transform.position.y),
                                                                                m_fDistanceFromBarrier);

        // Performing the damage on all the valid enemies
        for(int i=0 ; i<ListEnemy.Count ; i++)
        {
            if(ListEnemy[i]!=null)
            {
                // The weaker tower sets the level. For upgrades 2 and 0, the index is 0 and the
                // multiplier is m_afDamageMult[1]. So m_afDamageMult needs at least the lowest
                // upgrade + 2 entries.
                int iDamageMultIndex = Mathf.Min(m_oFirstBarrierTower.CurrentUpgrade, m_oSecondBarrierTower.CurrentUpgrade);
                float fDamage = TowerManager.Instance.GetDamage((int)TowerXMLManager.eTowerType.LASER, (int)ListEnemy[i].m_eEnemyType, iDamageMultIndex);
                ListEnemy[i].EnemyHitForContinuosDamage(fDamage * m_afDamageMult[iDamageMultIndex + 1]);
            }
        }
    }

    public override void Deactivate()
    {
        // Links are removed before base.Deactivate, because the base call sets both tower
        // references to null.
        LaserTower towerFirst = m_oFirstBarrierTower as LaserTower;
        LaserTower towerSecond = m_oSecondBarrierTower as LaserTower;
        
        towerFirst.RemoveLinkToLaser(towerSecond);
        towerSecond.RemoveLinkToLaser(towerFirst);
        
        base.Deactivate();
    }
}
