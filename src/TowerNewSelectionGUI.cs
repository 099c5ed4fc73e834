/*
 * Drives the radial in-match menu that opens on a board slot. In creation mode it offers every
 * tower the store reports as available. In upgrade mode it shows a sell button and, if another
 * level exists, an upgrade button. ShowCreation or ShowUpgrade places the canvas, sets the mode
 * flags and calls Show; the overridden SetupSlotGUI, SetupSlot and PositionAndActiveSlot hooks
 * then size, fill and place the slots. Touch handlers record the pressed button type on down and,
 * on release, confirm a build, upgrade or sale through the selected SlotsManager and the in-match
 * store.
 */
using UnityEngine;

public class TowerNewSelectionGUI : CircularDynamicSlotGUI<TowerInGameGUI>
{
		public delegate void TowerNewSelectionGUIEvent();
		/// <summary>
		/// Raised after ShowCreation or ShowUpgrade has called Show.
		/// </summary>
		public event TowerNewSelectionGUIEvent OnTowerNewSelectionGUIShow;
	
		/// <summary>
		/// Sentinel for m_iLastType meaning no button press has been recorded since the last reset;
		/// a release while it holds this value is treated as a discard.
		/// </summary>
		private const int m_kiNoneLastType = -999;
	
		/// <summary>
		/// Used instead of the inspector radius and centre offset when exactly six slots are shown.
		/// </summary>
		private const float m_kfOffsetYCenterSixSlot = 0.21f;
		private const float m_kfRadiusSixSlot = 0.35f;
		
		/// <summary>
		/// Type given to the upgrade button in upgrade mode; the touch handlers compare against it
		/// to tell the upgrade button from the sell button.
		/// </summary>
		private		const	int		m_kiSpecialNumOfUpgradeSlot	=	999;
		
		[SerializeField]
		private		bool		m_bFlipOnY;
		[SerializeField]
		private		string[]		m_stexTowerButton;
		[SerializeField]
		private		string[]		m_stexButtonDisabled;
		[SerializeField]
		private		Color[]		m_acolAttak;
		/// <summary>
		/// Both arrays are indexed by slot count minus one, so they need an entry for each count
		/// SetupSlotGUI can produce.
		/// </summary>
		[SerializeField]
		private		float[]		m_afTotAngleAvailable;
		[SerializeField]
		private		float[]		m_afOffsetAngle;
		
		[SerializeField]
		private		string		m_stexUpgradeButton;
		[SerializeField]
		private		string		m_stexDisabledUpgradeButton;
		[SerializeField]
		private		string		m_stexDisabledButton;
		
		[SerializeField]
		private		TPSpriteEx		m_oImageJoint;
		/// <summary>
		/// Overwritten in Awake by a scene lookup, so any inspector value is replaced.
		/// </summary>
		[SerializeField]
		private		GameObject				m_oGUICamera;
		
		private		Texture			m_texDisabledButton;
		private		Texture			m_texDisabledUpgradeButton;
		private		Texture			m_texUpgradeButton;
		
		private		Texture[]		m_atexButtonDisabled;
		private		Texture[]		m_atexTowerButton;
		
		private		sGUIRoot			m_oRoot;
		private		TowerStore		m_oTowerStore;
		private		InMatchStore	m_oInMatchStore;
		private		MeshFilter		m_oSlotGUIMeshFilter;
		
		private		SlotsManager		m_oSelectedSlotManager;
		private		SlotsManager[]	m_aoSlotManagers;
		
		/// <summary>
		/// Canvas depth captured in Start; SetPosAndRotAndInitValues pulls the canvas back along
		/// the view direction until it is no deeper than this.
		/// </summary>
		private 	float					m_fOriginalInterface_Z;
	
		private		bool					m_bUpgrade;
		private		bool					m_bNoMoreUpgrade;
	
		private		int						m_iSellCost;
		private		int						m_iUpgradeCost;
	
		private		Vector3				m_v3EmptySlotPos;
	
