using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class that control GUI messages to the player
/// </summary>
public class AdviceManager: MonoBehaviour 
{	
	#region delegates

	/// <summary>
    /// Defines a delegate event without parameters
    /// </summary>
	public delegate void AdviceEvent();
	public delegate void AdviceEventWithValue( int iValue );

	/// <summary>
    /// Struture to store the original transform of each advice
    /// </summary>
	private struct AdviceObjTransform
	{
		public Vector3 m_v3AdviceObjLocalPos;
		public Vector3 m_v3AdviceObjLocalScale;
		public Quaternion m_v3AdviceObjLocalRot;
	}
	#endregion

	#region Types enum
	/// <summary>
    /// Define the available types
    /// </summary>
	public enum AdviceType
	{
		YES_NO,
		CONFIRM,
		WAIT,
		PLUS_MINUS,
		CONGRATULATION,
		FUEL_STORE,
		TOWER_STORE,
		NEW_ENEMY,
		NEW_TOWER,
		POWERUP,
		COMBO,
		TOWER_WIKI,
		ENEMY_WIKI,
		COUNT
	}
	#endregion

	#region Tower animation strings
	private const string m_ksTowButtonDown = "Tow_Down";
	private const string m_ksTowButtonUp = "Tow_Up";
	private const string m_ksTowButtonIdle = "Tow_idle";
	#endregion
	#region fonts size
	private const float mc_fOriginalTitleFontSize	= 0.75f;
	private const float mc_fOriginalMessageFontSize	= 0.5f;
	private const float mc_fNewEmemyTitleFontSize   = 0.75f;
	private const float mc_fNewEmemyMessageFontSize = 0.38f;
	#endregion
    #region private constant paramters
	// Frames to wait before start animation
	private const uint m_kiFrameNum = 2;
	// Max scale of the wiki gauges
	private const float m_kMaxGaugeScale = 0.5f;

	// Animation names
	private const string m_ksInAnim 				= "GUI_AD_PopUp_In";
	private const string m_ksButtonUpAnim 			= "GUI_Button_Up";
	private const string m_ksButtonInAnim 			= "GUI_Button_In";
	private const string m_ksButtonOutAnim 			= "GUI_Button_Out";
	private const string m_ksOutAnim 				= "GUI_AD_PopUp_Out";
	private const string m_ksInAnimWiki 			= "GUI_AD_PopUp_In_Wiki";
	private const string m_ksOutAnimWiki 			= "GUI_AD_PopUp_Out_Wiki";
	private const string m_ksInAnimWikiPU 			= "GUI_AD_PopUp_In_Wiki_PowerUp";
	private const string m_ksOutAnimWikiPU 			= "GUI_AD_PopUp_Out_Wiki_PowerUp";

	// Localization tags
	private const string m_ksEnemyType 				= "ENE_WIKI_TYPE"; 
	private const string m_ksEnemyEnergy 			= "ENE_WIKI_ENERGY"; 
	private const string m_ksEnemyBarrier 			= "ENE_WIKI_BARRIER"; 
	private const string m_ksEnemySpeed 			= "ENE_WIKI_SPEED"; 
	private const string m_ksEnemyDamage 			= "ENE_WIKI_DAMAGE"; 
	private const string m_ksEnemySuggestedTowers 	= "ENE_WIKI_TOWERS";
	private const string m_ksTowerDamage 			= "TOW_WIKI_DAMAGE";
	private const string m_ksTowerCost 				= "TOW_WIKI_COST";
	private const string m_ksTowerFreq 				= "TOW_WIKI_FREQ";
	private const string m_ksTowerRange 			= "TOW_WIKI_RANGE";
	private const string m_ksPUCost 				= "PU_WIKI_COST";
	private const string m_ksStorePack0 			= "COIN_PACK_NAME_0"; 
	private const string m_ksStorePack1 			= "COIN_PACK_NAME_1"; 
	private const string m_ksStorePack2 			= "COIN_PACK_NAME_2"; 

	#endregion
	#region private exposed members
	[SerializeField] private GameObject		m_oAdviceBase = null;
	[SerializeField] private bool			m_bAmazon = false;
	[SerializeField] private AdviceInfo[] 	m_aoAdvicesInfo = null;

		// Wiki specific variables
	[SerializeField] private TPSprite[] 			m_aoEnemySuggestTowers = null;
	
	[SerializeField] private AudioClip		m_sndPopUpAppearSound = null;
	#endregion
	#region private advice variables
	private int 	m_iCurrentAdvice = -1;
	private int 	m_iCurrentValue = 0;
	private int 	m_iMinValue = 0;
	private int 	m_iMaxValue = 0;
	private int 	m_iPricePerUnit = 0;
	private Dictionary<string, AdviceObjTransform> m_dicAdviceObj = new Dictionary<string, AdviceObjTransform>(); 
	#endregion
	#region Specific advice types variables
	  // AdviceType.PLUS_MINUS
	[SerializeField] private GameObject 		m_oPlusButton = null;
	[SerializeField] private GameObject 		m_oMinusButton = null;
	[SerializeField] private sGUILabel 			m_oQuantityLabel = null;
	[SerializeField] private sGUILabel 			m_oPriceLabel = null;
	// AdviceType.FUEL_STORE
	[SerializeField] private GameObject 		m_oAdviceBackButton = null;
	[SerializeField]
	private GameObject[] 						m_aoAdviceButtons;
	  // AdviceType.NEW_ENEMY
	// Title labels
	[SerializeField] private sGUILabel m_oTypeTitleLabel = null; 
	[SerializeField] private sGUILabel m_oEnergyTitleLabel = null; 
	[SerializeField] private sGUILabel m_oBarrierTitleLabel = null; 
	[SerializeField] private sGUILabel m_oSpeedTitleLabel = null; 
	[SerializeField] private sGUILabel m_oDamageTitleLabel = null;
	[SerializeField] private sGUILabel m_oSuggestedTowersLabel = null;
	// Description labels
	[SerializeField] private sGUIImage m_oInfiniteDamage = null;
	[SerializeField] private sGUILabel m_oTypeLabel = null;
	[SerializeField] private sGUILabel m_oEnergyLabel = null;
	[SerializeField] private sGUILabel m_oDamageLabel = null;
	// Visual objects
	[SerializeField] private GameObject m_oBarrier = null;
	[SerializeField] private GameObject m_oSpeed = null;
	  // AdviceType.TOWER_WIKI
	private Wiki.TowerWiki m_oTower;
	// Sign
	[SerializeField] private GameObject m_oSelectionSign = null;
	// Title labels
	[SerializeField] private sGUILabel m_oTowerDamageTitleLabel = null; 
	[SerializeField] private sGUILabel m_oTowerPriceTitleLabel = null; 
	[SerializeField] private sGUILabel m_oTowerFrequencyTitleLabel = null; 
	[SerializeField] private sGUILabel m_oTowerRangeTitleLabel = null;
	// Description labels
	[SerializeField] private sGUILabel m_oTowerPriceLabel = null;
	[SerializeField] private GameObject m_oTowerFrequency = null;
	[SerializeField] private GameObject m_oTowerRadius = null;
	[SerializeField] private sGUILabel m_oTowerDamage = null;
	// Upgrade buttons
	[SerializeField] private TPSprite[]	m_oTowerUpgradeButtons = null;
	private int			m_iCurrentTowUpgrade = 0;
	  // AdviceType.POWERUP
	[SerializeField] private sGUILabel m_oPUCostTitleLabel = null; 
	[SerializeField] private sGUILabel m_oPUNumLabel = null; 
	 // AdviceType.FUEL_STORE
	// Title labels
	[SerializeField] private sGUILabel m_oStorePack0Label = null; 
	[SerializeField] private sGUILabel m_oStorePack1Label = null; 
	[SerializeField] private sGUILabel m_oStorePack2Label = null; 

