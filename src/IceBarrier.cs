using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ice barrier. Slows down the Enemies going under the barried by the X factor
/// </summary>
public class IceBarrier : BaseBarrier 
{    
    /// <summary>
    /// Indexed by the lower tower upgrade plus one, so it needs at least two more entries than that
    /// lower upgrade level.
    /// </summary>
    [SerializeField]
    private float[] m_fIceSlowMultiplier;
    
    private float m_fWidthIce; // Distance needed to check for all the enemies for Applying the Ice SkateSlow Down
    
    private List<BaseEnemy> m_aoEnemyListIceSkating = new List<BaseEnemy>();
    
    private int m_iSFXIceBarrier;

    // Use this for initialization
    protected override void Awake() 
    {
        base.Awake();
        
        Vector3 pointFirst = gameObject.transform.TransformPoint(gameObject.GetComponent<MeshFilter>().mesh.vertices[0]);
        Vector3 pointSecond = gameObject.transform.TransformPoint(gameObject.GetComponent<MeshFilter>().mesh.vertices[2]);
        // Half the world-space distance between mesh vertices 0 and 2, so it follows the object's
        // scale; points 3 units apart give 1.5. Needs a mesh with at least three vertices.
        m_fWidthIce = Vector3.Distance(pointFirst, pointSecond) / 2.0f;
    }
    
    protected override void SetSFXOnBarrier()
    {
        base.SetSFXOnBarrier();
        m_iSFXIceBarrier = SFXManager.Instance.Play(SFXEnum.ICE_BARRIERS,gameObject.transform.position,gameObject.transform,true);
    }
    
    /// <summary>
    /// Performs the Attack on the enemies that are in teh contact of Ice Barrier
    /// </summary>
    protected override void Attack()
    {
        Vector3 vAxisOfRotation = m_oSecondBarrierTower.transform.position - m_oFirstBarrierTower.transform.position;
        vAxisOfRotation.Normalize();
        
        // Getting all the enemes that are within the Area of Ice Barrier
        List<BaseEnemy> ListEnemy = EnemyManager.Instance.GetAllEnemyInRayRange(new Vector2(m_oFirstBarrierTower.transform.position.x,m_oFirstBarrierTower.transform.position.y),
                                                                                new Vector2(m_oSecondBarrierTower.transform.position.x,m_oSecondBarrierTower.transform.position.y),
                                                                                m_fWidthIce);
        
        // Getting the Minimum Level of both the towers to apply the Ice Slow Down.
        // Min is used because, Ice Slow Down use bigger when the Towers are at Higher Upgrade level and one tower is at low level
        int iIceLevel = Mathf.Min(m_oFirstBarrierTower.CurrentUpgrade,m_oSecondBarrierTower.CurrentUpgrade)+1;     

        for(int i=0 ; i<ListEnemy.Count ; i++)
        {
            // Enemies already skating are neither slowed again nor added here.
            if(ListEnemy[i]!=null && !ListEnemy[i].IsIceSkating())
            {
                ListEnemy[i].ActivateIceSkatingSlowDown(m_fIceSlowMultiplier[iIceLevel]);
                
                if(!m_aoEnemyListIceSkating.Contains(ListEnemy[i]))
                {
                    Debug.Log("skating now "+ListEnemy[i]);
                    m_aoEnemyListIceSkating.Add( ListEnemy[i]);
                }
            }
        }
        
        // Deactivating the enemies that have moved out side the ice barrier area
        List<BaseEnemy> temp = new List<BaseEnemy>();
        
        for(int i = 0 ; i< m_aoEnemyListIceSkating.Count ; i++)
        {
            // Any tracked enemy missing from this pass is released, so only enemies still in range
            // keep the slowdown.
            if(!ListEnemy.Contains(m_aoEnemyListIceSkating[i]))
            {
                m_aoEnemyListIceSkating[i].DeactivateIceSkatingSlowDown();
                temp.Add(m_aoEnemyListIceSkating[i]);
            }
        }
                
        for(int i = 0 ; i<temp.Count ; i++)
        {
            m_aoEnemyListIceSkating.Remove(temp[i]);
        }
    }
    
    protected override void Pause()
    {
        base.Pause();
        
        if(m_iSFXIceBarrier!=-1)
        {
            SFXManager.Instance.Pause(SFXEnum.ICE_BARRIERS,m_iSFXIceBarrier);
        }
    }
    
    protected override void UnPause()
    {
        base.UnPause();
        
        if(m_iSFXIceBarrier!=-1)
        {
            SFXManager.Instance.Unpause(SFXEnum.ICE_BARRIERS,m_iSFXIceBarrier);
        }
    }
    
    public override void Deactivate()
    {
        if(m_iSFXIceBarrier!=-1)
        {
            SFXManager.Instance.Stop(SFXEnum.ICE_BARRIERS,m_iSFXIceBarrier,true);
            // -1 marks no sound, so Pause and UnPause skip it after deactivation.
            m_iSFXIceBarrier = -1;
        }
        
        for(int i = 0 ; i< m_aoEnemyListIceSkating.Count ; i++)
        {
            if(m_aoEnemyListIceSkating[i]!=null)
            {
                m_aoEnemyListIceSkating[i].DeactivateIceSkatingSlowDown();
            }
        }
        // Emptied after releasing every enemy, so no enemy stays slowed by a barrier that is gone.
        m_aoEnemyListIceSkating.Clear();
        
        IceTower towerFirst = m_oFirstBarrierTower as IceTower;
        IceTower towerSecond = m_oSecondBarrierTower as IceTower;
        
        // Both towers drop their link to each other before the base deactivation.
        towerFirst.RemoveLinkToIce(towerSecond);
        towerSecond.RemoveLinkToIce(towerFirst);
        
        base.Deactivate();
    }
}
