using UnityEngine;

/// <summary>
/// This class represent a Barrier created by a Tower to block and damage the enemies.
/// </summary>
public class BaseBarrier : MonoBehaviour 
{
    [SerializeField]
    private BarrierManager.eBarrierType m_eBarrierType;
    
    private bool m_bIsActive = false;
    private bool m_bIsPaused = false;
    
    private Transform m_trParent;
    
    private Vector3 m_v3InitScale;
    private Vector3 m_v3InitPos;
    private Quaternion m_qInitRot;
    private float m_fInitDistance;
    
    protected BaseTower m_oFirstBarrierTower;
    protected BaseTower m_oSecondBarrierTower;

    void OnEnable()
    {
        GameManager.Instance.OnPause += Pause;
        GameManager.Instance.OnPauseForCircleRotation += PauseForCircleRotation;        // For Circle Rotation
        GameManager.Instance.OnUnpause += UnPause;
        GameManager.Instance.OnUnpauseForCircleRotation += UnPauseForCircleRotation;    // For Circle Rotation
        // Tactical pause shares the normal Pause and UnPause handlers, so either unpause clears
        // the flag.
        GameManager.Instance.OnTacticalPause += Pause;
        GameManager.Instance.OnTacticalUnpause += UnPause;
    }

    void OnDisable()
    {
        // Skips unsubscribing when GameManager is no longer available.
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnPause -= Pause;
            GameManager.Instance.OnPauseForCircleRotation -= PauseForCircleRotation;
            GameManager.Instance.OnUnpause -= UnPause;
            GameManager.Instance.OnUnpauseForCircleRotation -= UnPauseForCircleRotation;
            GameManager.Instance.OnTacticalPause -= Pause;
            GameManager.Instance.OnTacticalUnpause -= UnPause;
        }
    }
    
    protected virtual void Awake()
    {
        m_v3InitScale = gameObject.transform.localScale;
        m_qInitRot = gameObject.transform.rotation;
        m_v3InitPos = gameObject.transform.localPosition;
        
        // m_fInitDistance is the world distance between mesh vertices 0 and 1 at the start scale,
        // so the mesh needs at least two vertices. Setup divides by it to stretch the barrier from
        // tower to tower.
        Vector3 pointFirst = gameObject.transform.TransformPoint(gameObject.GetComponent<MeshFilter>().mesh.vertices[0]);
        Vector3 pointSecond = gameObject.transform.TransformPoint(gameObject.GetComponent<MeshFilter>().mesh.vertices[1]);
        m_fInitDistance = Vector3.Distance(pointFirst, pointSecond);
    }

    /// <summary>
    /// Gets the bool information whether this barrier is active or not
    /// </summary>
    public bool IsActive()
    {
        return m_bIsActive;
    }
    
    #region GAME_CALLBACKS
    /// <summary>
    /// By default the barrier keeps attacking during circle rotation unless a subclass overrides
    /// this.
    /// </summary>
    protected virtual void PauseForCircleRotation()
    {
    }

    protected virtual void UnPauseForCircleRotation()
    {
    }

    protected virtual void Pause()
    {
        m_bIsPaused = true;
    }

    protected virtual void UnPause()
    {
        m_bIsPaused = false;
    }
    #endregion

    /// <summary>
    /// This function will active this Barrier and also configure it fully for successful attack for enemy.
    /// Rotate and Scale will be proper so that the barrirer can collide all the enemies
    /// </summary>
    /// <param name="oFirstTower">O first tower.</param>
    /// <param name="oSecondTower">O second tower.</param>
    public void Setup(BaseTower oFirstTower, BaseTower oSecondTower)
    {
        // Activating raises OnEnable, which subscribes the pause handlers before the barrier
        // starts updating.
        gameObject.SetActive(true);
        //Storing first and second tower for future use
        m_oFirstBarrierTower = oFirstTower;
        m_oSecondBarrierTower = oSecondTower;
        
        // Parent as null. This is necessary to make the barrier non affected by any other parent
        m_trParent = gameObject.transform.parent;
        gameObject.transform.parent = null;
        
        //Position setting
        Vector3 v3NewPos = (oFirstTower.gameObject.transform.position + oSecondTower.gameObject.transform.position) / 2;
        // m_v3InitPos is a local position, but only its z is added to the world midpoint, which
        // keeps the barrier's original depth offset.
        v3NewPos.z+=m_v3InitPos.z;
        gameObject.transform.position = v3NewPos;
        
        // Setting any SFX associated using this as parent
        SetSFXOnBarrier();
        
        //Rotation setting
        Vector3 v3AxisOfRotation = oFirstTower.gameObject.transform.position - oSecondTower.gameObject.transform.position;
        v3AxisOfRotation.Normalize();
        Vector3 right = Vector3.Cross(Vector3.forward, v3AxisOfRotation);
        // Only z rotation is set, so any x or y tilt from the prefab is dropped while the barrier
        // is set up.
        gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, VectorUtils.Angle(transform.up, Vector3.forward, right));
        
        // Scale setting
        Vector3 v3NewScale = m_v3InitScale;
        float fNewSize =  Vector3.Distance(oFirstTower.gameObject.transform.position, oSecondTower.gameObject.transform.position);
        // Only x is stretched. For example, an init distance of 2 with towers 6 apart and an init
        // x scale of 1 gives x = 3.
        v3NewScale.x = m_v3InitScale.x * fNewSize / m_fInitDistance;
        gameObject.transform.localScale = v3NewScale; 

        // Reparenting happens after the world position, rotation and scale are set, so the
        // transform keeps them under the first tower's parent.
        gameObject.transform.parent = oFirstTower.transform.parent;        
        
        m_bIsActive = true; 
        // Clears any pause flag left from before, so a freshly set up barrier attacks on its next
        // Update.
        m_bIsPaused = false;       
    }

    protected virtual void SetSFXOnBarrier()
    {
    }

    /// <summary>
    /// Deactivates the barrier, and also deregister itself with the Towers
    /// </summary>
    public virtual void Deactivate()
    {
        m_bIsActive = false;
        m_oFirstBarrierTower = null;
        m_oSecondBarrierTower = null;
        
        // This is to make sure that the barrier is not getting affect by the object that might be dynamic
        gameObject.transform.parent = m_trParent;        
        
        // Resetting the gameobject to its original state so that it can be setup again when need comes
        gameObject.transform.rotation = m_qInitRot;
        gameObject.transform.localScale = m_v3InitScale;
        // Restored after the parent is reset, because m_v3InitPos is relative to the original
        // parent.
        gameObject.transform.localPosition = m_v3InitPos;
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Getting the type of the given barrier. Used for the primary identification of this Barrier Object
    /// </summary>
    public BarrierManager.eBarrierType GetBarrierType()
    {
        return m_eBarrierType;
    }

    /// <summary>
    /// This function will provide the Basic attack mechanism to the enemies every frame while they are in contact with the Barrier.
    /// </summary>
    protected virtual void Attack()
    {
    }

    // Update is called once per frame
    void Update () 
    {
        // Both towers are set whenever m_bIsActive is true, because Deactivate clears the flag
        // together with the towers.
        if(m_bIsActive && !m_bIsPaused)
        {
            // If any of the tower which creates this barrier has been destoryed, then no need to stay in memory, deactivate
            if(!m_oFirstBarrierTower.IsActive() || !m_oSecondBarrierTower.IsActive())
            {
                Deactivate();
                return;
            }
            
            Attack();
        }
    }
}
