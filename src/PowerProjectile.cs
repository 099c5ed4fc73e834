/*
 * Flies a projectile along a curved five-point arc from its tower to an enemy, rebuilding the arc
 * at every step so it follows the moving tower and target. Progress is kept as a fraction of the
 * arc's length and converted to a position with iTween.PointOnPath. From 30% of the way on, the
 * model is rotated to face its direction of travel. Whether the renderer is enabled doubles as the
 * flight state. Launching turns it on; hitting the enemy, or a circle rotation that ends the
 * flight, turns it off, starts the POWERSHOT effect and registers Stop to run when that effect
 * finishes.
 */
using UnityEngine;

public class PowerProjectile : Projectile
{
    /// <summary>
    /// Arc control points: index 0 is the launch point, index 4 the target, and indices 1 to 3 are
    /// raised points in between.
    /// </summary>
    Vector3[] m_av3PathPoints = new Vector3[5];	
	
	/// <summary>
	/// Fraction of the arc already travelled, 0 at launch and 1 on arrival.
	/// </summary>
	float m_fLastPercent = 0f;
	
	/// <summary>
	/// Handle of the playing POWERSHOT effect, or -1 when none is playing.
	/// </summary>
	int m_iSFXIndex = -1;
    Circle m_oCommonCircle = null;
    /// <summary>
    /// Position at the previous OrientProj call, used to derive the direction of travel.
    /// </summary>
    Vector3 m_v3PrevPosition = Vector3.zero;
	
	public PowerProjectile()
	{

		return;
	}

    public override void ReachTarget(BaseTower oTower, BaseEnemy oTarget, Vector3 vStartPosition, float fSpeed)
    {
        base.ReachTarget(oTower, oTarget, vStartPosition, fSpeed);
        //set projectile renderer enabled to true
        GetComponent<Renderer>().enabled = true;
        // Fixed launch orientation; OrientProj later replaces only the z angle.
        transform.rotation = Quaternion.Euler(15.76041f, 180.0f, 0.0f);
        
        m_fLastPercent = 0.0f;
    }

    private void SetupPath()
    {
        m_av3PathPoints[0] = m_oTower.transform.position;
        m_av3PathPoints[0].y += 0.25f;

        m_av3PathPoints[4] = m_oEnemyTarget.ProjectileTarget;

        // The points at 25%, 50% and 75% of the straight line are lifted 0.5, 1 and 0.5 units to
        // form a symmetric hump, and each is shifted 0.1 toward negative z.
        m_av3PathPoints[1] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.25f);
        m_av3PathPoints[1].y += 0.5f;
        m_av3PathPoints[1].z -= 0.1f;

        m_av3PathPoints[2] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.5f);
        m_av3PathPoints[2].y += 1f;
        m_av3PathPoints[2].z -= 0.1f;

        m_av3PathPoints[3] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.75f);
        m_av3PathPoints[3].y += 0.5f;
        m_av3PathPoints[3].z -= 0.1f;

        return;
    }

    //---------------------------------------------------------------------------------
    protected override void ComputeTrajectory()
    {
        if (GetComponent<Renderer>().enabled == true)
        {
            float deltaT = 0.0f;
            float fTimetoConsume = Time.deltaTime;

            // Uses the same fixed-step slicing as Projectile.ComputeTrajectory, but each slice
            // advances along the arc instead of a straight line.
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

                for (int i = 0; i < m_av3PathPoints.Length - 1; i++)
                {
                    fTotalDist += Vector3.Distance(m_av3PathPoints[i], m_av3PathPoints[i + 1]);
                }

                // Speed is converted to a fraction of the current arc length: speed 2 over a 1/30
                // s slice moves about 0.067 units, which on a 5-unit arc adds about 0.013.
                m_fLastPercent += (fDistToMove / fTotalDist);

                gameObject.transform.position = iTween.PointOnPath(m_av3PathPoints, m_fLastPercent);

                if (m_fLastPercent >= 1.0f)
                {
                    // Snapping to the aim point discards any overshoot from the last slice before
                    // the hit is applied.
                    gameObject.transform.position = m_oEnemyTarget.ProjectileTarget;
                    HitEnemy();

                    // Forces the loop to end, so no further slices run after the hit.
                    fTimetoConsume = -1.0f;
                }
                else if (m_fLastPercent >= 0.3f)
                {
                    OrientProj();
                }
            }
        }
    }

    private void OrientProj()
    {
        // The direction comes from the movement since the previous call; a zero difference leaves
        // the rotation unchanged.
        Vector3 v3DirVec = transform.position - m_v3PrevPosition;

        if (v3DirVec != Vector3.zero)
        {
            float fAngle = VectorUtils.Angle(Vector3.up, Vector3.up, v3DirVec.normalized);

            // The sign is flipped when the projectile moves toward positive x, so the model tilts
            // the other way.
            if (m_v3PrevPosition.x < transform.position.x)
            {
                fAngle = -fAngle;
            }

            transform.rotation = Quaternion.Euler(15.76041f, 180.0f, fAngle);
        }


        m_v3PrevPosition = transform.position;
    }

    //-----------------------------------------------------------------------------------------------------
    public override void PauseForCircleRot()
    {
        base.PauseForCircleRot();
        // Remembers the circle only when tower and target share it, so the unpause check can ask
        // whether that specific circle rotated.
        if (m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() == m_oTower.GetParentCircle())
        {
            m_oCommonCircle = m_oEnemyTarget.GetParentCicle();
        }
    }
    public override void UnPauseForCircleRot()
    {
        base.UnPauseForCircleRot();
        // The flight ends in place in two cases: the shared circle rotated, or tower and target
        // sit on different circles and CirclesManager reports a rotation change. In both cases the
        // effect plays where the projectile is, and Stop follows when the effect finishes.
        if ((m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() == m_oTower.GetParentCircle() && CirclesManager.Instance.HasCircleRotationChanged(m_oCommonCircle)) ||
            (m_oEnemyTarget != null && m_oTower != null && m_oEnemyTarget.GetParentCicle() != m_oTower.GetParentCircle() && CirclesManager.Instance.HasCircleRotationChanged()))
        {
            GetComponent<Renderer>().enabled = false;

            m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.POWERSHOT, gameObject.transform.position);
            SFXManager.Instance.RegisterFXFinish(SFXEnum.POWERSHOT, m_iSFXIndex, Stop);
        }
    }

    public override void Stop()
    {
        // Removes the finish callback registered for this effect before stopping it, then resets
        // the handle so a later Stop skips this block.
        if (m_iSFXIndex != -1)
        {
            SFXManager.Instance.DeregisterFXFinish(SFXEnum.POWERSHOT, m_iSFXIndex, Stop);
            SFXManager.Instance.Stop(SFXEnum.POWERSHOT, m_iSFXIndex);
            m_iSFXIndex = -1;
        }
        base.Stop();
    }

    protected override void HitEnemy()
    {
        // Base damage is applied first. Hiding the renderer then halts ComputeTrajectory, and Stop
        // releases the projectile once the effect finishes.
        base.HitEnemy();
        GetComponent<Renderer>().enabled = false;

        m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.POWERSHOT, gameObject.transform.position);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.POWERSHOT, m_iSFXIndex, Stop);
    }
}
