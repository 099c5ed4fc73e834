/*
 * Shoots at the enemy in range with the smallest distance from centre, always measuring with the
 * flag set to true. Enemies of the four listed types are never chosen, and INHIBITORBOSS is
 * skipped from the second enemy on. The interval and idle timing are the same as in the other
 * towers.
 */
using UnityEngine;
using System.Collections.Generic;

public class OilTower : BaseTower {

	protected override void ComputeTargetAttack() {

		m_fTimeSinceLastShoot += Time.deltaTime;

		if(m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame) {

			List<BaseEnemy> aoEnemyInRange = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			m_oCurrentTarget = null;
			// Starting value for the distance: a later enemy replaces the target only if it is
			// closer than this. If the first enemy is excluded, an enemy at 1000 or more is never
			// picked.
			float fDistanceFromCenter = 1000.0f;
			if (aoEnemyInRange.Count > 0) {
				m_bNoEnemiesInAreaLastFrame = false;
				// The first enemy becomes the starting target only if it is not one of the four
				// listed types. INHIBITORBOSS is checked only in the loop below.
				bool bSlowDownWallOrPath = false;
				if(aoEnemyInRange[0].m_eEnemyType != EnemyManager.eEnemyType.TINYWINGS && aoEnemyInRange[0].m_eEnemyType != EnemyManager.eEnemyType.ANGRYBIRD &&
					aoEnemyInRange[0].m_eEnemyType != EnemyManager.eEnemyType.MOSQUITO && aoEnemyInRange[0].m_eEnemyType != EnemyManager.eEnemyType.TIGERMOSQUITO) {
					m_oCurrentTarget = aoEnemyInRange[0];
					bSlowDownWallOrPath = true;
					fDistanceFromCenter = aoEnemyInRange[0].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
				}
				for (int i = 1; i < aoEnemyInRange.Count; i++) {
					// Always true here, because every excluded type is skipped before the
					// comparison.
					bSlowDownWallOrPath = true;
					if(aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS || aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD || 
						aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO || aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO ||
						aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS) {
						continue;
					}
					if(fDistanceFromCenter > aoEnemyInRange[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType)) {
						fDistanceFromCenter = aoEnemyInRange[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
						m_oCurrentTarget = aoEnemyInRange[i];
					}
				}
			} else {
				m_bNoEnemiesInAreaLastFrame = true;
			}

			// If every enemy in range is excluded, no shot is fired. The idle flag is still false,
			// so the tower waits a full interval before checking again.
			if(m_oCurrentTarget != null) {
				Shoot();
			}
			if (m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency) {
				m_fTimeSinceLastShoot -= 1.0f / m_fShootFrequency;
			} else if (m_bNoEnemiesInAreaLastFrame) {
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
		}
	}
}