		/// <summary>
		/// Compared with m_iScreenSlotPos in PositionAndActiveSlot to decide whether to mirror the
		/// menu.
		/// </summary>
		private		int						m_iScreenHeigth;
	
		private		int						m_iScreenSlotPos;
		private		Vector3				m_v3SlotPos;
	
		private		Vector3				m_v3OrigImageJointPos;
		private		Quaternion			m_qOrigImageJointRot;
		
		private		float				m_fOrigRadius;
		private		float				m_fOrigOffsetY;
		
		/// <summary>
		/// Set after the first sale in a match and cleared on match start; once set, sales on level
		/// 0 are no longer limited to the tutorial remove step.
		/// </summary>
		private		bool				m_bFirstTutorialTowerSold;
	
		/// <summary>
		/// The four UVs read from the joint mesh, and the same four in reverse order, which are
		/// swapped in when the menu is mirrored.
		/// </summary>
		private		Vector2[]		m_kav2DefaultUV;
		private		Vector2[]		m_kav2FlipUV;
	
		private 	int						m_iLastType = m_kiNoneLastType;
	
		public bool bUpgrade
		{
			get{ return m_bUpgrade;}
		}
		
		public bool bFirstTutorialTowerSold
		{
			get{ return m_bFirstTutorialTowerSold;}
		}
	
		
		public Texture texUpgradeButton
		{
			get { return	m_texUpgradeButton;}
		}
	
		public Texture texDisabledUpgradeButton
		{
			get { return	m_texDisabledUpgradeButton;}
		}
		
		public Texture texDisabledButton
		{
			get { return	m_texDisabledButton;}
		}
		
		public int iSellCost
		{
			get { return m_iSellCost;}
		}
		
		public int iUpgradeCost
		{
			get { return m_iUpgradeCost;}
		}
		
		/// <summary>
		/// Offsets added to the joint's local position after placement, indexed by slot count minus
		/// one; the flip arrays negate the y values.
		/// </summary>
		private		float[]		m_kafCorrectY = {-60.17274f,	-70.92485f,		-75.2059f,		-54.80418f,		-44.8233f,		-40.53079f };
		private		float[]		m_kafCorrectX = {0.0025f, 			-3.239558f	,	0.002f		,	-0.001f		,		-1.801748f	,		0.002f};
		
		private		float[]		m_kafCorrectYFlip	=	{60.17274f,		70.92485f,			75.2059f,			54.80418f,		44.8233f	,		40.53079f};
		private		float[]		m_kafCorrectXFlip = {0.001f, 			-3.239558f	,	0f	,	0.001f		,		-1.801748f	,		0.002f};
		
		/// <summary>
		/// Reloads the textures released in OnDisable and hooks the events that should close an
		/// open menu, plus level selection for building the slot managers.
		/// </summary>
		void OnEnable()
		{
			LoadTextures();
			
			GameManager.Instance.OnPause 						+= 	DiscardTowerSelection;
			GameManager.Instance.OnMatchFinished 		+= 	DiscardTowerSelection;
			GameManager.Instance.OnTacticalPause 		+= 	DiscardTowerSelection;
			GameManager.Instance.OnTacticalUnpause 	+= 			DiscardTowerSelection;
		
			GameManager.Instance.OnMatchStarted			+= 				MatchStarted;
				
			// Opening the power-up menu closes this one.
			m_oRoot.gameObject.GetComponent<PowerUpLaunchGUI>().OnPowerUpShow	+=		DiscardTowerSelection;
			
			LevelsManager.Instance.OnLevelSelected	+=		Initialize;
		}
		
