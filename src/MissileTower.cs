/*
 * Fires pooled projectiles in round-robin order: each shot activates the next pooled projectile,
 * tracks it as active and sends it at the current target. It then plays the upgrade's shot
 * animation and a random shot sound.
 */
using UnityEngine;

public class MissileTower : BaseTower {

	protected override void Shoot() {

		m_aoActiveProjectiles.Add(m_aoProjectiles[m_iCurrentProjectile]);
		m_aoProjectiles[m_iCurrentProjectile].gameObject.SetActive(true);
		m_aoProjectiles[m_iCurrentProjectile].ReachTarget(this, m_oCurrentTarget, transform.position, m_fProjectileSpeed);
		// Wraps the pool index: with 4 projectiles, index 3 goes back to 0.
		m_iCurrentProjectile = (m_iCurrentProjectile + 1) % m_aoProjectiles.Count;

		if(m_sShotAnimName != string.Empty && m_oAnimManager != null) {
			m_oAnimManager.PlayAnimation(m_sShotAnimName + (CurrentUpgrade + 1), true);
		}

		if(ma_sndTowerShot.Length > 0) {
			int iRnd = m_oTowerShotRndUtils.GetNextRandom();
			Singleton<SoundManager>.Instance.PlaySound(oTowerAudioSource, ma_sndTowerShot[iRnd]);
		}
	}
}
