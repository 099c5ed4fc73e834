/*
 * Flies a slowing projectile along a curved five-point arc to its target's position, rebuilding
 * the arc at every step so it follows both tower and enemy. Against the listed flying enemy types
 * it switches to a separate shader once halfway. On arrival it applies damage over time plus a
 * slowdown, both lasting the slowdown duration from TowerManager, and deactivates at once. The
 * BUBBLE effect starts only when a circle rotation ends the flight. While that effect plays, the
 * renderer is hidden and pausing the game pauses the effect; Stop runs when it finishes and
 * restores the original shader.
 */
using UnityEngine;

public class SlowdownProjectile : Projectile
{
    /// <summary>
    /// Arc control points: index 0 at the tower, index 4 at the enemy, and indices 1 to 3 lifted in
    /// between.
    /// </summary>
    Vector3[] m_av3PathPoints = new Vector3[5];

	/// <summary>
	/// Fraction of the arc covered so far, reset to 0 on every launch.
	/// </summary>
	float m_fLastPercent = 0f;
	
	
	/// <summary>
	/// Handle of the playing BUBBLE effect, or -1 when none plays.
	/// </summary>
	int m_iSFXIndex = -1;

    /// <summary>
    /// Shader used for flying targets from the halfway point on; Stop swaps m_shOrigShader back in
    /// if that field is set.
    /// </summary>
    [SerializeField] Shader m_shForFlyingShader;
    [SerializeField] Shader m_shOrigShader;
    /// <summary>
    /// Circle shared by tower and target when a circle-rotation pause began, or null.
    /// </summary>
    Circle m_oCommonCircle = null;
	//-----------------------------------------------------------------------------------------------------
	public SlowdownProjectile()
	{
		return;	
	}
	
	
	//-----------------------------------------------------------------------------------------------------
	public override void ReachTarget(BaseTower oTower, BaseEnemy oTarget, Vector3 vStartPosition, float fSpeed)
    {
        base.ReachTarget(oTower, oTarget, vStartPosition, fSpeed);
        //set projectile renderer enabled to true
        GetComponent<Renderer>().enabled = true;
        

        m_fLastPercent = 0.0f;
    }


    //---------------------------------------------------------------------------------
    private void SetupPath()
    {

        m_av3PathPoints[0] = m_oTower.transform.position;
        m_av3PathPoints[0].y += 0.1f;

        // Unlike PowerProjectile, the end point is the enemy's transform position raised 0.1, not
        // its ProjectileTarget.
        m_av3PathPoints[4] = m_oEnemyTarget.transform.position;
        m_av3PathPoints[4].y += 0.1f;

        // The points at 20%, 50% and 80% of the straight line are lifted 0.35, 0.7 and 0.35 and
        // moved 0.1 toward negative z, a lower hump than PowerProjectile's.
        m_av3PathPoints[1] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.2f);
        m_av3PathPoints[1].y += 0.35f;
        m_av3PathPoints[1].z -= 0.1f;

