/*
 * Shoots at an enemy that is not already slowed, choosing the one with the smallest distance from
 * centre. The distance flag is false for the four listed enemy types and true for all others. If
 * every enemy in range is already slowed, it chooses among all of them instead, so it still fires
 * whenever anything is in range. The interval and idle timing match the other towers: keep the
 * overshoot after a shot, or take back the frame's delta while idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlowdownTower : BaseTower {

	protected override void ComputeTargetAttack() {

		m_fTimeSinceLastShoot += Time.deltaTime;

		if(m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame) {

			List<BaseEnemy> aoEnemyInRange = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			List<BaseEnemy> aoEnemyNoSlow = new List<BaseEnemy>();

			m_oCurrentTarget = null;
			float fDistanceFromCenter = 1000.0f;

			foreach(BaseEnemy oEnemy in aoEnemyInRange) {
				if(!oEnemy.IsSlowDownActive()) {
					aoEnemyNoSlow.Add(oEnemy);
				}
			}

			// The fallback uses the full in-range list itself. If that list is also empty, the
			// count check below marks the tower idle.
			if(aoEnemyNoSlow.Count == 0) {
				aoEnemyNoSlow = aoEnemyInRange;
			}

			if (aoEnemyNoSlow.Count > 0) {
				m_bNoEnemiesInAreaLastFrame = false;
				m_oCurrentTarget = aoEnemyNoSlow[0];
				bool bSlowDownWallOrPath = true;
				if(aoEnemyNoSlow[0].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS || aoEnemyNoSlow[0].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
					aoEnemyNoSlow[0].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO || aoEnemyNoSlow[0].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) {
					bSlowDownWallOrPath = false;
				}
				fDistanceFromCenter = aoEnemyNoSlow[0].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
				for (int i = 1; i < aoEnemyNoSlow.Count; i++) {
					bSlowDownWallOrPath = true;
					if(aoEnemyNoSlow[i].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS || aoEnemyNoSlow[i].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
						aoEnemyNoSlow[i].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO || aoEnemyNoSlow[i].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) {
						bSlowDownWallOrPath = false;
					}
					// Strict comparison keeps the earlier enemy when distances are equal.
					if(fDistanceFromCenter > aoEnemyNoSlow[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType)) {
						fDistanceFromCenter = aoEnemyNoSlow[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
						m_oCurrentTarget = aoEnemyNoSlow[i];
					}
				}
			} else {
				m_bNoEnemiesInAreaLastFrame = true;
			}

			if(m_oCurrentTarget != null) {
				Shoot();
			}
			// Subtracting one interval keeps the overshoot; with a 0.5 s interval and 0.7 s
			// elapsed, 0.2 s carries into the next interval.
			if (m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency) {
				m_fTimeSinceLastShoot -= 1.0f / m_fShootFrequency;
			} else if (m_bNoEnemiesInAreaLastFrame) {
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
		}
	}
}
