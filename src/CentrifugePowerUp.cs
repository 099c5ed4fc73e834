/*
 * Spins one circle through a fixed angle over the power-up's duration. While it spins, it kills
 * the enemies on the circle with index 2, one at a time and at an even interval. Launch starts an
 * iTween value tween whose per-frame callback UpdateRotation both sets the circle's rotation and
 * drives KillEnemy, so kill timing advances only while the tween runs and halts with it on pause
 * or stop. Update keeps adding enemies that reach that circle during the effect to the same kill
 * queue, and FinishLaunch releases the shake from all active enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class CentrifugePowerUp : BasePowerUp
{
    // **************************************use to rotate the circle!**************************************	   
	[SerializeField]
	private float m_fAngleToRotate;
	
	/// <summary>
	/// Delay before the first kill and the margin left after the last one, both measured along the
	/// rotation; see the interval formula in Launch.
	/// </summary>
	[SerializeField]
    private float m_fTimeBeforeStartKill = 0.66f;
	// **************************************use to rotate the circle!**************************************	   
	

    // **************************************kill enemy variables**************************************	
	private float m_fRotationTimeElapsed;	
	/// <summary>
	/// Seconds between two kills, fixed once in Launch from the size of the initial queue;
	/// m_fRotationTimeElapsed counts toward it and starts negative to hold off the first kill.
	/// </summary>
	private float m_fTimeToKill;
	
	/// <summary>
	/// Kill queue, consumed from the front by KillEnemy; Update appends latecomers, which are
	/// killed at the same launch-time interval after the initial ones.
	/// </summary>
	private List<BaseEnemy> m_aoEnemiesToKill = new List<BaseEnemy>();
    // **************************************kill enemy variables**************************************	
	

    // **************************************SFX  variables**************************************
    private int m_iSFXIndex = -1;
    // **************************************SFX  variables**************************************	

    /// <summary>
    /// Method Called when we launch the PowerUp, to Override for particular effect.
    /// </summary>
    public override void Launch()
    {
        // A launch while already active does nothing.
        if (!m_bIsActive)
        {
            // The tween starts from circle 1's current x angle, so the spin continues from where
            // the circle is instead of snapping back.
            Vector3 v3Temp = CirclesManager.Instance.GetCircle(1).gameObject.transform.rotation.eulerAngles;
            iTween.ValueTo(gameObject, iTween.Hash("from", v3Temp.x, "to", v3Temp.x + m_fAngleToRotate, "time", m_fPowerUpDuration, "easeType", iTween.EaseType.easeInOutQuad, "onupdatetarget", gameObject, "onupdate", "UpdateRotation"));

            // Start kill enemy
            m_fRotationTimeElapsed = 0 - m_fTimeBeforeStartKill;
            m_aoEnemiesToKill.Clear();
            // Enemies on circle 2 at this moment form the initial queue and set the kill interval
            // below.
            m_aoEnemiesToKill = GetEnemyToKill();
			List<BaseEnemy> m_aoActiveEnemies = EnemyManager.Instance.GetActiveEnemies();
            // Every active enemy shakes, not only those queued; Update relies on the shake flag to
            // tell which enemies still need checking.
            for (int i = 0; i < m_aoActiveEnemies.Count; i++)
            {
                m_aoActiveEnemies[i].ShakeByCentrifuge();
            }
            // Example: with a 3 s duration, 0.66 s delay and 4 enemies, the interval is (3 - 1.32)
            // / 4 = 0.42 s; elapsed starts at -0.66, so kills land at 1.08, 1.5, 1.92 and 2.34 s,
            // the last one 0.66 s before the spin ends. Max(1, count) keeps the division defined
            // when nothing is queued.
            if (m_fTimeBeforeStartKill * 2 < m_fPowerUpDuration)
            {
                m_fTimeToKill = (m_fPowerUpDuration - m_fTimeBeforeStartKill * 2) / Mathf.Max(1, m_aoEnemiesToKill.Count);
            }
            else
            {
                // When the two margins do not fit in the duration, the start delay is dropped and
                // the whole duration is split among the queued enemies.
                Debug.LogWarning("Double of TimeBeforeStartKill is less than PowerUpDuration!!!");
                m_fTimeToKill = m_fPowerUpDuration / Mathf.Max(1, m_aoEnemiesToKill.Count);
                m_fRotationTimeElapsed = 0;
            }

            m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.PU_CENTRIFUGE, CirclesManager.Instance.gameObject.transform.position, false);
            
            CirclesManager.Instance.DiscardTouch();

            base.Launch();
        }
    }

    public void Update()
    {
        if (m_bIsActive)
        {
            List<BaseEnemy> m_aoActiveEnemies = EnemyManager.Instance.GetActiveEnemies();
            for (int i = 0; i < m_aoActiveEnemies.Count; i++)
            {
                // The shake flag marks enemies already handled, so each enemy is queued at most
                // once; enemies not on circle 2 stay unflagged and are checked again next frame.
                if (!m_aoActiveEnemies[i].IsShakenByCentrifuge)
                {
                    Circle oCircle = m_aoActiveEnemies[i].EnemyMovement.GetParentCircle(m_aoActiveEnemies[i].gameObject);
                    if (oCircle != null && oCircle.m_iCircleIndex == 2)
                    {
                        m_aoActiveEnemies[i].ShakeByCentrifuge();
                        m_aoEnemiesToKill.Add(m_aoActiveEnemies[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pause the PowerUp
    /// </summary>
    protected override void Pause()
    {
        if (m_bIsActive)
        {
            base.Pause();
            // Pausing the tween also halts kills, since KillEnemy runs only from the tween's
            // update callback.
            iTween.Pause(gameObject);

            if (m_iSFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_CENTRIFUGE, m_iSFXIndex);
            }
        }
    }
    /// <summary>
    /// Unpause the PowerUp
    /// </summary>
    protected override void UnPause()
    {
        if (m_bIsActive)
        {
            base.UnPause();
            iTween.Resume(gameObject);

            if (m_iSFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_CENTRIFUGE, m_iSFXIndex);
            }
        }
    }

    /// <summary>
    /// Stop the PowerUp abrutamente
    /// </summary>
    protected override void StopPowerUp()
    {
        // Stopping the tween first ends the UpdateRotation callbacks, so no kill happens after the
        // stop.
        iTween.Stop(gameObject);

        if (m_iSFXIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_CENTRIFUGE, m_iSFXIndex, true);
            // -1 marks that no sound handle is held, which the pause and unpause paths check.
            m_iSFXIndex = -1;
        }
		
        base.StopPowerUp();
    }

    #region method for centrifuge behaviour

    /// <summary>
	/// Get enemies with specific parameters:
	///  - circle 2
	/// </summary>
	/// <returns></returns>
	private List<BaseEnemy> GetEnemyToKill()
	{
		List<BaseEnemy> aoToReturn = new List<BaseEnemy>();
		List<BaseEnemy> m_aoActiveEnemies = EnemyManager.Instance.GetActiveEnemies();
		for (int i = 0; i < m_aoActiveEnemies.Count; i++)
		{
            Circle oCircle = m_aoActiveEnemies[i].EnemyMovement.GetParentCircle(m_aoActiveEnemies[i].gameObject);
			if (oCircle != null && oCircle.m_iCircleIndex == 2)
				aoToReturn.Add(m_aoActiveEnemies[i]);
		}
		return aoToReturn;
	}

	/// <summary>
	/// Update rotation of the circle!
	/// </summary>
	private void UpdateRotation(float fAngle)
	{
        // Only the x angle comes from the tween; y and z are pinned to 90 and -90 on every update.
        CirclesManager.Instance.GetCircle(1).gameObject.transform.rotation = Quaternion.Euler(new Vector3(fAngle, 90, -90));		
		KillEnemy();
	}
	
	/// <summary>
	/// List of enemy to kill!!!
	/// </summary>
	private void KillEnemy()
	{
		if (m_aoEnemiesToKill.Count == 0)
			return;

		// Time is counted only while the queue has entries, so an empty queue banks no time toward
		// later kills.
		m_fRotationTimeElapsed += Time.deltaTime;
        if (m_fRotationTimeElapsed >= m_fTimeToKill)
        {
            BaseEnemy oEnemyToKill = m_aoEnemiesToKill[0];
            // A destroyed enemy compares equal to null; its entry is still removed so the queue
            // keeps advancing.
            if (oEnemyToKill != null)
            {
                float fDamageForKilling = 1000f;
                oEnemyToKill.EnemyHitForDamage(fDamageForKilling, true, true, TowerXMLManager.eTowerType.BASE, true);
            }
            m_aoEnemiesToKill.Remove(oEnemyToKill);
            // Subtracting instead of zeroing keeps the leftover time, so a long frame does not
            // delay later kills; still, at most one enemy dies per update.
            m_fRotationTimeElapsed -= m_fTimeToKill;
        }
	}	
	#endregion

    /// <summary>
    /// Powerup has finished (in the most beautiful way :))
    /// </summary>
    public override void FinishLaunch()
    {
        if (m_bIsActive)
        {
            if (m_iSFXIndex != -1)
            {
                // The sound is stopped with the non-immediate flag, unlike in StopPowerUp, and the
                // handle is not reset here.
                SFXManager.Instance.Stop(SFXEnum.PU_CENTRIFUGE, m_iSFXIndex, false);
            }

            List<BaseEnemy> m_aoActiveEnemies = EnemyManager.Instance.GetActiveEnemies();
            for (int i = 0; i < m_aoActiveEnemies.Count; i++)
            {
                // Releases every active enemy, including queued ones that were not killed in time.
                m_aoActiveEnemies[i].StopShakeByCentrifuge();
            }

            base.FinishLaunch();
        }
    }

}
