/*
 * Stops every enemy active at launch through EnemyHitForStop, passing the power-up duration and a
 * time to return to normal speed. It also plays a snow sound two units above the player base. The
 * remaining methods only pause, resume and stop that sound alongside the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreezingPowerUp: BasePowerUp
{
    // **************************************Freezing PowerUps common variable**************************************
    [SerializeField]
    private float m_fTimeToReachNormalSpeed = 2.0f;
    // **************************************Freezing PowerUps common variable**************************************
    
    // **************************************SFX  variables**************************************
    private int m_iSFXIndex = -1;
    // **************************************SFX  variables**************************************	

    /// <summary>
    /// Method Called when we launch the PowerUp, to Override for particular effect.
    /// </summary>
    public override void Launch()
    {
        if (!m_bIsActive)
        {		
	        // Only enemies present at launch are affected; enemies spawning later are not.
	        List<BaseEnemy> aoActiveEnemies = EnemyManager.Instance.GetActiveEnemies();
	        for (int i = 0; i < aoActiveEnemies.Count; i++)
	        {
	            // Each enemy receives the stop duration and the recovery time; the launch itself
	            // keeps no per-enemy state.
	            aoActiveEnemies[i].EnemyHitForStop(m_fPowerUpDuration, m_fTimeToReachNormalSpeed, true);
	        }

            m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.PU_FREEZE_SNOW, PlayerBase.Instance.transform.position + new Vector3(0f, 2f, 0f), true);

            base.Launch();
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

            if(m_iSFXIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_FREEZE_SNOW, m_iSFXIndex);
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

            if (m_iSFXIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_FREEZE_SNOW, m_iSFXIndex);
            }
        }
    }

    /// <summary>
    /// Powerup has finished (in the most beautiful way :))
    /// </summary>
    public override void FinishLaunch()
    {
        if (m_bIsActive)
        {
            if (m_iSFXIndex != -1)
            {
                // Non-immediate stop, and the handle is kept, in contrast with StopPowerUp.
                SFXManager.Instance.Stop(SFXEnum.PU_FREEZE_SNOW, m_iSFXIndex, false);
            }

            base.FinishLaunch();
        }
    }

    protected override void StopPowerUp()
    {
        if (m_iSFXIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_FREEZE_SNOW, m_iSFXIndex, true);
            // Cleared so that pause and unpause skip it afterwards.
            m_iSFXIndex = -1;
        }

        base.StopPowerUp();
    }
}