		/// <summary>
		/// Unhooks only from managers that are still available, then drops texture and slot manager
		/// references; Initialize rebuilds the managers on the next level selection.
		/// </summary>
		void OnDisable()
		{
			if(GameManager.IsAvailable)
			{
				GameManager.Instance.OnPause 						-= 	DiscardTowerSelection;
				GameManager.Instance.OnMatchFinished 		-= 	DiscardTowerSelection;
				GameManager.Instance.OnTacticalPause 		-= 	DiscardTowerSelection;
				GameManager.Instance.OnTacticalUnpause 	-= 			DiscardTowerSelection;
				
				GameManager.Instance.OnMatchStarted			-= 				MatchStarted;
			}
			
			if(LevelsManager.IsAvailable)
				LevelsManager.Instance.OnLevelSelected	-=		Initialize;
			
			if(m_atexTowerButton != null)
			{
				for(int i = 0; i < m_atexTowerButton.Length; i++)
				{
					m_atexTowerButton[i] = null;
				}
			}
			
			if(m_atexButtonDisabled != null)
			{
				for(int i = 0; i < m_atexButtonDisabled.Length; i++)
				{
					m_atexButtonDisabled[i] = null;
				}
			}
			
			m_texUpgradeButton = null;
			m_texDisabledUpgradeButton = null;
			m_texDisabledButton = null;
			m_aoSlotManagers = null;
		}
		
		void Awake()
		{
			m_oRoot 		= 	GameObject.Find("SGUI_Game").GetComponent<sGUIRoot>();
			m_oGUICamera = GameObject.Find("Pfb_GUICamera");
		}
		
		/// <summary>
		/// Captures canvas depth, joint transform, radius and centre offset before base.Start, so
		/// later flips and six-slot layouts can restore them.
		/// </summary>
		protected override void Start()
		{
			m_oTowerStore 	= StoreManager.Instance.m_oTowerStore;
			m_oInMatchStore = StoreManager.Instance.m_oInMatchStore;

			LoadTextures();
	
			// Pool of nine slots; the texture and color getters also treat 9 as their upper limit.
			m_iSlotPoolNumber = 9;
	
			m_iScreenHeigth = Screen.height;
	
			m_fOriginalInterface_Z = m_oSlotGUI_Canvas.transform.position.z;
			
			m_v3OrigImageJointPos 	= m_oImageJoint.gameObject.transform.localPosition;
			m_qOrigImageJointRot	= m_oImageJoint.gameObject.transform.rotation;
			
			m_fOrigRadius	= m_fRadius;
			m_fOrigOffsetY	= m_fOffsetYCenter;
	
			base.Start();
		}
	
		/// <summary>
		/// Clears the tutorial sale flag for a new match.
		/// </summary>
		private		void	MatchStarted()
		{
			m_bFirstTutorialTowerSold	=	false;
		}
	
		public		bool	IsCurrentHitSlot( Slot oSlot )
		{
			return oSlot.Equals( m_oSelectedSlotManager.oCurrentHitSlot );
		}
	
		/// <summary>
		/// Tries each resource path with the current quality suffix first and falls back to the
		/// bare path when that load returns null.
		/// </summary>
		private		void	LoadTextures()
		{
			m_atexTowerButton	=	new Texture[ m_stexTowerButton.Length ];
			for( int i = 0; i < m_stexTowerButton.Length; i++)
			{
				m_atexTowerButton[i] =	Resources.Load( m_stexTowerButton[i] + Quality.GetQualitySuffix() ) as Texture;
				if(m_atexTowerButton[i] == null)
				{
					m_atexTowerButton[i] =	Resources.Load( m_stexTowerButton[i] ) as Texture;
				}
			}
			
			m_atexButtonDisabled	=	new Texture[ m_stexButtonDisabled.Length ];
			for( int i = 0; i < m_stexButtonDisabled.Length; i++)
			{
				m_atexButtonDisabled[i] =	Resources.Load( m_stexButtonDisabled[i] + Quality.GetQualitySuffix() ) as Texture;
				if(m_atexButtonDisabled[i] == null)
				{
					m_atexButtonDisabled[i] =	Resources.Load( m_stexButtonDisabled[i] ) as Texture;
				}
			}
			
			m_texUpgradeButton 					=	Resources.Load( m_stexUpgradeButton + Quality.GetQualitySuffix() ) as Texture;
			if(m_texUpgradeButton == null)
			{
				m_texUpgradeButton = Resources.Load( m_stexUpgradeButton ) as Texture;
			}
			m_texDisabledUpgradeButton	=	Resources.Load( m_stexDisabledUpgradeButton + Quality.GetQualitySuffix() ) as Texture;
			if(m_texDisabledUpgradeButton == null)
			{
				m_texDisabledUpgradeButton = Resources.Load( m_stexDisabledUpgradeButton ) as Texture;
			}
			m_texDisabledButton					=	Resources.Load( m_stexDisabledButton + Quality.GetQualitySuffix() ) as Texture;
			if(m_texDisabledButton == null)
			{
				m_texDisabledButton = Resources.Load( m_stexDisabledButton ) as Texture;
			}
		}
	