	#endregion

	#region private animation variables
	// Visual objects 
	[SerializeField] private GameObject m_oAdviceBkg = null;
	[SerializeField] private GameObject m_oAdviceFuelBkg = null;
	[SerializeField] private GameObject m_oAdviceNewBkg = null;
	[SerializeField] private GameObject m_oAdvicePowerUpBkg = null;
	[SerializeField] private GameObject m_oAdviceWikiBkg = null;
	private Animation m_oAdviceBkgAnimMan = null;
	private Animation m_oAdviceFuelBkgAnimMan = null;
	private Animation m_oAdviceNewBkgAnimMan = null;
	private Animation m_oAdvicePUBkgAnimMan = null;
	private Animation m_oAdviceWikiBkgAnimMan = null;
	
	// Variables to know if the advice animation should start and in it was started
	private uint m_iFrameCounter = 0;
	private bool m_bAnim = false;
	private bool m_bAnimInStarted = false;
	#endregion
	
	#region Events
	/// <summary>
    /// Define the variables to store the functions called whe yes/ok or no/cancel are pressed
    /// </summary>
    private event AdviceEvent OnPositiveResponse = null; 
    private event AdviceEvent OnNegativeResponse = null;
	private event AdviceEventWithValue OnPositiveResponseWithValue = null;
	public event AdviceEvent OnAdviceShow = null;
	public event AdviceEvent OnAdviceHide = null;
	// this and the next are to save references when 2 events are made at the same frame
	private event AdviceEvent OnOtherPositiveResponse = null; 
    private event AdviceEvent OnOtherNegativeResponse = null;
	#endregion
	
	#region Init of class

	/// <summary>
    /// Init the manager
    /// </summary>
	private void Start()
	{
		for(int i = 0; i < m_aoAdvicesInfo.Length; i++)
		{
			for(int j = 0; j < m_aoAdvicesInfo[i].m_aoAdviceObjects.Length; j++)
			{
				if(!m_dicAdviceObj.ContainsKey(m_aoAdvicesInfo[i].m_aoAdviceObjects[j].name))
				{
					AdviceObjTransform oAdviceObjTransform = new AdviceObjTransform();
					oAdviceObjTransform.m_v3AdviceObjLocalPos = m_aoAdvicesInfo[i].m_aoAdviceObjects[j].transform.localPosition;
					oAdviceObjTransform.m_v3AdviceObjLocalScale = m_aoAdvicesInfo[i].m_aoAdviceObjects[j].transform.localScale;
					oAdviceObjTransform.m_v3AdviceObjLocalRot = m_aoAdvicesInfo[i].m_aoAdviceObjects[j].transform.localRotation;
					m_dicAdviceObj.Add(m_aoAdvicesInfo[i].m_aoAdviceObjects[j].name, oAdviceObjTransform);
				}
			}
		}
		
		m_oAdviceBkgAnimMan = m_oAdviceBkg.GetComponent<Animation>();
		m_oAdviceFuelBkgAnimMan = m_oAdviceFuelBkg.GetComponent<Animation>();
		m_oAdviceNewBkgAnimMan = m_oAdviceNewBkg.GetComponent<Animation>();
		m_oAdvicePUBkgAnimMan = m_oAdvicePowerUpBkg.GetComponent<Animation>();
		m_oAdviceWikiBkgAnimMan = m_oAdviceWikiBkg.GetComponent<Animation>();
		m_oAdviceBase.SetActive(false);
	}
	#endregion
	
	#region Routine functions

