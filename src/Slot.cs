/*
 * Manages one spot where a tower can stand. In Awake it finds the nearest ancestor SlotsManager,
 * registers with it and sets its base texture. Show makes a free slot visible and starts its aura
 * effects. SetTowerOnSlot places a tower, hides the slot and marks it used, while Reset and
 * ResetForRestart undo that and stop the effects. The world rotation taken in Awake is restored
 * every frame.
 */
using UnityEngine;

public class Slot : MonoBehaviour 
{
	public Texture m_oBaseSlotTexture;

	[SerializeField] private Slot[] 	m_aoSlotToLink;
	[SerializeField] private Texture[] 	m_aoSlotTowerFrontTextures;
	[SerializeField] private Texture[] 	m_aoSlotTowerRearTextures;
	[SerializeField] private bool 		m_bUseForTutorial = false;
	private bool 			m_bIsUsed = false;
	protected Quaternion 	m_qBaseRotation;
	private Transform 		m_oMyTransform;
	private BaseTower 		m_oTower;
	private SlotsManager 	m_oSlotManager;
	/// <summary>
	/// An index of -1 means no effect of that kind is playing; any other value is the handle
	/// SFXManager returned from Play.
	/// </summary>
	private	int				m_iAuraSFXIndex = -1;
	private	int				m_iLoopAuraSFXIndex = -1;

	/// <summary>
	/// True until the first Show after creation or ResetForRestart, so the one-shot aura plays only
	/// once per match.
	/// </summary>
	bool 					m_bNewSlot = true;

	// Use this for initialization
	void Awake () 
	{
		// Needs a SlotsManager on some ancestor; with none the lookup returns null and
		// registration cannot proceed.
		m_oSlotManager = GetSlotManagerParent();
		m_oSlotManager.RegisterSlot( this );

		GetComponent<Renderer>().material.mainTexture = m_oBaseSlotTexture;

		m_oMyTransform = transform;
		m_qBaseRotation = m_oMyTransform.rotation;

		if ( m_bUseForTutorial )
		{
			Singleton<InGameTutorial>.Instance.SetTutorialSlot( this );
		}

		if( !this.gameObject.activeInHierarchy )
		{
			this.gameObject.SetActive( true );
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Rewriting the world rotation each frame keeps the slot's orientation fixed even while
		// its parent turns.
		m_oMyTransform.rotation = m_qBaseRotation;
	}

	private void OnDestroy()
	{
		m_oSlotManager = null;
	}

	/// <summary>
	/// Starts from the parent, so a SlotsManager on this GameObject itself is not found; returns
	/// the closest ancestor that has one, or null once the root is passed.
	/// </summary>
	SlotsManager GetSlotManagerParent()
	{
		SlotsManager oParent = null;
		GameObject oTransform = this.gameObject;
		while( oParent == null )
		{
			if( oTransform.transform.parent != null )
			{
				oTransform = oTransform.transform.parent.gameObject;
			}
			else
			{
				return null;
			}

			oParent = oTransform.GetComponent< SlotsManager >();
		}

		return oParent;
	}

	void StopSFX_AURA_SLOT()
	{
		StopSFX_AURA_SLOT( false );
	}

	/// <summary>
	/// Also serves as the finish callback with bForceStop false: the effect has already ended, so
	/// only the callback and index are cleared; forced stops halt the effect too.
	/// </summary>
	void StopSFX_AURA_SLOT( bool bForceStop )
	{
		if ( m_iAuraSFXIndex != -1 )
		{
			Singleton< SFXManager >.Instance.DeregisterFXFinish( SFXEnum.AURA_SLOT, m_iAuraSFXIndex, this.StopSFX_AURA_SLOT );
			if ( bForceStop )
			{
				Singleton< SFXManager >.Instance.Stop( SFXEnum.AURA_SLOT, m_iAuraSFXIndex, true );
			}
			m_iAuraSFXIndex = -1;
		}
	}
	void StopSFX_AURA_SLOT_LOOP()
	{
		if ( m_iLoopAuraSFXIndex != -1 )
		{
			Singleton< SFXManager >.Instance.Stop( SFXEnum.AURA_SLOT_LOOP, m_iLoopAuraSFXIndex, true );
			m_iLoopAuraSFXIndex = -1;
		}
	}
	void StopSFX()
	{
		StopSFX_AURA_SLOT( true );
		StopSFX_AURA_SLOT_LOOP();
	}

	public void Reset()
	{
		StopSFX();

		m_bIsUsed = false;
		m_oTower = null;
	}

	public void ResetForRestart()
	{
		Reset();
		GetComponent<Renderer>().enabled = true;
		m_bNewSlot = true;
	}
	
	public void Show()
	{
		if (!m_bIsUsed)
		{
			GetComponent<Renderer>().enabled = true;
			
			if ( m_bNewSlot )
			{
				m_bNewSlot = false;
				m_iAuraSFXIndex = Singleton< SFXManager >.Instance.Play( SFXEnum.AURA_SLOT, this.transform.position, this.transform, false );
				// Registering the finish callback lets the index return to -1 when the one-shot
				// aura ends on its own.
				Singleton< SFXManager >.Instance.RegisterFXFinish( SFXEnum.AURA_SLOT, m_iAuraSFXIndex, this.StopSFX_AURA_SLOT );
			}
			if ( m_iLoopAuraSFXIndex == -1 )
			{
				m_iLoopAuraSFXIndex = Singleton< SFXManager >.Instance.Play( SFXEnum.AURA_SLOT_LOOP, this.transform.position, this.transform, true );
			}
		}
	}
	
	/// <summary>
	/// True means the slot is free; SlotsManager uses this to choose between the build menu and the
	/// upgrade request.
	/// </summary>
	public bool SlotTouched()
	{
		return !m_bIsUsed;
	}
	
	public void SetTowerOnSlot( BaseTower oTower )
	{
		// Stops both auras before the slot is hidden under the tower.
		StopSFX();
		
		oTower.transform.position = this.transform.position;
		// The tower takes the slot's parent, not the slot, so it follows the same hierarchy
		// without being hidden or rotated with the slot.
		oTower.transform.parent = this.transform.parent;
		oTower.Activate( m_aoSlotTowerFrontTextures, m_aoSlotTowerRearTextures );
		
		GetComponent<Renderer>().enabled = false;
		m_bIsUsed = true;

		oTower.TowerSlot = this;
		m_oTower = oTower;
	}
	
	public Slot[] GetSlotToLink()
	{
		return m_aoSlotToLink;
	}

	public BaseTower GetSlotTower()
	{
		return m_oTower;
	}
}