		/// <summary>
		/// Runs on level selection and builds one slot manager entry per circle, only if the array
		/// is null; OnDisable clears it.
		/// </summary>
		private		void	Initialize()
		{
			if(m_aoSlotManagers == null)
			{	
				m_aoSlotManagers = new SlotsManager[CirclesManager.Instance.GetNumOfCircles()];
				
				for(int i = 0; i < CirclesManager.Instance.GetNumOfCircles(); i++)
					m_aoSlotManagers[i] = CirclesManager.Instance.GetCircle(i).GetComponent<SlotsManager>();
			}
		}
		
		/// <summary>
		/// Needs Initialize to have filled m_aoSlotManagers before the first menu action.
		/// </summary>
		private void WarnSlotManagersGUITouched()
		{
			for(int i=0;i<m_aoSlotManagers.Length;i++)
			{
				m_aoSlotManagers[i].SetTowerSelectionGUITouched(true);
			}
		}

		/// <summary>
		/// In upgrade mode, slot 0 becomes the sell button, set up with the negated type of the
		/// tower on the hit slot, and every other slot becomes the upgrade button. With no hit slot
		/// or tower, slot 0 is left unchanged. Creation mode uses the base setup.
		/// </summary>
		protected override void SetupSlot( int i )
		{
			if( m_bUpgrade )
			{
				if( i == 0 )
				{
					if(	m_oSelectedSlotManager.oCurrentHitSlot != null && m_oSelectedSlotManager.oCurrentHitSlot.GetSlotTower() != null )
					{
						m_aoSlotPool[i].Setup( -(int)m_oSelectedSlotManager.oCurrentHitSlot.GetSlotTower().eTowerType );
					}
				}
				else
				{
					m_aoSlotPool[i].Setup( m_kiSpecialNumOfUpgradeSlot );
				}
			}
			else
			{
				base.SetupSlot( i );
			}
		}
	
		public		void	ShowCreation( Vector3 vPos, Vector3 vDirection, float fDInstance, SlotsManager oSlotManager )
		{
			// Any open menu is discarded first, so only one selection is live at a time.
			if(IsActive())		DiscardTowerSelection();
			//Look for position
			SetPosAndRotAndInitValues( vPos, vDirection, fDInstance, oSlotManager);
			// Subscribed on every creation open and removed again by the confirm and discard
			// paths.
			m_oInMatchStore.OnMoneyEarned += OnMoneyEarned;
			m_bUpgrade	= false;
	
			//Calculate screen position
			vPos 				= m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint( vPos );
			vPos 				= Camera.main.ScreenToWorldPoint( vPos );
			
			//Set values
			m_v3EmptySlotPos = vPos;
			
			Show();
			
			if(OnTowerNewSelectionGUIShow != null)
				OnTowerNewSelectionGUIShow();
		}
		
