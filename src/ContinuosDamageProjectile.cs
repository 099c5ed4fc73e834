using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A projectile with the property of Continuous damage. 
/// Used for oil projectile and other
/// </summary>
public class ContinuosDamageProjectile : Projectile
{
    /// <summary>
    /// Once it lands, this projectile damages every non-flying enemy within m_fDamageDistance on
    /// each unpaused frame until Stop clears m_bHit.
    /// </summary>
    private const int m_ciCircleLayer = 512;

    [SerializeField]
    private float m_fAdvanceDistance; // The distance that will be added from the point where the projectile is to dteermine the final point for the parabolic curve

    private Vector3[] m_av3PathPoints = new Vector3[5];
    private Transform m_trParent; // Parent to be used for the projectile effect
    private TimerUtils m_oContinuousDamageTimer;

    private bool m_bHit = false; // Bool to determine whether the weapon has hit or not
    private float m_fDamageDistance; // Distance for getting all the enemy for damage
    
    private int m_iSFXElem = -1;

    // Use this for initialization
    protected override void Start() 
    {
        // StartDamage runs this timer when the flight ends, so it has to exist before the first
        // MoveTo completes.
        m_oContinuousDamageTimer = this.gameObject.AddComponent<TimerUtils>();
    }
    
    // Update is called once per frame
    protected override void Update() 
    {
        // StartDamage sets m_bHit and Stop clears it. Damage is applied once per unpaused frame
        // while it is set, not once per hit.
        if (m_bHit && !m_bIsPaused)
        {
            HitEnemy();
        }
    }

    /// <summary>
    /// Make the Projectile Hit the enemy
    /// </summary>
    /// <param name='oTower'>
    /// O tower.
    /// </param>
    /// <param name='oTarget'>
    /// O target.
    /// </param>
    /// <param name='vStartPosition'>
    /// V start position.
    /// </param>
    public override void ReachTarget(BaseTower oTower, BaseEnemy oTarget, Vector3 vStartPosition, float fSpeed)
    {
        base.ReachTarget(oTower, oTarget, vStartPosition, fSpeed);
        // This is the fallback parent for the effect when the circle raycast below does not pick
        // one.
        m_trParent = m_oEnemyTarget.transform.parent;
        
        // Assigning settings
        m_fDamageDistance = TowerManager.Instance.GetDamageDistance((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade);
        // Cleared so no damage is dealt during flight when the object is reused for a new shot.
        m_bHit = false;
        GetComponent<Renderer>().enabled = true;
        gameObject.transform.localScale = Vector3.one * 10.0f;
        
        // Computing path
        SetupPath();
        
        // Raycast to check which circle will be parent for the object
        RaycastHit[] objRayInfo;
        Vector3 rayDirection = new Vector3(0,0,1);
        // The ray starts half a unit before the landing point on z and travels towards +z, so
        // circles at or behind the point are found.
        Vector3 rayOriginOffset = CalculateFinalPoint();
        rayOriginOffset.z-=0.5f;
        objRayInfo = Physics.RaycastAll(rayOriginOffset, rayDirection, float.PositiveInfinity, m_ciCircleLayer);
        // Only one or two hits are accepted. With none, or with three or more, the projectile
        // keeps its current parent and the enemy's parent stays as m_trParent.
        if(objRayInfo.Length > 0 && objRayInfo.Length < 3)
        {
            gameObject.transform.parent = objRayInfo[0].transform;
            m_trParent = objRayInfo[0].transform;
        }
        else
        {
            Debug.LogError("Raycast Error");
        }
                
        // Moving the particle
        iTween.MoveTo(gameObject, iTween.Hash("speed", TowerManager.Instance.GetProjectileSpeed((int)m_oTower.eTowerType), "path", m_av3PathPoints, 
                     	"oncompletetarget", gameObject, "oncomplete", "StartDamage"));        
    }

    /// <summary>
    /// Called when the iTween path ends. It hides the projectile and starts the damage phase.
    /// </summary>
    private void StartDamage()
    {
        // Disabling Renderer
        GetComponent<Renderer>().enabled = false;
        
        // Start Damage on enemeies
        m_bHit = true;

        // The effect size is the diameter, twice the damage radius. Stop is registered on the
        // effect's finish, so the projectile ends when the effect ends.
        m_iSFXElem = SFXManager.Instance.Play(SFXEnum.TOWER_OIL,gameObject.transform.position,m_trParent,SFXManager.Hash("size",m_fDamageDistance*2,
                                                                                                                       "duration",TowerManager.Instance.GetContinuousDuration((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade)),false);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.TOWER_OIL,m_iSFXElem,Stop);
        
        // Stop damage for this projectile effect after some time
        m_oContinuousDamageTimer.Start(TowerManager.Instance.GetContinuousDuration((int)m_oTower.eTowerType, m_oTower.CurrentUpgrade), StopDamageEffect, true);
    }
    
    /// <summary>
    /// The timer only stops the effect. Damage goes on until Stop runs from the effect's finish
    /// callback and clears m_bHit.
    /// </summary>
    private void StopDamageEffect()
    {
        if(m_iSFXElem!=-1)
        {
            SFXManager.Instance.Stop(SFXEnum.TOWER_OIL,m_iSFXElem,false);
        }
    }

    /// <summary>
    /// Setups the path. The path in this case is calculated using a series of points
    /// </summary>
    private void SetupPath()
    {
        // Five points form an arc: the start sits 0.1 above the tower, and the points at 25%, 50%
        // and 75% are lifted 0.35, 0.7 and 0.35. With a start y of 0.1 and an end y of 0, the
        // middle point is at 0.05 + 0.7 = 0.75.
        m_av3PathPoints[0] = m_oTower.transform.position;
        m_av3PathPoints[0].y += 0.1f;
        
        m_av3PathPoints[4] = CalculateFinalPoint();
        
        m_av3PathPoints[1] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.25f);
        m_av3PathPoints[1].y += 0.35f;
        // Pulling the inner points 0.1 towards lower z keeps the arc in front of the path it
        // crosses.
        m_av3PathPoints[1].z -= 0.1f;
        
        m_av3PathPoints[2] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.5f);
        m_av3PathPoints[2].y += 0.7f;
        m_av3PathPoints[2].z -= 0.1f;
        
