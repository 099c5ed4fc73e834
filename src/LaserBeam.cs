/*
 * Damages each enemy whose collider stays in this trigger, on every physics step. SetTower must
 * run before any contact, because m_oTower is read without a check.
 */
using UnityEngine;

/// <summary>
/// Laser beam damage component. Damages the enemy in collision.
/// </summary>
public class LaserBeam : MonoBehaviour 
{
    private BaseTower m_oTower;
    
    private void OnTriggerStay(Collider other) 
    {
        BaseEnemy enemy = other.gameObject.GetComponent<BaseEnemy>();
        if(enemy != null)
        {
            float fDamage = TowerManager.Instance.GetDamage((int)m_oTower.eTowerType, (int)enemy.m_eEnemyType, m_oTower.CurrentUpgrade);
            enemy.EnemyHitForDamage(fDamage, m_oTower.eTowerType);
        }
    }

    public void SetTower(BaseTower oTower)
    {
        m_oTower = oTower;
    }
}