		/// <summary>
		/// Starting at half of fDInstance, steps the candidate back along vDirection in increments
		/// of 1% of fDInstance until its z is no longer beyond the original canvas depth or the
		/// step reaches 1. Example: vDirection (0,0,1), fDInstance 10, vPos.z 20, original z 14
		/// gives candidates at z 15, 14.9 and so on, stopping at 14. If vPos is already at or in
		/// front of that depth, the canvas goes at vPos.
		/// </summary>
		private void SetPosAndRotAndInitValues(Vector3 vPos, Vector3 vDirection, float fDInstance, SlotsManager oSlotManager)
		{
			Vector3 vTmp	=	vPos;
			for(float i = 0.5f; i < 1 && vTmp.z > m_fOriginalInterface_Z; i += 0.01f)
			{
				vTmp		=	vPos - (vDirection*i*fDInstance);
			}
			
			m_oSlotGUI_Canvas.transform.position		=	vTmp;
			
			m_oSelectedSlotManager						=	oSlotManager;
			// Screen y of the slot through the GUI camera, used for the flip test.
			m_iScreenSlotPos							=	(int)m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint( vPos ).y;
			m_v3SlotPos									=	vPos;
		}
	
		public		void	ShowUpgrade( int iTowerType, int iNextLevel, Vector3 vPos, Vector3 vDirection, float fDInstance, SlotsManager oSlotManager, int iSellCost)
		{
			if(IsActive())		DiscardTowerSelection();
			
			// Without a tower on the hit slot there is nothing to sell or upgrade, so no menu
			// opens.
			if(	null == oSlotManager.oCurrentHitSlot			||
				null == oSlotManager.oCurrentHitSlot.GetSlotTower())
				return;
			
			// Look for position
			SetPosAndRotAndInitValues( vPos, vDirection, fDInstance, oSlotManager);
			
			// Set selling cost value
			m_iSellCost	=	iSellCost;
			
			//Setup upgrading values
			
			if(iNextLevel < TowerManager.Instance.GetUpgradeCount( iTowerType ) )
			{	
				m_iUpgradeCost = TowerManager.Instance.GetUpgradeCost( iTowerType, iNextLevel );
				m_oInMatchStore.OnMoneyEarned 		+= OnMoneyEarned;
				m_bNoMoreUpgrade = false;
			}
			else
			{
				m_bNoMoreUpgrade = true;
			}
			
			m_bUpgrade		=	true;
			
			// Show it
			Show();
			
			if(OnTowerNewSelectionGUIShow != null)
				OnTowerNewSelectionGUIShow();
		}
	
