/*
 * Drives one button of the in-match tower selection: Setup stores the type through the base class,
 * then CheckState sets the price color, textures, price text and tutorial animation. CheckState
 * has three branches: creation when the selection is not in upgrade mode, sell when it is in
 * upgrade mode and the type is zero or below, and upgrade otherwise. On level 0 the tutorial state
 * decides whether the scale animation coroutine starts or all coroutines stop. The store is
 * fetched from StoreManager on first use and cached.
 */
using UnityEngine;

public class TowerInGameGUI : ElementBaseGUI 
{
	#region Attributes
	private const string m_ksButtonScale = "Button_Scale";
	
	[SerializeField]
	protected sGUILabel m_oPrice = null;
	[SerializeField]
	protected sGUIImage m_oUnderImage = null;
	[SerializeField]
	protected TowerNewSelectionGUI m_oTowerSelection = null;
	
	InMatchStore m_oInMatchStore = null;
	#endregion
	
	#region InGameTowerGUI

	/// <summary>
	/// A null cached value triggers a new fetch, so later reads still pick up the store if
	/// StoreManager had none at first.
	/// </summary>
	protected InMatchStore oInMatchStore
	{
		get{
			if(m_oInMatchStore == null)
			{
				m_oInMatchStore = StoreManager.Instance.m_oInMatchStore;
			}
			return m_oInMatchStore;
		}
	}
	
	#endregion
	#region MonoBehaviour interface
	/// <summary>
	/// Components are given on a 0–255 scale and divided by 255; yellow uses full red and green
	/// with no blue.
	/// </summary>
	private Color m_cPurple = new Color((float)65/(float)255,(float)9/(float)255,(float)74/(float)255);
	private Color m_cGray = new Color((float)37/(float)255,(float)37/(float)255,(float)37/(float)255);
	private Color m_cYellow = new Color((float)1/(float)1,(float)1/(float)1,(float)0/(float)1);

	
	#endregion
	#region Public methods
	
	public override void Setup (int iType)
	{
		base.Setup (iType);
		
		CheckState();
	}
	
	public virtual void CheckState()
	{		
		// Hidden first so that only the sell branch shows the under image again.
		m_oUnderImage.GetComponent<Renderer>().enabled = false;		
		int iPrice;
		// Creation branch: the price is the tower's creation cost, and purple with the normal
		// texture or gray with the disabled texture depends on whether the store can afford it.
		if(!m_oTowerSelection.bUpgrade)
		{				
			iPrice = Singleton<TowerManager>.Instance.GetCreationTowerCost(m_iType);
			if(oInMatchStore.CanBuyTower(m_iType))
			{	
				m_oPrice.color = m_cPurple;
				m_oElementImage.BaseTexture = m_oTowerSelection.GetTowerTexture(m_iType);
				
				if(LevelsManager.Instance.GetCurrentLevel() == 0)
				{
					if(InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_CREATION || InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_SECOND_CREATION)
					{
						if(GetComponent<Animation>() != null)
						{
							StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(),m_ksButtonScale));
						}
					}
				}
			}
			else
			{
				m_oPrice.color = m_cGray;
				m_oElementImage.BaseTexture = m_oTowerSelection.GetTowerDisabledTexture(m_iType);
			}
			// Outside the two tower creation tutorial steps on level 0, any running scale
			// animation coroutine is stopped.
			if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.TOWER_CREATION && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.TOWER_SECOND_CREATION)
			{
				if(GetComponent<Animation>() != null)
				{
					StopAllCoroutines();
				}
			}
		}
		else
		if(m_iType <= 0)
		{
			// In upgrade mode a type of zero or below marks the sell button, and the tower drawn
			// is -m_iType; for example, type -3 draws tower 3 on the under image.
			m_oUnderImage.GetComponent<Renderer>().enabled = true;
			// On level 0 the sell option stays grayed until the tutorial reaches TOWER_REMOVE or
			// the first tutorial tower has been sold.
			if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.TOWER_REMOVE && !m_oTowerSelection.bFirstTutorialTowerSold)
			{
				m_oUnderImage.BaseTexture = m_oTowerSelection.GetTowerDisabledTexture(-m_iType);
				m_oPrice.color = m_cGray;
			}
			else
			{
				m_oPrice.color = m_cYellow;
				m_oUnderImage.BaseTexture = m_oTowerSelection.GetTowerTexture(-m_iType);
				if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_REMOVE)
				{
					if(GetComponent<Animation>() != null)
					{
						StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(),m_ksButtonScale));
					}
				}
			}
			if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.TOWER_REMOVE)
			{
				if(GetComponent<Animation>() != null)
				{
					StopAllCoroutines();
				}
			}
			// The main image always shows the disabled button texture here, with the sell cost as
			// the price.
			iPrice = m_oTowerSelection.iSellCost;
			m_oElementImage.BaseTexture = m_oTowerSelection.texDisabledButton;
		}
		else
		{
			// Upgrade branch: purple with the upgrade texture when iUpgradeCost is affordable,
			// gray with the disabled upgrade texture otherwise.
			if(oInMatchStore.CanBuyUpgrade(m_oTowerSelection.iUpgradeCost))
			{
				m_oPrice.color = m_cPurple;
				m_oElementImage.BaseTexture = m_oTowerSelection.texUpgradeButton;
				if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State == InGameTutorial.eTutorialState.TOWER_UPGRADE)
				{
					if(GetComponent<Animation>() != null)
					{
						StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(),m_ksButtonScale));
					}
				}
			}
			else
			{
				m_oPrice.color = m_cGray;
				m_oElementImage.BaseTexture = m_oTowerSelection.texDisabledUpgradeButton;
			}
			if(LevelsManager.Instance.GetCurrentLevel() == 0 && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.TOWER_UPGRADE)
			{
				if(GetComponent<Animation>() != null)
				{
					StopAllCoroutines();
				}
			}
			iPrice = m_oTowerSelection.iUpgradeCost;
		}
		// Concatenating with an empty string turns the integer price into label text.
		m_oPrice.text = string.Empty + iPrice;
	}
	#endregion
	
}
