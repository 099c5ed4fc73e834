/*
 * Handles taps on the slots of one circle and runs tower building, upgrading and selling for them.
 * Slots register themselves; ActivateSlotsManager subscribes to game, pause and level events, and
 * StartMatch enables input and re-checks slot availability at each wave. When nothing blocks
 * input, a mouse-button release is raycast to pick a slot: a free one opens the build interface
 * and an occupied one requests an upgrade and shows its range. Confirm, discard and delete
 * callbacks from other systems act on m_oCurrentHitSlot, so it must still hold the selected slot
 * when they run. A tutorial slot, when set, limits which slot can be picked.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotsManager : MonoBehaviour
{
	public delegate void TutorialSlot();
	public event TutorialSlot OnTutorialSlotTouched;

	public delegate void	TutorialTower( bool bCreated, bool bSold );
	public event 			TutorialTower OnTutorialTower;

	public event System.Action<int> OnTowerBuiltOfType;
	public event System.Action		OnTowerBuilt;
	public event System.Action		OnTowerDelete;
	public event System.Action		OnTowerUpgrade;

	/// <summary>
	/// Fraction of screen height; while the power-up launcher is shown, a touch above it cancels
	/// slot selection.
	/// </summary>
	const float	mk_fMinTouchHeightForCloseMenu = 0.25f;
	const string m_ksTowerUsed					= "TowerUsed";
	const int	 m_ciSlotLayer					= 1024;
	/// <summary>
	/// Every range display forces the range graphic to this z.
	/// </summary>
	const float m_cAttackDistanceZ				= -3.619898f;

	[SerializeField] 	private AudioClip 	m_sndTowerCreation;
	[SerializeField] 	private AudioClip 	m_sndSlotTowerSelection;
	[SerializeField] 	private AudioClip 	m_sndTowerDestruction;

	/// <summary>
	/// -1 sets every bit, so by default the raycast tests all layers.
	/// </summary>
	[SerializeField] 	private LayerMask 	m_oSlotHitMask				= -1;
	
	private List< Slot > 	m_aoSlots 	= new List< Slot >();
	private Slot 			m_oTutorialSlot;
	private bool 			m_bSecondTowerTutorial;
	private bool			m_bFirstTowerTutorial;
	
	/// <summary>
	/// True until StartMatch; Pause, StopMatch, RestartSlotManager and level selection set it
	/// again.
	/// </summary>
	private bool 					m_bDontInteract				= true;
	private GameObject 				m_oAttackDistance;

	private Slot 					m_oCurrentHitSlot;

	private Circle					m_oCircle;
	
	private bool 					m_bPausedForTutorial 		= false;
	/// <summary>
	/// Set by StartMatch and cleared by the timer 0.33 s later, so input is ignored just after a
	/// match starts.
	/// </summary>
	private bool					m_bDisabledForWhile 		= false;
	/// <summary>
	/// Set by InvalidateTouchForCoins to skip a release, but cleared at the end of the next
	/// CheckCurrentSlot call whether a release happened or not.
	/// </summary>
	private bool 					m_bIgnoreUp 				= false;
	/// <summary>
	/// True when the last raycast hit a slot registered with another manager; that case keeps the
	/// selection GUI open.
	/// </summary>
	private bool					m_bFromOtherCircle 			= false;
	private	bool					m_bTowerSelectionGUITouched	= false;

	private sGUIRoot 				m_oSGUIRoot;

	private TimerUtils				m_oTimer;
	
	private InMatchStore			m_oInMatchStore;

	private AdviceManager			m_oAdviceManager;

	private int						m_iMyCircleID;

	TowerNewSelectionGUI			m_oTowerSelection;
	PowerUpLaunchGUI				m_oPowerUpLauncher;

	void Start ()
	{
		m_oCurrentHitSlot = null;
		m_oTutorialSlot = null;
		m_oInMatchStore = Singleton<StoreManager>.Instance.m_oInMatchStore;
		
		m_oAttackDistance = GameManager.Instance.AttackDistanceGraphic;
		m_oAttackDistance.gameObject.SetActive(false);

		m_oSGUIRoot = GameObject.Find( "SGUI_Game" ).GetComponent< sGUIRoot >();
		m_oPowerUpLauncher = m_oSGUIRoot.gameObject.GetComponent< PowerUpLaunchGUI >();
		m_oTowerSelection = m_oSGUIRoot.gameObject.GetComponent< TowerNewSelectionGUI >();
		m_oAdviceManager = GameObject.Find( "SGUI_Common" ).GetComponent< AdviceManager >();

		m_oCircle = this.gameObject.GetComponent< Circle >();

		// StartMatch uses this timer, so Start must have run before a match starts.
		m_oTimer = this.gameObject.AddComponent< TimerUtils >();
	}
	
	void Update ()
	{
		if( !m_bDontInteract &&
			!m_bPausedForTutorial &&
			!m_oAdviceManager.IsActive() &&
			!m_bDisabledForWhile &&
			!m_oCircle.IsRotating() )
		{
			CheckCurrentSlot();
		}
	}

	/// <summary>
	/// Uses m_oPowerUpLauncher, which Start assigns, so it must be called after Start.
	/// </summary>
	public void ActivateSlotsManager( int iCircle )
	{
		m_iMyCircleID = iCircle;

	 	GameManager.Instance.OnMatchStarted 	+= StartMatch;
		GameManager.Instance.OnMatchFinished 	+= StopMatch;
		GameManager.Instance.OnRestartMatch		+= RestartSlotManager;
		GameManager.Instance.OnPause			+= Pause;
		GameManager.Instance.OnUnpause			+= UnPause;

		m_oPowerUpLauncher.OnPowerUpShow		+= PowerUpLaunchGUIShown;
		Singleton< LevelsManager >.Instance.OnLevelSelected		+= LevelSelcted;
	}

	public void DeactivateSlotsManager()
	{
	 	GameManager.Instance.OnMatchStarted 	-= StartMatch;
		GameManager.Instance.OnMatchFinished 	-= StopMatch;
		GameManager.Instance.OnRestartMatch		-= RestartSlotManager;
		GameManager.Instance.OnPause			-= Pause;
		GameManager.Instance.OnUnpause			-= UnPause;

		m_oPowerUpLauncher.OnPowerUpShow		-= PowerUpLaunchGUIShown;
		Singleton< LevelsManager >.Instance.OnLevelSelected		-= LevelSelcted;
	}

	void PowerUpLaunchGUIShown()
	{
		m_oCurrentHitSlot = null;
	}
	
	public void Pause()
	{	
		m_bDontInteract = true;
	}

	public void UnPause()
	{	
		m_bDontInteract = false;
		m_oCurrentHitSlot = null;
	}

	public void PauseForTutorial()
	{
		m_bPausedForTutorial = true;
	}

	public void UnpauseAfterTutorial()
	{
		m_bPausedForTutorial = false;
	}

	/// <summary>
	/// Turns each slot on or off for the first wave without showing it, and blocks input until the
	/// match starts.
	/// </summary>
	void LevelSelcted()
	{
		m_bDontInteract = true;

		for ( int i = 0; i < m_aoSlots.Count; ++i )
		{
			CheckFromLevelsManagerData( m_aoSlots[ i ], 0, false );
		}
	}

	/// <summary>
	/// Only slots active in the hierarchy are reset. Clearing both tutorial flags lets the level-0
	/// tutorials fire again.
	/// </summary>
	void RestartSlotManager()
	{
		for (int i = 0; i < m_aoSlots.Count; ++i )
		{
			if ( m_aoSlots[ i ].gameObject.activeInHierarchy )
			{
				BaseTower oTower = m_aoSlots[ i ].GetSlotTower();
				if ( oTower != null )
				{
					oTower.Deactivate();
				}
				m_aoSlots[ i ].ResetForRestart();
			}
		}
		
		m_bDontInteract			= true;
		m_bSecondTowerTutorial 	= false;
		m_bFirstTowerTutorial 	= false;
	}

	/// <summary>
	/// Examples: tapping a different slot opens its menu; tapping the selected slot or empty space
	/// ends with the same slot, so the selection is discarded instead. In tutorial mode a tap on
	/// another slot is dropped, and a second tap on the tutorial slot keeps the menu open.
	/// </summary>
	void CheckCurrentSlot()
	{	
		if ( Input.GetKeyUp( "mouse 0" ) && 
			!m_bIgnoreUp &&
			!m_bTowerSelectionGUITouched )
		{
			Slot oOldSlot = m_oCurrentHitSlot;
			
			CheckTouchedSlot( Input.mousePosition );

			if ( m_oCurrentHitSlot != null )
			{
				// Reduces to: no tutorial slot, or the hit is the tutorial slot.
				if ( ( m_oTutorialSlot == null ) || ( ( m_oTutorialSlot != null ) && ( m_oCurrentHitSlot == m_oTutorialSlot ) ) )
				{
					if ( OnTutorialSlotTouched != null ) 
					{
						OnTutorialSlotTouched();
					}
				}else
				{
					m_oCurrentHitSlot = null;
				}
			}

			if ( m_oCurrentHitSlot != null && m_oCurrentHitSlot != oOldSlot )
			{
				if ( m_oCurrentHitSlot.SlotTouched() )
				{
					Singleton<TowerManager>.Instance.ShowCreationInterface( m_oCurrentHitSlot.transform.position, this );
				}else
				{
					Singleton<TowerManager>.Instance.UpgradeTowerRequested( m_oCurrentHitSlot.GetSlotTower(), this );
					ShowAttakDistance();
				}
				Singleton<SoundManager>.Instance.PlaySoundOneShot( m_sndSlotTowerSelection );
			}
			else if ( !m_bFromOtherCircle )
			{
				if ( ( m_oTutorialSlot == null ) ||
					( ( m_oTutorialSlot != null ) && ( m_oCurrentHitSlot != m_oTutorialSlot ) ) )
				{
					m_oTowerSelection.DiscardTowerSelection();
					m_oCurrentHitSlot = null;
				}
			}
		} 
		
		// Both flags apply to one release only and are cleared here each time this runs.
		if ( m_bIgnoreUp )
		{
			m_bIgnoreUp = false;
		}

		if ( m_bTowerSelectionGUITouched )
		{
			m_bTowerSelectionGUITouched = false;
		}
	}

	public void ShowAttakDistance( Vector3 vPos, int iType, int iUpgrade )
	{
		// The graphic's uniform scale is twice the defence distance; a distance of 3 gives scale
		// (6, 6, 6).
		float fDistance = 2.0f * Singleton<TowerManager>.Instance.GetDefenceDistance( iType, iUpgrade );
		m_oAttackDistance.GetComponent<Renderer>().material.color = m_oTowerSelection.GetTowerAttackColor( iType );
		vPos.z = m_cAttackDistanceZ;
		m_oAttackDistance.transform.position = vPos;
		m_oAttackDistance.transform.localScale = new Vector3( fDistance, fDistance, fDistance );
		m_oAttackDistance.gameObject.SetActive( true );
	}

	/// <summary>
	/// Assumes the selected slot holds a tower; it is called after an upgrade request on an
	/// occupied slot.
	/// </summary>
	public void ShowAttakDistance()
	{
		if ( m_oCurrentHitSlot != null )
		{
			BaseTower oTower = m_oCurrentHitSlot.GetSlotTower();
			Vector3 vPos = oTower.transform.position;
			vPos.z = m_cAttackDistanceZ;
			ShowAttakDistance( vPos, ( int )oTower.eTowerType, oTower.CurrentUpgrade );
		}
	}

	/// <summary>
	/// Previews the range of the next upgrade level.
	/// </summary>
	public void ShowUpgradedAttackDistance()
	{
		if ( m_oCurrentHitSlot != null )
		{
			BaseTower oTower = m_oCurrentHitSlot.GetSlotTower();
			Vector3 vPos = oTower.transform.position;
			vPos.z = m_cAttackDistanceZ;
			ShowAttakDistance( vPos, ( int )oTower.eTowerType, oTower.CurrentUpgrade + 1 );
		}
	}

	public void HideAttakDistance()
	{
		m_oAttackDistance.gameObject.SetActive(false);
	}

	public void InvalidateTouchForMoving()
	{
		m_oTowerSelection.DiscardTowerSelection();
	}

	public void InvalidateTouchForCoins()
	{
		m_bIgnoreUp = true;
	}

	public void SetTowerSelectionGUITouched( bool bValue )
	{
		m_bTowerSelectionGUITouched = bValue;
	}

	void ReeableInteraction()
	{
		m_bDisabledForWhile = false;
	}

	public void StartMatch()
	{
		m_bDontInteract = false;
		m_bIgnoreUp 	= false;

		m_bFromOtherCircle 			= false;
		m_bTowerSelectionGUITouched = false;

		m_oCurrentHitSlot = null;
		
		m_bDisabledForWhile = true;
		m_oTimer.Start( 0.33f, ReeableInteraction );

		Singleton<SpawnManager>.Instance.OnWaveStarted += OnWaveStarted;

		CheckSlotAvailability( 0 );
	}
	
	/// <summary>
	/// LevelsManager counts waves from 1, so wave index 0 asks about wave 1.
	/// </summary>
	void CheckFromLevelsManagerData( Slot oSlot, int iWave, bool bShow )
	{
		bool bEnabled = Singleton<LevelsManager>.Instance.IsSlotAvailableForWave( m_iMyCircleID, oSlot.gameObject.name, iWave + 1 );
		if ( bEnabled )
		{
			oSlot.gameObject.SetActive( true );
			if ( bShow )
			{
				oSlot.Show();
			}
		}
		 else
		{
			oSlot.gameObject.SetActive( false );
		}

	}

	/// <summary>
	/// On level 0, Slot_1 on wave 0 and Slot_3 on wave 2 start tutorials, each once until a restart
	/// clears its flag.
	/// </summary>
	void CheckSingleSlotAvailability( Slot oSlot, int iWave )
	{
		CheckFromLevelsManagerData( oSlot, iWave, true );

		if( Singleton< LevelsManager >.Instance.GetCurrentLevel() == 0 && oSlot.gameObject.name.Equals("Slot_1") &&
			iWave == 0 && 
			Singleton< LevelsManager >.Instance.IsSlotAvailableForWave( m_iMyCircleID, oSlot.gameObject.name, iWave + 1 ) &&
			!m_bFirstTowerTutorial )
		{
			Singleton< InGameTutorial >.Instance.SetTutorialSlot( oSlot );
			m_bFirstTowerTutorial = true;
		}

		if( Singleton< LevelsManager >.Instance.GetCurrentLevel() == 0 && oSlot.gameObject.name.Equals("Slot_3") &&
			iWave == 2 && 
			Singleton< LevelsManager >.Instance.IsSlotAvailableForWave( m_iMyCircleID, oSlot.gameObject.name, iWave + 1 ) &&
			!m_bSecondTowerTutorial )
		{
			if ( Singleton<StoreManager>.Instance.m_oInMatchStore.Money < 100 )
			{
				// Tops money up to exactly 100; with 60 coins the player earns 40.
				int iMoneyDifference = 100 - Singleton<StoreManager>.Instance.m_oInMatchStore.Money;
				Singleton<StoreManager>.Instance.m_oInMatchStore.EarnMoney( iMoneyDifference );
			}
			
			Singleton< InGameTutorial >.Instance.SetTutorialSlot( oSlot );
			Singleton< InGameTutorial >.Instance.StartSecondTowerTutorial();
			m_bSecondTowerTutorial = true;
		}
	}

	public void CheckSlotAvailability( int iWave )
	{
		for ( int i = 0; i < m_aoSlots.Count; ++i )
		{
			CheckSingleSlotAvailability( m_aoSlots[ i ], iWave );
		}
	}

	public void OnWaveStarted( int iWave )
	{
		// Wave 0 is skipped because StartMatch already checked it.
		if ( iWave != 0 ) 
		{
			CheckSlotAvailability( iWave );
		}
	}
	
	public void StopMatch()
	{
		Singleton<SpawnManager>.Instance.OnWaveStarted -= OnWaveStarted;

		for (int i = 0; i < m_aoSlots.Count; ++i )
		{
			if ( m_aoSlots[ i ].gameObject.activeInHierarchy )
			{
				m_aoSlots[ i ].Reset();
			}
		}

		m_bDontInteract = true;
	}

	public void RegisterSlot( Slot oSlot )
	{
		m_aoSlots.Add( oSlot );
	}

	/// <summary>
	/// Needs m_oCurrentHitSlot set. If TowerManager returns no tower, the error is logged and the
	/// selection stays.
	/// </summary>
	public void ConfirmTowerCreation( int iTowerType )
	{
		BaseTower oNewTower = Singleton<TowerManager>.Instance.GetNewTower( iTowerType );
		
		if ( oNewTower != null )
		{
			m_oCurrentHitSlot.SetTowerOnSlot( oNewTower );
			m_oCurrentHitSlot = null;

			if ( OnTowerBuilt != null )
			{
				OnTowerBuilt();
			}

			if ( OnTowerBuiltOfType != null )
			{
				OnTowerBuiltOfType( iTowerType );
			}

			if ( OnTutorialTower != null ) 
			{
				OnTutorialTower( true, false );
			}

			Singleton< SoundManager >.Instance.PlaySoundOneShot( m_sndTowerCreation );
		}else
		{
			Debug.LogError( "Error buying tower!" );
		}
	}

	public List< Slot > GetSlots()
	{
		return  m_aoSlots;
	}
	
	public Slot[] GetSlotToLink( BaseTower oTower )
	{
		// Searches only slots active in the hierarchy and returns null when none holds the tower.
		for ( int i = 0; i < m_aoSlots.Count; ++i )
		{
			if ( m_aoSlots[ i ].gameObject.activeInHierarchy )
			{
				Slot oSlot = m_aoSlots[ i ];
				if ( oSlot.GetSlotTower() == oTower )
				{
					return oSlot.GetSlotToLink();
				}
			}
		}

		return null;
	}

	public void DiscardTowerCreation()
	{
		m_oAttackDistance.gameObject.SetActive( false );

		if ( OnTutorialTower != null ) 
		{
			OnTutorialTower( false, false );
		}
	}
	
	public void DiscardTowerUpgrade()
	{
		DiscardTowerCreation();
	}
	
	public void ConfirmTowerUpgrade( int iCost)
	{
		m_oCurrentHitSlot.GetSlotTower().Upgrade( iCost );
		m_oCurrentHitSlot = null;

		m_oAttackDistance.gameObject.SetActive( false );

		if ( OnTutorialTower != null ) 
		{
			OnTutorialTower( true, false );
		}
	}
	public void TowerHasUpgraded()
	{
		if ( OnTowerUpgrade != null )
		{
			OnTowerUpgrade();
		}
	}

	public void DeleteTowerConfirmed()
	{
		// The refund is read before the tower is deactivated.
		int iRefund = m_oCurrentHitSlot.GetSlotTower().GetMoneyRefund();
		
		Singleton<SoundManager>.Instance.PlaySoundOneShot( m_sndTowerDestruction );
		m_oCurrentHitSlot.GetSlotTower().Deactivate( false );
		m_oCurrentHitSlot.Reset();
		// Show after Reset restarts the looping aura, since SetTowerOnSlot stopped it; the
		// one-shot aura plays only if the slot was never shown.
		m_oCurrentHitSlot.Show();
		
		m_oInMatchStore.EarnMoney( iRefund );
		m_oAttackDistance.gameObject.SetActive( false );
		
		m_oCurrentHitSlot = null;

		if ( OnTowerDelete != null )
		{
			OnTowerDelete();
		}

		if ( OnTutorialTower != null ) 
		{
			OnTutorialTower( false, true );
		}
	}
	
	//TUTORIAL - BEGIN
	public void StartTutorial( Slot oSlot )
	{
		m_oTutorialSlot = oSlot;
	}

	public void StopTutorial()
	{
		m_oTutorialSlot = null;
		m_oCurrentHitSlot = null;
		// Inside the class the events can be set to null, which drops every tutorial subscriber at
		// once.
		OnTutorialSlotTouched = null;
		OnTutorialTower = null;
	}
	//TUTORIAL - END
	
	void CheckTouchedSlot(Vector3 v3Pos)
	{	
		Slot oOldSlot = m_oCurrentHitSlot;
		m_oCurrentHitSlot = null;
		m_bFromOtherCircle = false;

		Vector3 vNear = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.nearClipPlane));
		Vector3 vFar  = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.farClipPlane));
		Vector3 vDir  = vFar - vNear;

		RaycastHit[]  vHits;
		
		vHits = Physics.RaycastAll(vNear, vDir, 100, m_oSlotHitMask.value);
		
		if ( vHits.Length > 0 )
		{
			int iMinDistance = 0;
			for (int i = 1; i < vHits.Length; ++i)
			{
				if ( vHits[iMinDistance].distance > vHits[i].distance )
				{
					iMinDistance = i;
				}
			}

			// A hit without a Slot component gives null here.
			m_oCurrentHitSlot = (Slot) vHits[iMinDistance].collider.GetComponent("Slot");

			if( m_oCurrentHitSlot != null && !m_aoSlots.Contains( m_oCurrentHitSlot ) )
			{
				m_oCurrentHitSlot = null;
				m_bFromOtherCircle = true; 
			}

			if ( m_oCurrentHitSlot != null && m_oCurrentHitSlot.GetSlotTower() != null )
			{
				// A temporarily upgraded tower cannot be selected while power-up 5 is active.
				if ( m_oCurrentHitSlot.GetSlotTower().IsTemporaryUpgraded() && Singleton<PowerUpManager>.Instance.IsPowerUpActive( 5 ) ) 
				{
					m_oCurrentHitSlot = null;
				}
			}

			if ( m_oPowerUpLauncher.IsShown() && Input.touchCount > 0 )
			{
				// On a 1920-pixel-high screen a touch at y 600 gives 0.31, above 0.25, so the
				// selection is cleared.
				float fTouchPos = (Input.GetTouch( 0 ).position.y / (float) Screen.height);
				if ( fTouchPos > mk_fMinTouchHeightForCloseMenu )
				{
					m_oCurrentHitSlot = null;
				}
			}
		}

		if ( m_oCurrentHitSlot == null && !m_bFromOtherCircle )
		{
			m_oCurrentHitSlot = oOldSlot;
		}
	}

	public Slot oCurrentHitSlot
	{
		get { return m_oCurrentHitSlot; }
		set { m_oCurrentHitSlot = value; }
	}
}