        m_av3PathPoints[2] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.5f);
        m_av3PathPoints[2].y += 0.7f;
        m_av3PathPoints[2].z -= 0.1f;

        m_av3PathPoints[3] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.8f);
        m_av3PathPoints[3].y += 0.35f;
        m_av3PathPoints[3].z -= 0.1f;

        return;
    }

    //---------------------------------------------------------------------------------
    protected override void ComputeTrajectory()
    {
        // A hidden renderer means the flight is over and only the bubble effect remains, so no
        // movement happens.
        if (GetComponent<Renderer>().enabled == true)
        {
            float deltaT = 0.0f;
            float fTimetoConsume = Time.deltaTime;

            while (fTimetoConsume >= 0)
            {
            if (fTimetoConsume >= m_kfDeltaTime)
            {
                deltaT = m_kfDeltaTime;
            }
            else
            {
                deltaT = fTimetoConsume;
            }
            fTimetoConsume -= m_kfDeltaTime;
	
            SetupPath();
        	
            float fDistToMove = m_fSpeed * deltaT;
        				
            float fTotalDist = 0;
        			
            for( int i = 0; i < m_av3PathPoints.Length - 1; i++ )
            {
                fTotalDist += Vector3.Distance( m_av3PathPoints[i], m_av3PathPoints[i+1] );
            }
        	
            // Progress grows by distance over the current arc length: speed 3 for a 1/30 s slice
            // moves 0.1 units, which on a 4-unit arc adds 0.025.
            m_fLastPercent += (fDistToMove / fTotalDist);
        				
            gameObject.transform.position= iTween.PointOnPath( m_av3PathPoints, m_fLastPercent);

            // Only these five enemy types get the flying shader.
            if (m_oEnemyTarget.m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS
                || m_oEnemyTarget.m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD
                || m_oEnemyTarget.m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO
                || m_oEnemyTarget.m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO
                || m_oEnemyTarget.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS)
            {
                // Comparing against the current shader avoids reassigning it on every later slice
                // once the switch has happened.
                if (m_shForFlyingShader != null && GetComponent<Renderer>().material.shader != m_shForFlyingShader && m_fLastPercent >= 0.5f)
                {
                    GetComponent<Renderer>().material.shader = m_shForFlyingShader;
                }
            }
            
                if (m_fLastPercent >= 1.0f)
                {
                        // The hit is applied, then the projectile is parked under its tower and
                        // deactivated directly, without going through Stop.
                        HitEnemy();
                        transform.parent = m_oTower.transform;

                        fTimetoConsume = -1.0f;
                        gameObject.SetActive(false);
                }
            }
        }
    }

    //---------------------------------------------------------------------------------
    public override void Pause()
    {
        base.Pause();
        // The bubble effect is paused along with movement; -1 means no effect is playing.
        if (m_iSFXIndex != -1)
        {
            SFXManager.Instance.Pause(SFXEnum.BUBBLE, m_iSFXIndex);
        }
    }

    public override void UnPause()
    {
        base.UnPause();
        if (m_iSFXIndex != -1)
        {
            SFXManager.Instance.Unpause(SFXEnum.BUBBLE, m_iSFXIndex);
        }
    }

    //-----------------------------------------------------------------------------------------------------
    public override void PauseForCircleRot()
    {
        base.PauseForCircleRot();
        // Records the circle only when tower and target share it, so the unpause check can test
        // that circle alone.
        if (m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() == m_oTower.GetParentCircle())
        {
            m_oCommonCircle = m_oEnemyTarget.GetParentCicle();
        }
    }

    public override void UnPauseForCircleRot()
    {
        base.UnPauseForCircleRot();
        // The flight is abandoned in place in two cases: the shared circle rotated, or tower and
        // target are on different circles and CirclesManager reports a rotation change. The bubble
        // effect then plays at the current position and calls Stop when done.
        if ((m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() == m_oTower.GetParentCircle() && CirclesManager.Instance.HasCircleRotationChanged(m_oCommonCircle)) ||
            (m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() != m_oTower.GetParentCircle() && CirclesManager.Instance.HasCircleRotationChanged()))
        {
            GetComponent<Renderer>().enabled = false;

            m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.BUBBLE, gameObject.transform.position);
            SFXManager.Instance.RegisterFXFinish(SFXEnum.BUBBLE, m_iSFXIndex, Stop);
        }
    }

    public override void Stop()
    {
        // Restores the original shader only when one is assigned and differs from the current one,
        // undoing the flying-target switch.
        if (m_shOrigShader != null)
        {
            if (GetComponent<Renderer>().material.shader != m_shOrigShader)
            {
                GetComponent<Renderer>().material.shader = m_shOrigShader;
            }
        }

        if (m_iSFXIndex != -1)
        {
            // Removes the finish callback registered for this effect before stopping it, then
            // resets the handle.
            SFXManager.Instance.DeregisterFXFinish(SFXEnum.BUBBLE, m_iSFXIndex, Stop);
            SFXManager.Instance.Stop(SFXEnum.BUBBLE, m_iSFXIndex);
            m_iSFXIndex = -1;
        }
        // Clears the remembered circle so the next flight starts without one.
        m_oCommonCircle = null;
        base.Stop();
    }

	//-------------------------------------------------------------------------
	protected override void HitEnemy()
	{
        // This override does not call the base, so the hit deals damage only through
        // EnemyHitForContinuosDamage.
        float fDamage = TowerManager.Instance.GetDamage((int)m_oTower.eTowerType, (int)m_oEnemyTarget.m_eEnemyType, m_oTower.CurrentUpgrade);
        float fSlowdownFactor = TowerManager.Instance.GetSlowdownFactor((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade);
        // Damage over time and slowdown both use this same duration.
        float fSlowdownDuration = TowerManager.Instance.GetSlowdownDuration((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade);

        m_oEnemyTarget.EnemyHitForContinuosDamage(fDamage, fSlowdownDuration);
        m_oEnemyTarget.EnemyHitForSlowdown(fSlowdownFactor, fSlowdownDuration);
	}
	
}