		/// <summary>
		/// After base placement, resets the joint image to its captured transform and then applies
		/// the per-count offsets and UVs.
		/// </summary>
		protected override void PositionAndActiveSlot()
		{
			base.PositionAndActiveSlot();
			
			m_oImageJoint.transform.localPosition 	= 	m_v3OrigImageJointPos;
			m_oImageJoint.transform.rotation			=	m_qOrigImageJointRot;
			
			// When flipping is enabled and the slot sits in the lower half of the screen, each
			// active slot and the joint are mirrored vertically about the slot's screen y.
			// Example: a button at y 160 over a slot at y 100 gives fTmp -60, so the button moves
			// to y 40.
			if(m_bFlipOnY && m_iScreenSlotPos < m_iScreenHeigth/2)
			{
				float	fTmp = 	0.0f;
				Vector3	v3Tmp	=	Vector3.zero;
				for(int i=0; i < m_aoSlotPool.Length; i++)
				{
					if(m_aoSlotPool[i].gameObject.activeInHierarchy)
					{
						fTmp =	(m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_v3SlotPos ) - m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_aoSlotPool[i].transform.position )).y;
						v3Tmp	=	m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_aoSlotPool[i].transform.position );
						v3Tmp.y	+=	2 * fTmp;
						m_aoSlotPool[i].transform.position =		m_oGUICamera.GetComponent<Camera>().ScreenToWorldPoint( v3Tmp );
					}
				}
				
				fTmp =	(m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_v3SlotPos ) - m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_oImageJoint.transform.position )).y;
				v3Tmp	=	m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(  m_oImageJoint.transform.position );
				v3Tmp.y	+=	2 * fTmp;
				m_oImageJoint.transform.position =		m_oGUICamera.GetComponent<Camera>().ScreenToWorldPoint( v3Tmp );
				
				Vector3	v3JointTmp = m_oImageJoint.transform.localPosition;
				// Indexing here assumes a slot count from 1 to 6.
				v3JointTmp.y	+=	m_kafCorrectYFlip[m_iSlotNumber - 1];
				v3JointTmp.x	+=	m_kafCorrectXFlip[m_iSlotNumber - 1];
				m_oImageJoint.transform.localPosition	=	v3JointTmp;
				
				m_oSlotGUIMeshFilter.mesh.uv		=	m_kav2FlipUV;
			}
			else
			{
				Vector3	v3JointTmp = m_oImageJoint.transform.localPosition;
				v3JointTmp.y	+=	m_kafCorrectY[m_iSlotNumber - 1];
				v3JointTmp.x	+=	m_kafCorrectX[m_iSlotNumber - 1];
				m_oImageJoint.transform.localPosition	=	v3JointTmp;
				
				m_oSlotGUIMeshFilter.mesh.uv		=	m_kav2DefaultUV;
			}
			
		}
	
		/// <summary>
		/// Enter and the no-argument Down share one path; only Down also discards the circle touch.
		/// </summary>
		public		void	TowerSelectedEnter()
		{
			TowerSelectedDown( false );
		}
	
		public		void	TowerSelectedDown()
		{
			TowerSelectedDown( true );
		}
	
		/// <summary>
		/// Records the hovered button's type in m_iLastType so TowerSelectedUp knows a press began
		/// on a button. In creation mode it previews that tower type's attack range at the empty
		/// slot; in upgrade mode only the upgrade button previews the upgraded range.
		/// </summary>
		public		void	TowerSelectedDown( bool bDiscardTouch )
		{
			if( null != m_oRoot.m_oButtonHitByRay )
			{
				TowerInGameGUI	oTower	=	m_oRoot.m_oButtonHitByRay.gameObject.GetComponent<TowerInGameGUI>();
				
				if( null != oTower )
				{
					if( bDiscardTouch ) CirclesManager.Instance.DiscardTouch();
					int	iType = oTower.GetElementType();
					m_iLastType = iType;
					if(!m_bUpgrade)
					{
						m_oSelectedSlotManager.ShowAttakDistance( m_v3EmptySlotPos, iType, -1 );
					}
					else
					if(!m_bNoMoreUpgrade && iType == m_kiSpecialNumOfUpgradeSlot)
					{
						m_oSelectedSlotManager.ShowUpgradedAttackDistance();
					}
				}
			}
		}
	
		/// <summary>
		/// Acts on the button under the ray at release. Without a recorded press it discards
		/// without hiding. Otherwise, in creation mode it buys the tower type, the upgrade button
		/// buys the upgrade, and the sell button sells. On level 0, an upgrade needs the tutorial
		/// to allow it, and a sale needs the remove step or an earlier sale this match.
		/// </summary>
		public		void	TowerSelectedUp()
		{
			if( null != m_oRoot.m_oButtonHitByRay )
			{
				TowerInGameGUI	oTower	=	m_oRoot.m_oButtonHitByRay.gameObject.GetComponent<TowerInGameGUI>();
				
				if( null != oTower )
				{
					int	iType = oTower.GetElementType();
					
					if(!m_bUpgrade )
					{
						if(m_iLastType == m_kiNoneLastType)
						{
							ConstructionDiscarded( false );
						}
						else
						{
							// The purchase result is not checked; if the store refuses, the menu
							// stays open while the range is hidden and the press record is
							// cleared.
							ConstructionConfirmed( iType );
							WarnSlotManagersGUITouched();
							ResetTowerSelection();
						}
					}
					else
					if(!m_bNoMoreUpgrade && iType == m_kiSpecialNumOfUpgradeSlot)
					{
						if(m_iLastType == m_kiNoneLastType)
						{
							UpgradeDiscarded( false );
						}
						else
						if(LevelsManager.Instance.GetCurrentLevel() != 0 ||
							LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.CanUpgrade)
						{
							m_oSelectedSlotManager.ShowAttakDistance();
							UpgradeConfirmed() ;
							WarnSlotManagersGUITouched();
							// Passing false keeps the attack range shown after the upgrade.
							ResetTowerSelection( false );
						}
					}
					else
					{
						if(m_iLastType == m_kiNoneLastType)
						{
							UpgradeDiscarded( false );
						}
						else
						if(LevelsManager.Instance.GetCurrentLevel() != 0 ||
							m_bFirstTutorialTowerSold ||
							LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State ==	InGameTutorial.eTutorialState.TOWER_REMOVE)
						{
							DeleteTowerConfirmed();
							WarnSlotManagersGUITouched();
							ResetTowerSelection();
							m_bFirstTutorialTowerSold	=	true;
						}
					}
				}
			}
		}
	
		/// <summary>
		/// Leaving a button in upgrade mode restores the current range; in creation mode it hides
		/// the preview and clears the press record.
		/// </summary>
		public		void	TowerSelectedExit()
		{
			if(m_bUpgrade)
			{
				m_oSelectedSlotManager.ShowAttakDistance();
			}
			else
			{
				ResetTowerSelection();
			}
		}
	
		private		void	ResetTowerSelection()
		{
			ResetTowerSelection( true );
		}
		
		/// <summary>
		/// Clears the press record; bHide also hides the range preview.
		/// </summary>
		private		void	ResetTowerSelection( bool bHide )
		{
			if(bHide)	m_oSelectedSlotManager.HideAttakDistance();
			
			m_iLastType = m_kiNoneLastType;
		}
	
		/// <summary>
		/// Sets the slot count: one per available tower when building, 2 (sell and upgrade) when
		/// upgrading with a level left, and 1 (sell) otherwise. Six slots switch to the six-slot
		/// radius and offset, while other counts restore the captured values. The count then
		/// selects the angle settings and joint frame.
		/// </summary>
		protected override void	SetupSlotGUI()
		{
			if(!m_bUpgrade)
			{
				m_aiSlotAvailable = m_oTowerStore.GetAvailableTowers().ToArray();
				m_iSlotNumber = m_aiSlotAvailable.Length;
			}
			else
			if(!m_bNoMoreUpgrade)
			{
				m_iSlotNumber = 2;
			}
			else
			{
				m_iSlotNumber = 1;
			}
			
			if(m_iSlotNumber == 6)
			{
				m_fRadius = m_kfRadiusSixSlot;
				m_fOffsetYCenter = m_kfOffsetYCenterSixSlot;
			}
			else
			{
				m_fRadius = m_fOrigRadius;
				m_fOffsetYCenter = m_fOrigOffsetY;
			}
			
			m_fOffsetAngle	=	m_afOffsetAngle[m_iSlotNumber - 1];
			
			m_fTotAngleAvailable	=	m_afTotAngleAvailable[m_iSlotNumber - 1];
			
			m_oImageJoint.showFrame(m_iSlotNumber - 1);
			
			// Default UVs are re-read from the joint mesh on every setup, and the flip set is
			// built by reversing their order.
			m_oSlotGUIMeshFilter	=	m_oImageJoint.GetComponent<MeshFilter>();
			m_kav2DefaultUV	=	m_oSlotGUIMeshFilter.mesh.uv;
			m_kav2FlipUV	=	new Vector2[]{
				m_kav2DefaultUV[3],
				m_kav2DefaultUV[2],
				m_kav2DefaultUV[1],
				m_kav2DefaultUV[0]
			};
			
			base.SetupSlotGUI();
		}
	
		/// <summary>
		/// Runs the base Show again each time money is earned while this listener is subscribed.
		/// </summary>
		private		void	OnMoneyEarned()
		{
			base.Show();
		}
	
		/// <summary>
		/// Only when the store says the tower can be bought does it place it, unsubscribe, restore
		/// touch and hide; returns whether it did.
		/// </summary>
		private		bool	ConstructionConfirmed( int iTowerType )
		{
			if(m_oInMatchStore.CanBuyTower(iTowerType))
			{
				m_oSelectedSlotManager.ConfirmTowerCreation( iTowerType );
				m_oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
				CirclesManager.Instance.RestoreTouch();
				Hide();
				return true;
			}
			
			return false;
		}
	
		/// <summary>
		/// Does nothing unless the canvas is active; with bHide false the menu stays visible.
		/// </summary>
		private		void	ConstructionDiscarded( bool bHide )
		{
			if(m_oSlotGUI_Canvas.gameObject.activeInHierarchy)
			{
				m_oSelectedSlotManager.DiscardTowerCreation();
				WarnSlotManagersGUITouched();
				m_oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
				
				if(bHide)
				{
					CirclesManager.Instance.RestoreTouch();
					Hide();
				}
			}
		}
	
		/// <summary>
		/// Closes an open menu through the discard path of its mode and, in the matching tutorial
		/// steps, reactivates the tutorial hand.
		/// </summary>
		public		void	DiscardTowerSelection()
		{
			if(IsActive())
			{
				ResetTowerSelection();
				if(m_bUpgrade)
				{
					UpgradeDiscarded(true);
					if(InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_UPGRADE ||
						InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_REMOVE)
					{
						InGameTutorial.Instance.ActivateHand();
					}
				}
				else
				{
					ConstructionDiscarded(true);
					if(InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_CREATION ||
						InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_SECOND_CREATION)
					{
						InGameTutorial.Instance.ActivateHand();
					}
				}
			}
		}
				
		/// <summary>
		/// Sells through the slot manager, unsubscribes, restores touch and hides; it never returns
		/// false.
		/// </summary>
		private 	bool	DeleteTowerConfirmed()
		{
			m_oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
			m_oSelectedSlotManager.DeleteTowerConfirmed();
			CirclesManager.Instance.RestoreTouch();
			Hide();
			return true;
		}
	
		/// <summary>
		/// Charges m_iUpgradeCost through the store and, only if that succeeds, applies the upgrade
		/// and closes the menu.
		/// </summary>
		private		bool	UpgradeConfirmed()
		{
			if(m_oInMatchStore.BuyTowerUpgrade( m_iUpgradeCost))
			{
				m_oSelectedSlotManager.ConfirmTowerUpgrade( m_iUpgradeCost);
				// Unsubscribes only when ShowUpgrade subscribed, which it does only when an
				// upgrade is available.
				if(!m_bNoMoreUpgrade)
					m_oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
				CirclesManager.Instance.RestoreTouch();
				Hide();
				return true;
			}
			
			return false;
		}
	
		private		void	UpgradeDiscarded( bool bHide )
		{
			if(m_oSlotGUI_Canvas.gameObject.activeInHierarchy)
			{
				m_oSelectedSlotManager.DiscardTowerUpgrade();
				WarnSlotManagersGUITouched();
				if(!m_bNoMoreUpgrade)
					m_oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
				
				if(bHide)
				{
					CirclesManager.Instance.RestoreTouch();
					Hide();
				}
			}
		}
	
		/// <summary>
		/// Types 9 and above get null; lower types index the texture array directly.
		/// </summary>
		public		Texture	GetTowerTexture( int iTowerType )
		{
			if( iTowerType < 9 )
			{
				return m_atexTowerButton[iTowerType];
			}
			
			return null;
		}
	
		public		Texture	GetTowerDisabledTexture( int iTowerType )
		{
			if( iTowerType < 9 )
			{
				return m_atexButtonDisabled[iTowerType];
			}
			return null;
		}
	
		/// <summary>
		/// Types 9 and above get black.
		/// </summary>
		public		Color	GetTowerAttackColor( int iTowerType )
		{
			if( iTowerType < 9 )
			{
				return m_acolAttak[iTowerType];
			}
			
			return Color.black;
		}
		
}
