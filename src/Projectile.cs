/*
 * Base behaviour for tower projectiles: ReachTarget launches one from a start point toward an
 * enemy, and Update then advances it each frame until it hits or its target becomes inactive.
 * Movement follows a straight line along the direction fixed at launch. It is integrated in slices
 * of m_kfDeltaTime, so a long frame moves the projectile in several steps. The flight lasts the
 * launch distance divided by the speed. Subclasses override ComputeTrajectory, HitEnemy and the
 * pause methods to change the path, the effect of a hit and the response to pauses.
 */
using UnityEngine;

//---------------------------------------------------------------------------------
public class Projectile : MonoBehaviour 
{
	
	/// <summary>
	/// Uniform scale applied at every launch.
	/// </summary>
	[SerializeField] private float m_fBaseScale = 5;
    protected float m_fSpeed = 2;
	
	protected BaseTower m_oTower;
	protected BaseEnemy m_oEnemyTarget;
	
	private Vector3 m_vDirection = Vector3.zero;
	
	
	protected float m_fTimeToReachTarget = 0;
	
	/// <summary>
	/// Checked by Update; both pause pairs set it here, and subclasses differ only in what else
	/// they do.
	/// </summary>
	protected bool m_bIsPaused = false;
	
	//---------------------------------------------------------------------------------
	protected const float m_kfMinDistanceForConfirmHit = 10.4f;
	/// <summary>
	/// Length of one integration slice; each frame's Time.deltaTime is split into slices no longer
	/// than this.
	/// </summary>
	protected const float m_kfDeltaTime = 0.033333335f;

	//---------------------------------------------------------------------------------
	// MonoBehaviour Methods

	//---------------------------------------------------------------------------------
	virtual protected void Start() 
	{
	}
	
	//-------------------------------------12/08/2012-------------------------------------
	virtual protected void Update() 
	{
        // An inactive target ends the flight through Stop even while paused, because this check
        // runs before the pause flag is read.
        if (m_oEnemyTarget != null && m_oEnemyTarget.IsActive() == false)
        {
            Stop();
        }
        else
        {
            if (m_bIsPaused == false)
            {
                ComputeTrajectory();
            }
        }
	}
	
	//---------------------------------------------------------------------------------
	// Projectil Methods

    public virtual void Pause()
    {
        m_bIsPaused = true;
    }

    public virtual void UnPause()
    {
        m_bIsPaused = false;
    }
	
	//---------------------------------------------------------------------------------
    
    public virtual void PauseForCircleRot()
    {
        m_bIsPaused = true;
    }

    public virtual void UnPauseForCircleRot()
    {
        m_bIsPaused = false;
    }

    //---------------------------------------------------------------------------------
    public virtual void Stop()
    {
        // Clearing the target means Update no longer checks it on later frames.
        m_oEnemyTarget = null;

        if (m_oTower != null)
        {
            // Reparenting to the tower and zeroing the local position parks the projectile on its
            // tower before the tower is notified.
            transform.parent = m_oTower.transform;
            transform.localPosition = Vector3.zero;
            m_oTower.ProjectileStopped(this);
        }

        this.gameObject.SetActive(false);

    }

    //---------------------------------------------------------------------------------
    protected virtual void ComputeTrajectory()
    {
        float deltaT = 0.0f;
        float fTimetoConsume = Time.deltaTime;



        // For example, a 0.05 s frame runs one slice of 0.0333 s and a second of 0.0167 s, after
        // which the remaining time is negative and the loop ends.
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

            transform.position += m_vDirection * deltaT * m_fSpeed;

            // Flight time runs down by the same slice, so arrival is decided by elapsed time, not
            // by reaching the point.
            m_fTimeToReachTarget -= deltaT;
            if (m_fTimeToReachTarget <= 0)
            {
                //...then hit enemy and stop this projectile method
                //the method HitEnemy can be implemented differently by subclasses

                float fDist = Vector3.Distance(transform.position, m_oEnemyTarget.ProjectileTarget);

                if (fDist <= m_kfMinDistanceForConfirmHit)
                {
                    HitEnemy();
                }

                // Ends the flight by reparenting and deactivating directly, without calling Stop.
                transform.parent = m_oTower.transform;
                fTimetoConsume = -1.0f;
                gameObject.SetActive(false);
            }
        }
    }

    //---------------------------------------------------------------------------------
    protected virtual void HitEnemy()
    {
        // Damage is looked up from the tower type, the enemy type and the tower's upgrade level.
        float fDamage = TowerManager.Instance.GetDamage((int)m_oTower.eTowerType, (int)m_oEnemyTarget.m_eEnemyType, m_oTower.CurrentUpgrade);

        m_oEnemyTarget.EnemyHitForDamage(fDamage , m_oTower.eTowerType);        
    }

    //---------------------------------------------------------------------------------
    virtual public void ReachTarget(BaseTower oTower, BaseEnemy oTarget, Vector3 vStartPosition, float fSpeed)
    {
        m_oTower = oTower;
        m_oEnemyTarget = oTarget;
        m_fSpeed = fSpeed;

        m_bIsPaused = false;

        //so it's not part of the tower anymore ( tower rotation)
        transform.parent = null;

        //set base projectile scale
        transform.localScale = new Vector3(m_fBaseScale, m_fBaseScale, m_fBaseScale);
        
        //move projectile to tower position
        transform.position = vStartPosition;
        

        // The direction is computed once here and never updated, so the straight flight does not
        // track a moving target.
        m_vDirection = m_oEnemyTarget.ProjectileTarget - transform.position;
        m_vDirection.Normalize();


        float fDist = Vector3.Distance(transform.position, m_oEnemyTarget.ProjectileTarget);

        // For example, a distance of 6 at speed 2 gives 3 seconds of flight.
        m_fTimeToReachTarget = fDist / m_fSpeed;
    }

}