        m_av3PathPoints[3] = Vector3.Lerp(m_av3PathPoints[0], m_av3PathPoints[4], 0.75f);
        m_av3PathPoints[3].y += 0.35f;
        m_av3PathPoints[3].z -= 0.1f;
    }
    
    /// <summary>
    /// Calculates the final point for the Oil projectile to hit.   
    /// </summary>
    /// <returns>
    /// The final point.
    /// </returns>
    private Vector3 CalculateFinalPoint()
    {
        // Calcuating teh target position after advancing the distance
        Vector3 advancedPosition = new Vector3(-200,-200,-200);
        
        // Walks the target's remaining path, starting from its current position, until
        // m_fAdvanceDistance has been covered.
        BaseEnemyMovement.MovementState movementState = m_oEnemyTarget.EnemyMovement.GetMovementState();
        float fDistanceDone = 0;
        // (-200,-200,-200) marks "not found yet". Each pass either sets the result or moves on by
        // one path point, so the loop runs at most once per remaining point plus one.
        while(advancedPosition.Equals(new Vector3(-200,-200,-200)))
        {
            float fPrevDistanceDone = fDistanceDone;
            
            if(movementState.m_iNextPointToReach < movementState.m_aoPathToFollow.Length)
            {
                fDistanceDone+=Vector3.Distance(movementState.m_v3Pos, movementState.m_aoPathToFollow[movementState.m_iNextPointToReach].transform.position);
                
                if(fDistanceDone > m_fAdvanceDistance)
                {
                    // This interpolates inside the segment that crosses the distance. With an
                    // advance of 5, 3 covered before the segment and 7 after it, t = (5-3)/(7-3) =
                    // 0.5.
                    advancedPosition = Vector3.Lerp(movementState.m_v3Pos, movementState.m_aoPathToFollow[movementState.m_iNextPointToReach].transform.position, (m_fAdvanceDistance - fPrevDistanceDone)/ (fDistanceDone - fPrevDistanceDone));
                }
                else
                {
                    movementState.m_v3Pos = movementState.m_aoPathToFollow[movementState.m_iNextPointToReach].transform.position;
                    movementState.m_iNextPointToReach++;
                }
            }
            else
            {
                // Past the last path point, the remaining distance is extrapolated along the
                // enemy's current direction.
                advancedPosition = movementState.m_v3Pos + m_oEnemyTarget.EnemyMovement.vDirection *(m_fAdvanceDistance - fDistanceDone);
            }
        }
        
        // As, the oil should always be above all others, changing the Z thing to some lower value than normal so that in next circle check it can be automatically adjusted
        advancedPosition.z += 0.001f;
        return advancedPosition; 
    }
    
    public override void Pause()
    {
        base.Pause();
        
        // Before landing m_iSFXElem is -1 and the timer is idle, so only the base pause applies.
        if(m_iSFXElem!=-1)
        {
            SFXManager.Instance.Pause(SFXEnum.TOWER_OIL,m_iSFXElem);
            m_oContinuousDamageTimer.Pause();
        }
    }

    public override void UnPause()
    {
        base.UnPause();
        
        if(m_iSFXElem!=-1)
        {
            SFXManager.Instance.Unpause(SFXEnum.TOWER_OIL,m_iSFXElem);
            m_oContinuousDamageTimer.UnPause();
        }
    }
    
    public override void PauseForCircleRot()
    {
        base.PauseForCircleRot();
        
        if(m_iSFXElem!=-1)
        {
            SFXManager.Instance.Pause(SFXEnum.TOWER_OIL,m_iSFXElem);
            m_oContinuousDamageTimer.Pause();
        }
    }

    public override void UnPauseForCircleRot()
    {
        base.UnPauseForCircleRot();
        
        if(m_iSFXElem!=-1)
        {
            SFXManager.Instance.Unpause(SFXEnum.TOWER_OIL,m_iSFXElem);
            m_oContinuousDamageTimer.UnPause();
        }
    }

    public override void Stop()
    {
        m_bHit = false;
        
        if(m_iSFXElem!=-1)
        {
            // Deregistered before the stop so the finish callback cannot call Stop again.
            // Resetting to -1 makes later pause and stop calls skip the effect.
            SFXManager.Instance.DeregisterFXFinish(SFXEnum.TOWER_OIL,m_iSFXElem,Stop);
            SFXManager.Instance.Stop(SFXEnum.TOWER_OIL,m_iSFXElem,true);
            m_iSFXElem = -1;
        }
        
        base.Stop();
    }
    
    protected override void HitEnemy()
    {
        // The test is a strict radius check around the landing point. An enemy exactly at
        // m_fDamageDistance is not hit.
        List<BaseEnemy> enemiesNear = EnemyManager.Instance.GetAllEnemyInRay(transform.position, m_fDamageDistance);
        
        // Projectile that have continous damage should never effect flying enemies.
        // So, filtering the list out
        for(int i=0; i<enemiesNear.Count; i++)
        {
            // Flying types are listed by name, so any new flying enemy type has to be added here
            // or it will take ground damage.
            if(enemiesNear[i].m_eEnemyType != EnemyManager.eEnemyType.TINYWINGS &&
               enemiesNear[i].m_eEnemyType != EnemyManager.eEnemyType.ANGRYBIRD &&
               enemiesNear[i].m_eEnemyType != EnemyManager.eEnemyType.MOSQUITO &&
               enemiesNear[i].m_eEnemyType != EnemyManager.eEnemyType.TIGERMOSQUITO)
            {
                enemiesNear[i].EnemyHitForContinuosDamage(TowerManager.Instance.GetDamage((int)m_oTower.eTowerType, (int)enemiesNear[i].m_eEnemyType, m_oTower.CurrentUpgrade));
            }
        }
    }
}