	/// <summary>
    /// Play the in animation of each page when possible 
    /// </summary>
	private void Update()
	{
		// Advice is active but animation is not yet playing
		if(!m_bAnimInStarted && !m_bAnim && m_iCurrentAdvice != -1)
		{
			if(m_iFrameCounter < m_kiFrameNum)
			{
				// Waiting for some frames to allow the other componentes to configure the advice
				++m_iFrameCounter;
			}else{
				// Frame already passed, animation can be started
				m_bAnim = true;
				m_bAnimInStarted = true;
				
				// Check which advice is active, in order to check what animation to play
				if(m_oAdviceFuelBkgAnimMan != null && m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.FUEL_STORE)
				{
					SetCollider(m_oAdviceFuelBkg, false);
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceBackButton.GetComponent<Animation>(), m_ksButtonInAnim, true, null));
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceFuelBkgAnimMan, m_ksInAnim, true, ActivateColliders));
				}else if(m_oAdviceNewBkgAnimMan != null && (m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_ENEMY || m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_TOWER)){
					SetCollider(m_oAdviceNewBkg, false);
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceNewBkgAnimMan, m_ksInAnim, true, ActivateColliders));
				}else if(m_oAdviceWikiBkgAnimMan != null && (m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.ENEMY_WIKI ||
					m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.TOWER_WIKI))
				{
					SetCollider(m_oAdviceWikiBkg, false);
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceWikiBkgAnimMan, m_ksInAnimWiki, true, ActivateColliders));
				}else if(m_oAdvicePUBkgAnimMan != null && m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.POWERUP)
				{
					SetCollider(m_oAdvicePowerUpBkg, false);
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdvicePUBkgAnimMan, m_ksInAnimWikiPU, true, ActivateColliders));
				}else if(m_oAdviceBkgAnimMan != null){
					SetCollider(m_oAdviceBkg, false);
					StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceBkgAnimMan, m_ksInAnim, true, ActivateColliders));
				}
			}
		}
	}
	
	/// <summary>
    /// return true if there is an advice being shown
    /// </summary>
    public bool IsActive()
    {
		return (m_iCurrentAdvice != -1);
	}
	
	/// <summary>
    /// return true if the advice shown is of the passed type 
    /// </summary>
    public bool IsAdviceOfType(AdviceType eType)
    {
		return m_iCurrentAdvice != -1? m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == eType: false;
	}
	

	/// <summary>
    /// Activate the colliders of the current advice
    /// </summary>
	private void ActivateColliders()
	{
		if(m_iCurrentAdvice == -1)
		{
			return;
		}
		if(m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.FUEL_STORE)
		{
			SetCollider(m_oAdviceFuelBkg, true);
		}else if(m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_ENEMY || m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_TOWER){
			SetCollider(m_oAdviceNewBkg, true);
		}else if(m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.TOWER_WIKI ||
			m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.ENEMY_WIKI)
		{
			SetCollider(m_oAdviceWikiBkg, true);
		}else if(m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.POWERUP)
		{
			SetCollider(m_oAdvicePowerUpBkg, true);
		}else{
			SetCollider(m_oAdviceBkg, true);
		}
		m_bAnim = false;
	}
	private void SetCollider(GameObject obj, bool bActive)
	{
		if(obj.GetComponent<Collider>() != null)
		{
			obj.GetComponent<Collider>().enabled = bActive;
		}
		if(obj.transform.childCount > 0)
		{
			for(int i=0; i < (obj.transform.childCount); i++)
			{
				SetCollider(obj.transform.GetChild(i).gameObject, bActive);				
			}
		}
	}
	#endregion
	#region private methods

	/// <summary>
    /// Auxiliar function to hide all the advice objects
    /// </summary>
	private void HideAllAdviceObject()
	{
		for(int i = 0; i < m_aoAdvicesInfo.Length; i++)
		{
			for(int j = 0; j < m_aoAdvicesInfo[i].m_aoAdviceObjects.Length; j++)
			{
				m_aoAdvicesInfo[i].m_aoAdviceObjects[j].SetActive(false);
				// Remove from advice background
				m_aoAdvicesInfo[i].m_aoAdviceObjects[j].transform.parent = m_oAdviceBase.transform;
			}
		}
	}

	/// <summary>
    /// Auxiliar function to show an advice of type
    /// </summary>
	private void InternalShowAdvice(AdviceType eType)
	{
		if( OnAdviceShow != null )
		{
			OnAdviceShow();
		}
		Singleton<SoundManager>.Instance.PlaySoundOneShot( m_sndPopUpAppearSound );
		
		MessageUtils.ResetGUITouch();
		
		m_oAdviceBase.SetActive(true);
		// Tower and Enemy wikis handles the background bby themeselves
		if(eType != AdviceType.TOWER_WIKI && eType != AdviceType.ENEMY_WIKI && eType != AdviceType.POWERUP)
		{
			m_oAdviceBase.GetComponent<Renderer>().enabled = true;
			m_oAdviceBase.GetComponent<Collider>().enabled = true;
		}else{
			m_oAdviceBase.GetComponent<Renderer>().enabled = false;
			m_oAdviceBase.GetComponent<Collider>().enabled = false;
		}
		
		HideAllAdviceObject();
		m_iCurrentAdvice = -1;
		
		// Restart animation related members
		m_iFrameCounter = 0;
		m_bAnim = false;
		m_bAnimInStarted = false;
		
		// Show the advice of the type we need
		for(int i = 0; i < m_aoAdvicesInfo.Length; i++)
		{
			if(m_aoAdvicesInfo[i].m_eAdviceType == eType)
			{
				m_iCurrentAdvice = i;
				RestoreTransform();
				for(int j = 0; j < m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects.Length; j++)
				{
					if(!m_bAmazon && (m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j]).Equals(m_oAdviceBackButton))
					{
						m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].SetActive(false);
					}else{
						m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].SetActive(true);
					}
					// Back button goes to the UI layer, handled by GUIManager 
					if(!(m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j]).Equals(m_oAdviceBackButton))
					{
						// Put each object in the correct background
						if(eType == AdviceType.FUEL_STORE)
						{
							m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].transform.parent = m_oAdviceFuelBkg.transform;
						}else if(eType == AdviceType.NEW_ENEMY || eType == AdviceType.NEW_TOWER){
							m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].transform.parent = m_oAdviceNewBkg.transform;
						}else if(eType == AdviceType.ENEMY_WIKI || eType == AdviceType.TOWER_WIKI){
							m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].transform.parent = m_oAdviceWikiBkg.transform;
						}else if(eType == AdviceType.POWERUP){
							m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].transform.parent = m_oAdvicePowerUpBkg.transform;
						}else{
							m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[j].transform.parent = m_oAdviceBkg.transform;
						}
					}
				}	
			}
		}
	}

	/// <summary>
    /// Auxiliar function to restore the transform of all the advice objects in the current advice
    /// </summary>
	private void RestoreTransform()
	{
		for(int i = 0; i < m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects.Length; i++)
		{
			if(m_dicAdviceObj.ContainsKey(m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[i].name))
			{
				AdviceObjTransform oAdviceObjTransform = m_dicAdviceObj[m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[i].name];
				m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[i].transform.localPosition 	= oAdviceObjTransform.m_v3AdviceObjLocalPos;
				m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[i].transform.localScale 		= oAdviceObjTransform.m_v3AdviceObjLocalScale;
				m_aoAdvicesInfo[m_iCurrentAdvice].m_aoAdviceObjects[i].transform.localRotation 	= oAdviceObjTransform.m_v3AdviceObjLocalRot;
			}
		}
	}

	/// <summary>
    /// Auxiliar function to set the wiki enemy information
    /// </summary>
	private void SetEnemyInfo(Wiki.EnemyWiki oNewEnemy)
	{
		// Set descriptions
		m_oTypeLabel.text = Language.Get(oNewEnemy.m_sEnemyType, GameManager.sk_sENEMIES_SHEET);
		m_oEnergyLabel.text = oNewEnemy.m_iEnemyEnergy.ToString();
		if(oNewEnemy.m_iEnemyDamage == -1)
		{
			// Infinite Damage enemies will not have this value
			m_oDamageLabel.text = string.Empty;
			m_oInfiniteDamage.gameObject.SetActive(true);
		}else{
			m_oInfiniteDamage.gameObject.SetActive(false);
			m_oDamageLabel.text = oNewEnemy.m_iEnemyDamage.ToString();
		}
		
		// Extend the wiki gauges depending on the values
		m_oBarrier.transform.localScale 	= new Vector3(oNewEnemy.m_fEnemyBarrier / Wiki.m_kfMaxDamageBarrier*m_kMaxGaugeScale, 1f, 1f);
		m_oSpeed.transform.localScale		= new Vector3(oNewEnemy.m_fEnemySpeed / Wiki.m_kfMaxSpeed*m_kMaxGaugeScale, 1f, 1f);
		
		// Show the new enemy texture
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.gameObject.GetComponent<TPSprite>().showFrame(oNewEnemy.m_iEnemyImage);
		
		// Show tower icons
		for(int i = 0; i < m_aoEnemySuggestTowers.Length; ++i)
		{
			if(i < oNewEnemy.m_aiSuggestedTowersImageID.Length)
			{
				m_aoEnemySuggestTowers[i].gameObject.SetActive(true);
				m_aoEnemySuggestTowers[i].showFrame(oNewEnemy.m_aiSuggestedTowersImageID[i]);
			}else{
				m_aoEnemySuggestTowers[i].gameObject.SetActive(false);			
			}
		}
	}

	/// <summary>
    /// Auxiliar function to set the PowerUp information
    /// </summary>
	private void SetPowerUpInfo(Wiki.PowerUpWiki oPU)
	{
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.gameObject.GetComponent<TPSprite>().showFrame(oPU.m_iPowerUpTexture);
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oSubTitleLabel.text = string.Empty+oPU.m_iPowerUpFuelCost;
	}
	
	/// <summary>
    /// Auxiliar function to set the wiki tower information
    /// </summary>
	private void SetTowerInfo(Wiki.TowerWiki oTower)
	{
		// Show the new tower texture
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.gameObject.GetComponent<TPSprite>().showFrame(oTower.m_iObloTexture);
		
		// Set descriptions
		m_oTowerPriceLabel.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)oTower.m_eTowerType].m_iCost;
		
		// Extend the wiki gauges depending on the values
		m_oTowerFrequency.transform.localScale 	= new Vector3(Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)oTower.m_eTowerType].m_fShootFrequency / Wiki.m_kfMaxFrequency*m_kMaxGaugeScale, 1f, 1f);
		m_oTowerRadius.transform.localScale 	= new Vector3(Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)oTower.m_eTowerType].m_fDefenceDistance / Wiki.m_kfMaxRadius*m_kMaxGaugeScale, 1f, 1f);
		m_oTowerDamage.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)oTower.m_eTowerType].m_afDamage[-1];
		
		// Upgrade buttons
		for(int i = 0; i < m_oTowerUpgradeButtons.Length && i < oTower.m_afUpgradeImageScale.Length; i++)
		{
			m_oTowerUpgradeButtons[i].UpdateOriginalExtend();
			m_oTowerUpgradeButtons[i].transform.localScale = new Vector3(oTower.m_afUpgradeImageScale[i],oTower.m_afUpgradeImageScale[i],oTower.m_afUpgradeImageScale[i]);
		}
		m_oTowerUpgradeButtons[0].showFrame(oTower.m_oButtonWikiData.AvailableTexture);
		m_oTowerUpgradeButtons[1].showFrame(oTower.m_oButtonWikiData.AvailableTexture + 2);
		m_oTowerUpgradeButtons[2].showFrame(oTower.m_oButtonWikiData.AvailableTexture + 3);
		m_oTowerUpgradeButtons[3].showFrame(oTower.m_oButtonWikiData.AvailableTexture + 4);
		PlayTowerButtonAnimation(0);	// Play the initial animation
		Vector3 v3Pos = m_oSelectionSign.transform.position;
		v3Pos.x = m_oTowerUpgradeButtons[0].transform.position.x;
		m_oSelectionSign.transform.position = v3Pos;
		
		// Save the tower to show descriptions
		m_oTower = oTower;
	}
	
	/// <summary>
    /// Auxiliar function to start the tower button animation
    /// </summary>
	private void PlayTowerButtonAnimation(int iButton)
	{
		m_iCurrentTowUpgrade = iButton;
		// Stop the animation on all the other buttons, and restore the scale
		for(int i=0; i < m_oTowerUpgradeButtons.Length; ++i)
		{
			m_oTowerUpgradeButtons[i].transform.parent.gameObject.GetComponent<Animation>().Stop();
			m_oTowerUpgradeButtons[i].transform.parent.localScale = Vector3.one;
		}
		Animation oComp = m_oTowerUpgradeButtons[m_iCurrentTowUpgrade].transform.parent.gameObject.GetComponent<Animation>();
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(oComp, m_ksTowButtonDown, true, PlayTowerButtonUpAnim));
	}
	private void PlayTowerButtonUpAnim()
	{
		Animation oComp = m_oTowerUpgradeButtons[m_iCurrentTowUpgrade].transform.parent.gameObject.GetComponent<Animation>();
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(oComp, m_ksTowButtonUp, true, PlayTowerButtonIdleAnim));
	}
	private void PlayTowerButtonIdleAnim()
	{
		Animation oComp = m_oTowerUpgradeButtons[m_iCurrentTowUpgrade].transform.parent.gameObject.GetComponent<Animation>();
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(oComp, m_ksTowButtonIdle, true, null));
	}
	
	/// <summary>
    /// Auxiliar function to update the tower wiki information depending on the type of upgrade
    /// </summary>
	public void UpdateTowerInfo(int iTowerUpgrade)
	{
		if(iTowerUpgrade > 0)
		{
			m_oTowerPriceLabel.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_aoUpgrades[iTowerUpgrade-1].m_iCost;
			m_oTowerRadius.transform.localScale = new Vector3(Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_aoUpgrades[iTowerUpgrade-1].m_fShootDistance / Wiki.m_kfMaxRadius*m_kMaxGaugeScale, 1f, 1f);
			m_oTowerDamage.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_afDamage[-1]*Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_aoUpgrades[iTowerUpgrade-1].m_fDamageMultiplayer;
		}else{
			m_oTowerPriceLabel.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_iCost;
			m_oTowerRadius.transform.localScale = new Vector3(Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_fDefenceDistance / Wiki.m_kfMaxRadius*m_kMaxGaugeScale, 1f, 1f);
			m_oTowerDamage.text = string.Empty + Singleton<TowerXMLManager>.Instance.m_aoTowerInfo[(int)m_oTower.m_eTowerType].m_afDamage[-1];
		}
		Vector3 v3Pos = m_oSelectionSign.transform.position;
		v3Pos.x = m_oTowerUpgradeButtons[iTowerUpgrade].transform.position.x;
		m_oSelectionSign.transform.position = v3Pos;
		
		PlayTowerButtonAnimation(iTowerUpgrade);
	}

	/// <summary>
    /// Auxiliar function to init the parameters to build a message
    /// </summary>
	private void SetTextAndCallback( string sTitle , string sMessage , AdviceEvent clbYesOk, AdviceEvent clbNoCandel)
	{
		SetTextAndCallback(sTitle, sMessage, clbYesOk, clbNoCandel, mc_fOriginalTitleFontSize, mc_fOriginalMessageFontSize);
	}
	/// <summary>
    /// Auxiliar function to init the parameters to build a message with custom fontsize
    /// </summary>
	private void SetTextAndCallback( string sTitle , string sMessage , AdviceEvent clbYesOk, AdviceEvent clbNoCandel , float fTitleFontSize , float fMessageFontSize)
	{
		SetTextAndCallback(sTitle, sMessage, clbYesOk, clbNoCandel, fTitleFontSize, fMessageFontSize, m_aoAdvicesInfo[m_iCurrentAdvice].m_oMessageLabel.CachedLineWidth);
	}
	/// <summary>
    /// Auxiliar function to init the parameters to build a message with custom fontsize with custom linewidth
    /// </summary>
	private void SetTextAndCallback( string sTitle , string sMessage , AdviceEvent clbYesOk, AdviceEvent clbNoCandel , float fTitleFontSize , float fMessageFontSize, int iLineWidth)
	{
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oTitleLabel.SetFontSize(fTitleFontSize);
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oMessageLabel.SetFontSize(fMessageFontSize);

		m_aoAdvicesInfo[m_iCurrentAdvice].m_oMessageLabel.SetLineWidth(iLineWidth);
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oTitleLabel.text = sTitle;
		m_aoAdvicesInfo[m_iCurrentAdvice].m_oMessageLabel.text = sMessage;
		
		// If not null store the functions to call
		if(clbYesOk != null)
		{
			// Give priority to the functions called from the advice class
            if (OnPositiveResponse == null)
            {
                OnPositiveResponse += clbYesOk;
            }
            else 
            {
                OnOtherPositiveResponse = clbYesOk;
            }
		}
		if(clbNoCandel != null)
		{
			// Give priority to the functions called from the advice class
            if (OnNegativeResponse == null)
            {
                OnNegativeResponse += clbNoCandel;
            }
            else
            {
                OnOtherNegativeResponse = clbNoCandel;
            }
		}
	}
	#endregion

	#region Public routine functions

	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowCongratulationAdvice( string sTitle , string sSubTitle , string sMessage , AdviceEvent clbYesOk , Texture oCustomTexture , float fTitleFontSize , float fMessageFontSize )
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowCongratulationAdvice(sTitle, sSubTitle, sMessage, clbYesOk, oCustomTexture, fTitleFontSize, fMessageFontSize);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdviceFuelStore( string sTitle , AdviceEvent clbYesOk, AdviceEvent clbNoCandel )
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceFuelStore(sTitle, clbYesOk, clbNoCandel);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowTowerStoreAdvice( string sTitle , int iPrice , string sMessage , AdviceEvent clbYesOk, AdviceEvent clbNoCandel, Texture oCustomTexture , float fTitleFontSize , float fMessageFontSize)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowTowerStoreAdvice(sTitle, iPrice, sMessage, clbYesOk, clbNoCandel, oCustomTexture, fTitleFontSize, fMessageFontSize);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdviceYN( string sTitle , string sMessage , AdviceEvent clbYesOk , AdviceEvent clbNoCandel)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceYN(sTitle, sMessage, clbYesOk, clbNoCandel);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdviceConfirm( string sTitle , string sMessage , AdviceEvent clbYesOk)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceConfirm(sTitle, sMessage, clbYesOk);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdviceWait( string sTitle , string sMessage )
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceWait(sTitle, sMessage);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdvicePlusMinus( string sTitle , string sMessage , AdviceEventWithValue clbYesOk, AdviceEvent clbNoCandel, int iCurrentValue, int iMinValue, int iMaxValue, Texture oCustomTexture, int iPricePerUnit)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdvicePlusMinus(sTitle, sMessage, clbYesOk, clbNoCandel, iCurrentValue, iMinValue, iMaxValue, oCustomTexture, iPricePerUnit);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowAdviceEnemy( Wiki.EnemyWiki oNewEnemy , AdviceEvent clbYesOk)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceEnemy(oNewEnemy, clbYesOk);
	}
	/// <summary>
    /// Make sure that advice objects are no being modified during the anim
    /// </summary>
	private System.Collections.IEnumerator RoutineShowTowerEnemy( Wiki.TowerWiki oTower, AdviceEvent clbYesOk, bool bLongDescription)
	{
		while(m_bAnim)
		{
			yield return null;
		}		
		ShowAdviceTower(oTower, clbYesOk, bLongDescription);
	}
	private System.Collections.IEnumerator RoutineShowPowerUp(Wiki.PowerUpWiki oPU, AdviceEvent clbYesOk)
	{
		while(m_bAnim)
		{
			yield return null;
		}
		ShowAdvicePowerUp(oPU, clbYesOk);		
	}
	#endregion

	#region Public functions to show diferent kind of advices
	/// <summary>
    /// Show the congratulation advice
    /// </summary>
	public void ShowCongratulationAdvice( string sTitle , string sSubTitle , string sMessage , AdviceEvent clbYesOk , Texture oCustomTexture , float fTitleFontSize , float fMessageFontSize )
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowCongratulationAdvice(sTitle, sSubTitle, sMessage, clbYesOk, oCustomTexture, fTitleFontSize, fMessageFontSize));
		}else{
			InternalShowAdvice(AdviceType.CONGRATULATION);
			SetTextAndCallback( sTitle , sMessage , clbYesOk , null , fTitleFontSize , fMessageFontSize);
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oSubTitleLabel.text = sSubTitle;
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.BaseTexture = oCustomTexture;
		}
	}
	/// <summary>
    /// Show the enemy wiki advice
    /// </summary>
	public void ShowAdviceEnemy( Wiki.EnemyWiki oNewEnemy , AdviceEvent clbYesOk)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceEnemy(oNewEnemy, clbYesOk));
		}else{
			m_oTypeTitleLabel.UpdateLocalizedText(m_ksEnemyType, GameManager.sk_sENEMIES_SHEET);
			m_oEnergyTitleLabel.UpdateLocalizedText(m_ksEnemyEnergy, GameManager.sk_sENEMIES_SHEET);
			m_oBarrierTitleLabel.UpdateLocalizedText(m_ksEnemyBarrier, GameManager.sk_sENEMIES_SHEET);
			m_oSpeedTitleLabel.UpdateLocalizedText(m_ksEnemySpeed, GameManager.sk_sENEMIES_SHEET);
			m_oDamageTitleLabel.UpdateLocalizedText(m_ksEnemyDamage, GameManager.sk_sENEMIES_SHEET);
			m_oSuggestedTowersLabel.UpdateLocalizedText(m_ksEnemySuggestedTowers, GameManager.sk_sENEMIES_SHEET);
			
			AdviceType eType = (clbYesOk != null)? AdviceType.NEW_ENEMY : AdviceType.ENEMY_WIKI;
			InternalShowAdvice(eType);
			SetTextAndCallback(Language.Get( oNewEnemy.m_sEnemyName, GameManager.sk_sENEMIES_SHEET ),
			                   Language.Get( oNewEnemy.m_sEnemyDescription, GameManager.sk_sENEMIES_SHEET ),
			                   clbYesOk, null,
			                   Language.GetFontSize( oNewEnemy.m_sEnemyName, GameManager.sk_sENEMIES_SHEET),
			                   Language.GetFontSize( oNewEnemy.m_sEnemyDescription, GameManager.sk_sENEMIES_SHEET),
			                   Language.GetLineWidth( oNewEnemy.m_sEnemyDescription, GameManager.sk_sENEMIES_SHEET ));
			SetEnemyInfo(oNewEnemy);
		}
	}
	/// <summary>
    /// Show the tower wiki advice
    /// </summary>
	public void ShowAdviceTower( Wiki.TowerWiki oTower , AdviceEvent clbYesOk)
	{
		ShowAdviceTower(oTower, clbYesOk, false);
	}
	/// <summary>
    /// Show the tower wiki advice
    /// </summary>
	public void ShowAdviceTower( Wiki.TowerWiki oTower , AdviceEvent clbYesOk, bool bLongDescription)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowTowerEnemy(oTower, clbYesOk, bLongDescription));
		}else{
			m_oTowerDamageTitleLabel.UpdateLocalizedText(m_ksTowerDamage, GameManager.sk_sTOWERS_SHEET);
			m_oTowerPriceTitleLabel.UpdateLocalizedText(m_ksTowerCost, GameManager.sk_sTOWERS_SHEET);
			m_oTowerFrequencyTitleLabel.UpdateLocalizedText(m_ksTowerFreq, GameManager.sk_sTOWERS_SHEET);
			m_oTowerRangeTitleLabel.UpdateLocalizedText(m_ksTowerRange, GameManager.sk_sTOWERS_SHEET);
			
			AdviceType eType = (clbYesOk != null)? AdviceType.NEW_TOWER : AdviceType.TOWER_WIKI;
			InternalShowAdvice(eType);
			
			// Get the different descriptions depending on the list we came from
			string sDescription = bLongDescription? Singleton<TowerXMLManager>.Instance.GetLongDescription((int)oTower.m_eTowerType) : Singleton<TowerXMLManager>.Instance.GetUnlockDescription((int)oTower.m_eTowerType);
			SetTextAndCallback(Singleton<TowerXMLManager>.Instance.GetName((int)oTower.m_eTowerType),
			                   sDescription,
			                   clbYesOk, null,
			                   Language.GetFontSize( oTower.m_sTowerName, GameManager.sk_sTOWERS_SHEET),
			                   Language.GetFontSize( oTower.m_sTowerDescription, GameManager.sk_sTOWERS_SHEET),
			                   Language.GetLineWidth( oTower.m_sTowerDescription, GameManager.sk_sTOWERS_SHEET ));
			SetTowerInfo(oTower);
		}
	}
	public void ShowAdvicePowerUp(Wiki.PowerUpWiki oPU, AdviceEvent clbYesOk)
	{
		if(m_bAnim)
		{
			StartCoroutine(RoutineShowPowerUp(oPU, clbYesOk));
		}else{
			m_oPUCostTitleLabel.UpdateLocalizedText(m_ksPUCost, GameManager.sk_sPU_SHEET);
			m_oPUNumLabel.text = string.Empty + Singleton<PowerUpManager>.Instance.GetPowerUpNumber((int)oPU.m_ePUType);
			InternalShowAdvice(AdviceType.POWERUP);
			SetTextAndCallback(Language.Get( oPU.m_sPowerUpName, GameManager.sk_sPU_SHEET ),
			                   Language.Get( oPU.m_sPowerUpDescription, GameManager.sk_sPU_SHEET ),
			                   clbYesOk, null,
			                   Language.GetFontSize( oPU.m_sPowerUpName, GameManager.sk_sPU_SHEET),
			                   Language.GetFontSize( oPU.m_sPowerUpDescription, GameManager.sk_sPU_SHEET),
			                   Language.GetLineWidth( oPU.m_sPowerUpDescription, GameManager.sk_sPU_SHEET ));
			SetPowerUpInfo(oPU);
		}
	}
	/// <summary>
    /// Show the fuel store advice
    /// </summary>
	public void ShowAdviceFuelStore( string sTitle , AdviceEvent clbYesOk, AdviceEvent clbNoCandel)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceFuelStore(sTitle, clbYesOk, clbNoCandel));
		}else{
			m_oStorePack0Label.UpdateLocalizedText(m_ksStorePack0, GameManager.sk_sTUTADV_SHEET);
			m_oStorePack1Label.UpdateLocalizedText(m_ksStorePack1, GameManager.sk_sTUTADV_SHEET);
			m_oStorePack2Label.UpdateLocalizedText(m_ksStorePack2, GameManager.sk_sTUTADV_SHEET);
			
			InternalShowAdvice(AdviceType.FUEL_STORE);
			SetTextAndCallback( sTitle , string.Empty, clbYesOk , clbNoCandel);
		}
	}
	
	
	/// <summary>
    /// Show the tower store advice
    /// </summary>
	public void ShowTowerStoreAdvice( string sTitle , int iPrice , string sMessage , AdviceEvent clbYesOk, AdviceEvent clbNoCandel, Texture oCustomTexture, float fTitleFontSize, float fMessageFontSize)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowTowerStoreAdvice(sTitle, iPrice, sMessage, clbYesOk, clbNoCandel, oCustomTexture, fTitleFontSize, fMessageFontSize));
		}else{
			InternalShowAdvice(AdviceType.TOWER_STORE);
			SetTextAndCallback( sTitle , sMessage , clbYesOk , clbNoCandel, fTitleFontSize, fMessageFontSize);
			m_oPriceLabel.text = string.Empty+iPrice;
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.BaseTexture = oCustomTexture;
		}
	}
	
	/// <summary>
    /// Show the YN advice
    /// </summary>
	public void ShowAdviceYN( string sTitle , string sMessage, AdviceEvent clbYesOk , AdviceEvent clbNoCandel)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceYN(sTitle, sMessage, clbYesOk, clbNoCandel));
		}else{
			InternalShowAdvice(AdviceType.YES_NO);
			SetTextAndCallback( sTitle , sMessage , clbYesOk , clbNoCandel);
		}
	}
	
	/// <summary>
    /// Show the confirm advice
    /// </summary>
	public void ShowAdviceConfirm( string sTitle , string sMessage , AdviceEvent clbYesOk = null)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceConfirm(sTitle, sMessage, clbYesOk));
		}else{
			InternalShowAdvice(AdviceType.CONFIRM);
			SetTextAndCallback( sTitle , sMessage , clbYesOk , null);
		}
	}
	/// <summary>
    /// Show the combo advice
    /// </summary>
	public void ShowAdviceCombo( string sTitle , string sMessage , AdviceEvent clbYesOk, Texture oImage)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceConfirm(sTitle, sMessage, clbYesOk));
		}else{
			InternalShowAdvice(AdviceType.COMBO);
			SetTextAndCallback( sTitle , sMessage , clbYesOk , null);
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.gameObject.SetActive(true);
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.BaseTexture = oImage;
		}
	}
	/// <summary>
    /// Show the wait advice
    /// </summary>
	public void ShowAdviceWait( string sTitle , string sMessage)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdviceWait(sTitle, sMessage));
		}else{
			InternalShowAdvice(AdviceType.WAIT);
			SetTextAndCallback( sTitle , sMessage , null , null);
		}
	}
	
	/// <summary>
    /// Show the PlusMinus advice
    /// </summary>
	public void ShowAdvicePlusMinus( string sTitle , string sMessage , AdviceEventWithValue clbYesOk, AdviceEvent clbNoCandel, int iCurrentValue, int iMinValue, int iMaxValue, Texture oCustomTexture, int iPricePerUnit)
	{
		if(m_bAnim)
		{
			// Delay narration due to animation in the advice popups
			StartCoroutine(RoutineShowAdvicePlusMinus(sTitle, sMessage, clbYesOk, clbNoCandel, iCurrentValue, iMinValue, iMaxValue, oCustomTexture, iPricePerUnit));
		}else{
			InternalShowAdvice(AdviceType.PLUS_MINUS);
	
			SetTextAndCallback( sTitle , sMessage , null , clbNoCandel , 0.55f , 0.55f);

			// Override positive event for the plus minus implementation
			OnPositiveResponseWithValue += clbYesOk;
			// Set the values to show
			m_iPricePerUnit = iPricePerUnit;
			m_aoAdvicesInfo[m_iCurrentAdvice].m_oCustomImage.BaseTexture = oCustomTexture;
			m_oQuantityLabel.text = string.Empty + iCurrentValue + "x";
			m_oPriceLabel.text = string.Empty + iCurrentValue*m_iPricePerUnit;
			m_iCurrentValue = iCurrentValue;
			m_iMinValue = iMinValue;
			m_iMaxValue = iMaxValue;
			// Check initial values
			if(m_iCurrentValue >= m_iMaxValue)
			{
				m_oPlusButton.SetActive(false);
			}
			if(m_iCurrentValue <= m_iMinValue)
			{
				m_oMinusButton.SetActive(false);
			}
		}
	}
	#endregion

	#region Public buttons handling functions

	/// <summary>
    /// Play the out animation of the current advice and hide it when finished
    /// </summary>
	public void DiscardAdvice()
	{
		if(m_iCurrentAdvice == -1)
		{
			return;
		}
		m_bAnim = true;
		// Check which advice is active, in order to check what animation to play
		
		if(m_oAdviceFuelBkgAnimMan != null && m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.FUEL_STORE)
		{
			SetCollider(m_oAdviceFuelBkg, false);
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceBackButton.GetComponent<Animation>(), m_ksButtonOutAnim, true, null));
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceFuelBkgAnimMan, m_ksOutAnim, true, AfterAnimDiscardAdvice));
		}else if(m_oAdviceNewBkgAnimMan != null && (m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_ENEMY || m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.NEW_TOWER)){
			SetCollider(m_oAdviceNewBkg, false);
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceNewBkgAnimMan, m_ksOutAnim, true, AfterAnimDiscardAdvice));
		}else if(m_oAdviceWikiBkgAnimMan != null && (m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.ENEMY_WIKI ||
			m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.TOWER_WIKI))
		{
			SetCollider(m_oAdviceWikiBkg, false);
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceWikiBkgAnimMan, m_ksOutAnimWiki, true, AfterAnimDiscardAdvice));
		}else if(m_oAdvicePUBkgAnimMan != null && m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType == AdviceType.POWERUP){
			SetCollider(m_oAdvicePowerUpBkg, false);
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdvicePUBkgAnimMan, m_ksOutAnimWikiPU, true, AfterAnimDiscardAdvice));
		}else if(m_oAdviceBkgAnimMan != null)
		{
			SetCollider(m_oAdviceBkg, false);
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oAdviceBkgAnimMan, m_ksOutAnim, true, AfterAnimDiscardAdvice));
		}
	}
	
	/// <summary>
	/// Called when the anim has finished playing in order to remove geometry from th stage
	/// </summary>
	private void AfterAnimDiscardAdvice()
	{
		// Restore the colliders state
		ActivateColliders();
		MessageUtils.ResetGUITouch();
		m_oAdviceBase.SetActive(false);
		m_iCurrentAdvice = -1;
		if( OnAdviceHide != null )
		{
			OnAdviceHide();
		}
	}
	
	/// <summary>
    /// Returns the type of the advice being shown, COUNT if none
    /// </summary>
	public AdviceManager.AdviceType GetAdviceType()
	{
		if(m_iCurrentAdvice != -1)
		{
			return m_aoAdvicesInfo[m_iCurrentAdvice].m_eAdviceType;
		}
		return AdviceType.COUNT;
	}
	
	/// <summary>
    /// Restore all the scale for the buttons in the FUEL_STORE advice
    /// </summary>
	private void RestoreAdviceButtonsScale()
	{
		for(int i = 0; i < m_aoAdviceButtons.Length; ++i)
		{
			m_aoAdviceButtons[i].transform.localScale = Vector3.one;
		}
	}
	
	
	/// <summary>
    /// Called when the user press the Yes/Ok button
    /// </summary>
	public void YesOkConfirm_Pressed()
	{
		MessageUtils.ResetGUITouch();

		DiscardAdvice();
		if (OnPositiveResponse != null)
		{ 
			OnPositiveResponse();
			// Reset the event to fire the correct one next time is called
			OnPositiveResponse = null;
			// Assign the new event if different frames
			if(OnOtherPositiveResponse != null)
			{
				OnPositiveResponse = OnOtherPositiveResponse;
				OnOtherPositiveResponse = null;
			}
		}
		if (OnPositiveResponseWithValue != null)
		{ 
			OnPositiveResponseWithValue( m_iCurrentValue ); 
			OnPositiveResponseWithValue = null;
		}
		// Make sure that no reference remains for possible next advice
		OnOtherNegativeResponse = null;
		OnNegativeResponse = null;
		RestoreAdviceButtonsScale();
	}
	
	/// <summary>
    /// Called when the user press the No/Candel button
    /// </summary>
	public void NoCancel_Pressed()
	{
		MessageUtils.ResetGUITouch();

		DiscardAdvice();
		if (OnNegativeResponse != null)
		{ 
			OnNegativeResponse(); 
			OnNegativeResponse = null;
			// Assign the new event if different frames
			if(OnOtherNegativeResponse != null)
			{
				OnNegativeResponse = OnOtherNegativeResponse;
				OnOtherNegativeResponse = null;
			}
		}
		// Make sure that no reference remains for possible next advice
		OnPositiveResponse = null;
		OnOtherPositiveResponse = null;
		OnPositiveResponseWithValue = null;
		
		RestoreAdviceButtonsScale();
	}
	#endregion
	
	#region Public PlusMinus handling functions
	/// <summary>
    /// Called when the user press the + 
    /// </summary>
	public void Plus_Pressed()
	{
		m_iCurrentValue++;

		if(m_iCurrentValue >= m_iMaxValue)
		{
			m_iCurrentValue = m_iMaxValue;
			m_oPlusButton.SetActive(false);
			RestoreAdviceButtonsScale();
		}
		else
		{
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oPlusButton.GetComponent<Animation>(), m_ksButtonUpAnim, true, null));
		}
		m_oQuantityLabel.text = string.Empty + m_iCurrentValue + "x";
		m_oPriceLabel.text = string.Empty + m_iCurrentValue*m_iPricePerUnit;
		m_oMinusButton.SetActive(true);
	}
	
	/// <summary>
    /// Called when the user press the - 
    /// </summary>
	public void Minus_Pressed()
	{
		m_iCurrentValue--;

		if(m_iCurrentValue <= m_iMinValue)
		{
			m_iCurrentValue = m_iMinValue;
			m_oMinusButton.SetActive(false);
			RestoreAdviceButtonsScale();
		}
		else
		{
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oMinusButton.GetComponent<Animation>(), m_ksButtonUpAnim, true, null));
		}
		m_oQuantityLabel.text = string.Empty + m_iCurrentValue + "x";
		m_oPriceLabel.text = string.Empty + m_iCurrentValue*m_iPricePerUnit;
		m_oPlusButton.SetActive(true);
	}
	#endregion
	
	#region Configuration functions
	
	public float GetAdviceAnimOutLength()
	{
		return m_oAdviceBkgAnimMan.GetClip(m_ksOutAnim).length;
	}
	#endregion
	
	#region AdviceInfo subclass
	/// <summary>
    /// Class to store all the necessary objects to manage the advice rendering and parameters
    /// </summary>
	[System.Serializable]
	public class AdviceInfo
	{
		public AdviceType 	m_eAdviceType;
		public GameObject[]	m_aoAdviceObjects = null;
		public sGUILabel	m_oTitleLabel = null;
		public sGUILabel	m_oSubTitleLabel = null;
		public sGUILabel 	m_oMessageLabel = null;
		public sGUIImage	m_oCustomImage = null;
	}
	#endregion
}
