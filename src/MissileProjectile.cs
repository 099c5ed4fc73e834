/*
 * Flies a missile from its tower to where the enemy stood at launch, along an arched iTween path,
 * and turns it to face its motion. On arrival it damages nearby enemies, scaled by distance,
 * except PARASOLSTEP. Pause and circle-rotation hooks freeze both the tween and any explosion
 * effect. Stop tears both down.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Missile projectile. Follow a bezier curve and hit all enemy near the target
/// </summary>
public class MissileProjectile : Projectile 
{
	/// <summary>
	/// This curve is sampled with distance divided by damage range, so its useful input runs from 0
	/// at the impact point to 1 at the edge of the range.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_oRatioDamage;
	
	private Vector3[] m_av3PathPoints = new Vector3[5];
	private Transform m_trParent;
	private Vector3 m_v3PrevPosition;
	[SerializeField]
	private AudioClip m_oMissileHitAudio;
	
	/// <summary>
	/// A value of -1 means no explosion effect is playing. Every SFX call checks it first.
	/// </summary>
	private int m_iSFXExplosionElement = -1;
	
	public override void ReachTarget(BaseTower oTower, BaseEnemy oTarget, Vector3 vStartPosition, float fSpeed)
	{
		base.ReachTarget(oTower, oTarget, vStartPosition, fSpeed);
		GetComponent<Renderer>().enabled = true;
		
		m_trParent = m_oEnemyTarget.transform.parent;
		
		// Calculating Path
		m_av3PathPoints[0] = m_oTower.transform.position;
		// The target position is read once, so the path does not follow the enemy after launch.
		m_av3PathPoints[4] = m_oEnemyTarget.transform.position;
		
		// Inner points sit at a quarter, half and three quarters of the straight line. They are
		// raised in y by 0.7, 0.8 and 0.7 and lowered in z by 0.1, 0.2 and 0.1, so the arc peaks
		// in the middle.
		m_av3PathPoints[1] = Vector3.Lerp(m_av3PathPoints[0],m_av3PathPoints[4], 0.25f);
		m_av3PathPoints[1].z -= 0.1f;
		m_av3PathPoints[1].y += 0.7f;
		
		m_av3PathPoints[2] = Vector3.Lerp(m_av3PathPoints[0],m_av3PathPoints[4], 0.5f);
		m_av3PathPoints[2].z -= 0.2f;
		m_av3PathPoints[2].y += 0.8f;
		
		m_av3PathPoints[3] = Vector3.Lerp(m_av3PathPoints[0],m_av3PathPoints[4], 0.75f);
		m_av3PathPoints[3].z -= 0.1f;
		m_av3PathPoints[3].y += 0.7f;
		
		// This seeds OrientProj, so the first heading it measures starts from the tower. The tween
		// calls OrientProj on every update and HitEnemy when the path ends.
		m_v3PrevPosition = oTower.transform.position;        
		
		// Moving the particle
		iTween.MoveTo(gameObject, iTween.Hash("path", m_av3PathPoints, "speed", fSpeed, "easyType", iTween.EaseType.linear, "oncomplete", "HitEnemy", "oncompletetarget", gameObject,"onupdate", "OrientProj", "onupdatetarget", gameObject ));  
	}
	
	/// <summary>
	/// Used for Debugging parabolic calculation
	/// </summary>
	protected override void ComputeTrajectory()
	{	
	}
	
	protected override void Update() 
	{
		if(!m_bIsPaused)
		{
			ComputeTrajectory();
		}	
	}

	public override void Pause()
	{
		base.Pause();
		iTween.Pause(gameObject);
		if(m_iSFXExplosionElement!=-1)
		{
			SFXManager.Instance.Pause(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement);
		}
	}

	public override void UnPause()
	{
		base.UnPause();
		iTween.Resume(gameObject);
		if(m_iSFXExplosionElement!=-1)
		{
			SFXManager.Instance.Unpause(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement);
		}
	}

	public override void PauseForCircleRot()
	{
		base.PauseForCircleRot();
		iTween.Pause(gameObject);
		if(m_iSFXExplosionElement!=-1)
		{
			SFXManager.Instance.Pause(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement);
		}
	}

	public override void UnPauseForCircleRot()
	{
		base.UnPauseForCircleRot();
		iTween.Resume(gameObject);
		if(m_iSFXExplosionElement!=-1)
		{
			SFXManager.Instance.Unpause(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement);
		}
	}
	
	public override void Stop()
	{
		iTween.Stop(gameObject);
		
		if(m_iSFXExplosionElement!=-1)
		{
			SFXManager.Instance.DeregisterFXFinish(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement,Stop);
			SFXManager.Instance.Stop(SFXEnum.TOWER_MISSILE_EXPLOSION_0,m_iSFXExplosionElement,true);
			m_iSFXExplosionElement = -1;
		}
		
		base.Stop();
	}
	
	private void OrientProj()
	{
		// The heading is taken from the movement since the last call. When there is no movement,
		// the current rotation is kept.
		Vector3 direction = transform.position - m_v3PrevPosition;
		
		if(direction!= Vector3.zero)
		{
			float angle = VectorUtils.Angle(Vector3.up, Vector3.up, direction.normalized);
			
			// The angle is negated when moving toward +x, so left and right flights get mirrored z
			// rotations. The x and y angles stay fixed.
			if(m_v3PrevPosition.x < transform.position.x)
			{
				angle = -angle;
			}   
			
			transform.rotation = Quaternion.Euler(15.76041f, 180, angle);
		}
		
		m_v3PrevPosition = transform.position;
	}
	
	/// <summary>
	/// Damages all the enemies near the position calculated after moving projectile distance behind
	/// </summary>	
	protected override void HitEnemy()
	{
		float fDamageRange = TowerManager.Instance.GetDamageDistance((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade);
		
		float fDamageRatio = 0;
		float fDamage = 0;
		// The effect is parented to the transform stored at launch, so it moves with that parent
		// rather than with the missile.
		m_iSFXExplosionElement = SFXManager.Instance.Play(SFXEnum.TOWER_MISSILE_EXPLOSION_0,transform.position,m_trParent,false);
		
		List<BaseEnemy> enemiesNear = EnemyManager.Instance.GetAllEnemyInRay(transform.position, fDamageRange);
		for(int i=0; i<enemiesNear.Count; i++)
		{
            if (enemiesNear[i].m_eEnemyType != EnemyManager.eEnemyType.PARASOLSTEP)
            {
                fDamage = TowerManager.Instance.GetDamage((int)m_oTower.eTowerType, (int)enemiesNear[i].m_eEnemyType, m_oTower.CurrentUpgrade);

                // Calculating the distance of the enemy near to the damage position to determine the damage ratio for damage factor
                fDamageRatio = m_oRatioDamage.Evaluate(Vector3.Distance(transform.position, enemiesNear[i].transform.position) / fDamageRange);

                // For a range of 2 with an enemy 0.5 away, the base damage is scaled by the
                // curve's value at 0.25.
                enemiesNear[i].EnemyHitForDamage(fDamage * fDamageRatio, m_oTower.eTowerType);
            }
		}		
		
		SoundManager.Instance.PlaySoundOneShot(m_oMissileHitAudio);
		
		GetComponent<Renderer>().enabled = false;
		// base.Stop is called instead of this class's Stop, so the explosion effect just started
		// is not stopped and its element is kept.
		base.Stop();
	}
}
