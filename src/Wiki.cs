/*
 * Drives an in-game encyclopedia screen that shows towers, enemies and power-ups as buttons on a
 * slice-based wheel, and shows an advice panel for the entry the player taps. ShowWiki opens the
 * GUI, refreshes each button's locked or available frame from PlayerPrefs and starts the wheel's
 * in-animation; ActivateWiki later marks it ready. The Selected handlers act on the button hit by
 * the GUI root's ray, record one selection while clearing the other two, and arm m_bWaitingMouseUp
 * so that Update calls ShowSelectedAdvice on release. Back buttons call HideWiki and, after the
 * out-animation delay, open the menu recorded in m_eWikiOrigins.
 */
using UnityEngine;
using System.Collections;
public class Wiki : MonoBehaviour 
{	
    #region TowerWiki Class
    /// <summary>
    /// Inspector data for one tower entry; its m_eTowerType, cast to int, is matched against the
    /// tapped button's WikiData ID, and m_oButtonSprite switches between that WikiData's locked and
    /// available frames.
    /// </summary>
    [System.Serializable]
    public class TowerWiki
    {
        public TowerXMLManager.eTowerType m_eTowerType;
        public string m_sTowerName;
        public string m_sTowerDescription;
        public int m_iObloTexture;
        public TPSprite m_oButtonSprite;
        public WikiData m_oButtonWikiData;


        public float[] m_afUpgradeImageScale;

    }
    #endregion

    #region EnemyWiki

    /// <summary>
    /// Found by comparing m_iEnemyID with the tapped button's WikiData ID, then passed whole to the
    /// advice manager.
    /// </summary>
    [System.Serializable]
    public class EnemyWiki
    {
        public int m_iEnemyID;
        public string m_sEnemyName;
        public string m_sEnemyDescription;
        public string m_sEnemyType;
        public int m_iEnemyEnergy;
        public int m_iEnemyDamage;
        public float m_fEnemyBarrier;
        public float m_fEnemySpeed;
        public int m_iEnemyImage;
        public TPSprite m_oButtonSprite;
        public WikiData m_oButtonWikiData;

        public int[] m_aiSuggestedTowersImageID;
    }
    #endregion

    #region PowerUp Wiki
    [System.Serializable]
    public class PowerUpWiki
    {
        public string m_sPowerUpName;
        public string m_sPowerUpDescription;
        public int m_iPowerUpTexture;
        /// <summary>
        /// Filled from PowerUpManager in ShowSelectedAdvice just before the advice is shown, so any
        /// serialized value is overwritten.
        /// </summary>
        [HideInInspector]
        public int m_iPowerUpFuelCost;
        public PowerUpManager.ePowerUpType m_ePUType;
        public TPSprite m_oButtonSprite;
        public WikiData m_oButtonWikiData;
    }
    #endregion
    
    private const string m_ksButtonIn = "GUI_Button_In";
	private const string m_ksButtonOut = "GUI_Button_Out";

	private const string m_ksSlicesIn = "GUI_LM_In";
	private const string m_ksSlicesOut = "GUI_LM_Out";
	/// <summary>
	/// Seconds waited before each delayed step: marking the wiki ready, disabling the GUI, and
	/// opening the previous menu.
	/// </summary>
	private const float m_kfInOutAnimLength = 0.6f;

    private const float mk_fMaxTouchWidtForCloseMenu = 0.93f;
    private const float mk_fMinTouchWidthForCloseMenu = 0.07f;
    private const float mk_fMaxTouchHeightForCloseMenu = 0.7f;

    //this statics are for load the max values
    public static float m_kfMaxDamageBarrier = 10f;
    public static float m_kfMaxSpeed = 0.42f;

    public static float m_kfMaxFrequency = 2.5f;
    public static float m_kfMaxRadius = 1.8f;    
    
	[SerializeField]
	private WikiMenuSliceManager m_oSliceManager;
	
	[SerializeField]
	private TowerWiki[] m_aoTowersWiki;

	[SerializeField]
	private GameObject m_oIceBeansBuy;

	[SerializeField]
	private GameObject m_oLaserBeansBuy;

	[SerializeField]
	private EnemyWiki[] m_aoEnemiesWiki;
    
    [SerializeField]
    private PowerUpWiki[] m_aoPowerUpWiki;
	
	private sGUIRoot m_oGuiRoot;
	private AdviceManager m_oAdviceManager;

	[SerializeField]
	private GameObject m_oWikiGUI;

	[SerializeField]
	private GameObject m_oWikiWheel;

	[SerializeField]
	private GameObject m_oWikiBack;

    [SerializeField]
    private Texture m_oDarkDot;

    [SerializeField]
    private Texture m_oLightDot;

    [SerializeField]
    private BackgroundCave m_oBackgroundCave;

    [SerializeField]
    private Horns m_oHorns;
		
	/// <summary>
	/// PlayerPrefs key prefixes; power-up and enemy keys append the numeric WikiData ID, while the
	/// tower key appends the eTowerType member name.
	/// </summary>
	private const string m_ksPUSave = "PowerUp_";
	private const string m_ksEnemy = "Enemy_";
	private const string m_ksTower = "TS_";
    private const string m_ksButtonUp = "GUI_Button_Up";

    [SerializeField]
    private bool m_bAmazon;

    //Origen donde aparece el Wiki. Cuando utilicemos el botton de back, dependiendo del origen acabaremos
    //en un sitio u otro. Reseteamos el origen cuando llamamos a RealBackButton() ó BackButton();
    WikiOrigins m_eWikiOrigins;

	/// <summary>
	/// -1 means nothing selected. Enemy and power-up selections are array indices, but
	/// m_iSelectedTower holds the tower's WikiData ID; the matching array index is kept in
	/// m_iCurrentTowerIndex.
	/// </summary>
	private int m_iSelectedEnemy = -1;
	private int m_iSelectedTower = -1;
    private int m_iSelectedPowerUp = -1;
    /// <summary>
    /// Snapshot written by SavePreviousSelected and read back by RestorePreviousSelected.
    /// </summary>
    private int m_iPreviousSelectedEnemy = -1;
    private int m_iPreviousSelectedTower = -1;
    private int m_iPreviousSelectedPowerUp = -1;

	private int m_iCurrentTowerIndex;

	/// <summary>
	/// Set by the slice manager's events; while true, button taps are ignored and BackButtonPressed
	/// does nothing.
	/// </summary>
	private bool m_bMovingSlice;

    private bool m_bAnimating = false;

	/// <summary>
	/// m_bWaitingMouseUp is armed by a selection so advice appears on release; m_bWaitingMouseDown
	/// blocks BackButtonPressed until Update sees the next press.
	/// </summary>
	bool m_bWaitingMouseUp = false;
	bool m_bWaitingMouseDown = false;

	/// <summary>
	/// m_bIsActive is true from ShowWiki until HideWiki; m_bIsReady turns true only in
	/// ActivateWiki.
	/// </summary>
	private bool m_bIsActive;
	private bool m_bIsReady;

	void Start()
	{
		// Both components must sit on this GameObject, because HideWikiAdvice and the Selected
		// handlers dereference them.
		m_oGuiRoot = gameObject.GetComponent<sGUIRoot>();
		m_oAdviceManager = gameObject.GetComponent<AdviceManager>();
				
		// Hides the GUI at startup, so the wiki appears only through ShowWiki.
		DeactivateWiki();

		InstantiateTowerXMLManager();
	}

	void Update()
	{
		if(m_bIsActive)
		{
			// Esperando a que se suelte el mouse
			if(m_bWaitingMouseUp && Input.GetButtonUp("Fire1"))
			{
				ShowSelectedAdvice();
			}
			// Esperando a que se apriete el mouse después de mostrar advice
			else if(m_bWaitingMouseDown && Input.GetButtonDown("Fire1"))
			{
				m_bWaitingMouseDown = false;
			}
			
			// Besides the timed call from ShowWiki, readiness is also set once the wheel clip
			// stops playing, whichever happens first.
			if(!m_bIsReady && !m_oWikiWheel.GetComponent<Animation>().isPlaying)
				ActivateWiki();
		}
	}
	
	public void OnEnable()
	{
		// Removing a newly built delegate in OnDisable works because delegates for the same method
		// and target compare equal.
		m_oSliceManager.OnStartMovingSlices += new MenuSliceManager.MenuSliceEvent(StartMovingSlices);
		m_oSliceManager.OnStopMovingSlices += new MenuSliceManager.MenuSliceEvent(StopMovingSlices);
	}
	
	public void OnDisable()
	{
		m_oSliceManager.OnStartMovingSlices -= new MenuSliceManager.MenuSliceEvent(StartMovingSlices);
		m_oSliceManager.OnStopMovingSlices -= new MenuSliceManager.MenuSliceEvent(StopMovingSlices);
	}
	
	private void StartMovingSlices()
	{
		// Dragging the wheel drops any shown advice and selection, and blocks Back until the next
		// press.
		HideWikiAdvice();
		m_bMovingSlice = true;
		m_bWaitingMouseDown = true;
	}
	
	private void StopMovingSlices()
	{
		m_bMovingSlice = false;
	}

	public void ShowWiki()
	{
		m_oWikiGUI.SetActive(true);

		m_bAnimating = true;

		m_oSliceManager.Activate(true);
		m_bMovingSlice = false;

        // Without m_bAmazon the back button object stays hidden; with it, the object's
        // in-animation is played.
        if (!m_bAmazon)
        {
            m_oWikiBack.SetActive(false);
        }
        else
        {
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oWikiBack.GetComponent<Animation>(), m_ksButtonIn, true));
        }
        HideWikiAdvice();

		// Frames are refreshed on every open because the unlock state is read from PlayerPrefs
		// each time.
		SetupWikiButtons();

        m_oHorns.Show();

        m_oBackgroundCave.Show();
        
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oWikiWheel.GetComponent<Animation>(), m_ksSlicesIn, true));
		StartCoroutine(Wait(m_kfInOutAnimLength, ActivateWiki));

		m_iSelectedEnemy = -1;
		ResetSelectedTower();
		m_iSelectedPowerUp = -1;

		m_bWaitingMouseUp = false;
		// Starting with this flag set means BackButtonPressed does nothing until Update sees a
		// Fire1 press after opening.
		m_bWaitingMouseDown = true;

		m_bIsActive = true;
		m_bIsReady = false;
	}
	
	public bool IsActive()
	{
		// Reads the GUI object's state, not m_bIsActive, so it stays true during the out-animation
		// until DeactivateWiki runs.
		return m_oWikiGUI.activeInHierarchy;
	}

	private void ActivateWiki()
	{
        StoreManager.Instance.m_oMainStore.Show();

        m_bAnimating = false;
		m_bIsReady = true;
	}

	public void HideWiki()
	{
        m_oBackgroundCave.Hide();

        m_oHorns.Hide();

        StoreManager.Instance.m_oMainStore.Hide();

        if (!m_bAmazon)
        {
            m_oWikiBack.SetActive(false);
        }
        else
        {
            m_oWikiBack.GetComponent<Animation>().Play(m_ksButtonOut);
        }
        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(m_oWikiWheel.GetComponent<Animation>(), m_ksSlicesOut, true));
		
		m_oSliceManager.Deactivate();
		m_bMovingSlice = false;

		// Clearing this stops Update from showing advice or re-running ActivateWiki during the
		// out-animation.
		m_bIsActive = false;

		HideWikiAdvice();
		StartCoroutine(Wait(m_kfInOutAnimLength, DeactivateWiki));
	}

	private void DeactivateWiki()
	{
		m_oWikiGUI.SetActive(false);
	}

	/// <summary>
	/// WaitForSeconds counts scaled game time, and the callback runs once the delay ends.
	/// </summary>
	private IEnumerator Wait(float fTime, System.Action OnAfterWait)
	{
		yield return new WaitForSeconds(fTime);
		OnAfterWait.Invoke();
	}

	public void ShowSelectedAdvice()
	{
		// Each branch sets m_bWaitingMouseDown, so Back waits for another press after advice
		// appears.
		if(m_iSelectedEnemy != -1)
		{
			m_oAdviceManager.ShowAdviceEnemy(m_aoEnemiesWiki[m_iSelectedEnemy], null);
			m_bWaitingMouseDown = true;
		}
		else if(m_iSelectedTower != -1)
		{
            // Uses m_iCurrentTowerIndex, the array slot found in SelectedTower, because
            // m_iSelectedTower stores the tower ID.
            m_oAdviceManager.ShowAdviceTower(m_aoTowersWiki[m_iCurrentTowerIndex], null, true);
            m_bWaitingMouseDown = true;
		}
		else if(m_iSelectedPowerUp != -1)
		{
            m_aoPowerUpWiki[m_iSelectedPowerUp].m_iPowerUpFuelCost = PowerUpManager.Instance.GetPowerUpPrice((int)m_aoPowerUpWiki[m_iSelectedPowerUp].m_ePUType);
            m_oAdviceManager.ShowAdvicePowerUp(m_aoPowerUpWiki[m_iSelectedPowerUp], null);
			m_bWaitingMouseDown = true;
		}
		
		// Cleared even when nothing is selected, so one release fires at most one advice.
		m_bWaitingMouseUp = false;
	}

	public int GetSelectedPowerUpType()
	{
		if(m_iSelectedPowerUp != -1)
			return (int)m_aoPowerUpWiki[m_iSelectedPowerUp].m_ePUType;
		else
			return -1;
	}

	public void SetupWikiButtons()
	{
		//Setup de las torres
		for(int i = 0; i < m_aoTowersWiki.Length; i++)
		{
            // Enum-to-string concatenation uses the eTowerType member name, and a missing key
            // reads as state 2.
            TowerXMLManager.eTowerState eTowerState = (TowerXMLManager.eTowerState)PlayerPrefs.GetInt(m_ksTower + (TowerXMLManager.eTowerType)m_aoTowersWiki[i].m_oButtonWikiData.ID, 2);
			// Any state other than BUY shows the locked frame unless m_bUnlockAll is set.
			if(!GameManager.m_bUnlockAll && eTowerState != TowerXMLManager.eTowerState.BUY)
			{
				m_aoTowersWiki[i].m_oButtonSprite.showFrame(m_aoTowersWiki[i].m_oButtonWikiData.LockedTexture);
				if(m_aoTowersWiki[i].m_eTowerType == TowerXMLManager.eTowerType.STOP)
				{
					// For STOP and LASER in NOTBUY state the matching buy object is switched on;
					// the else branch switches it off again once the tower is available.
					if(!m_oIceBeansBuy.activeInHierarchy && eTowerState == TowerXMLManager.eTowerState.NOTBUY)
						m_oIceBeansBuy.SetActive(true);
				}
				else if(m_aoTowersWiki[i].m_eTowerType == TowerXMLManager.eTowerType.LASER)
				{
					if(!m_oLaserBeansBuy.activeInHierarchy && eTowerState == TowerXMLManager.eTowerState.NOTBUY)
						m_oLaserBeansBuy.SetActive(true);
				}
			}
			else
			{
				m_aoTowersWiki[i].m_oButtonSprite.showFrame(m_aoTowersWiki[i].m_oButtonWikiData.AvailableTexture);
				if(m_aoTowersWiki[i].m_eTowerType == TowerXMLManager.eTowerType.STOP)
				{
					if(m_oIceBeansBuy.activeInHierarchy)
						m_oIceBeansBuy.SetActive(false);
				}
				else if(m_aoTowersWiki[i].m_eTowerType == TowerXMLManager.eTowerType.LASER)
				{
					if(m_oLaserBeansBuy.activeInHierarchy)
						m_oLaserBeansBuy.SetActive(false);
				}
			}
		}
		
		//Setup de los power ups
		for(int i = 0; i < m_aoPowerUpWiki.Length; i++)
		{
			// A missing key reads as 0, so power-ups and enemies count as locked until a non-zero
			// value is stored under their ID.
			if(!GameManager.m_bUnlockAll && PlayerPrefs.GetInt(m_ksPUSave + m_aoPowerUpWiki[i].m_oButtonWikiData.ID, 0) == 0)
			{
				m_aoPowerUpWiki[i].m_oButtonSprite.showFrame(m_aoPowerUpWiki[i].m_oButtonWikiData.LockedTexture);
			}
			else
			{
				m_aoPowerUpWiki[i].m_oButtonSprite.showFrame(m_aoPowerUpWiki[i].m_oButtonWikiData.AvailableTexture);
			}
		}
		
		//Setup de los enemigos
		for(int i = 0; i < m_aoEnemiesWiki.Length; i++)
		{
			if(!GameManager.m_bUnlockAll && PlayerPrefs.GetInt(m_ksEnemy + m_aoEnemiesWiki[i].m_oButtonWikiData.ID, 0) == 0)
			{
				m_aoEnemiesWiki[i].m_oButtonSprite.showFrame(m_aoEnemiesWiki[i].m_oButtonWikiData.LockedTexture);
			}
			else
			{
				m_aoEnemiesWiki[i].m_oButtonSprite.showFrame(m_aoEnemiesWiki[i].m_oButtonWikiData.AvailableTexture);
			}
		}
	}
		
	private void HideWikiAdvice()
	{
		// Clears all three selections, but m_iCurrentTowerIndex is left as it was.
		m_oAdviceManager.DiscardAdvice();
		m_iSelectedEnemy = -1;
		ResetSelectedTower();
		m_iSelectedPowerUp = -1;
	}

	
	private void InstantiateTowerXMLManager()
	{
		// Adds a TowerXMLManager object only when none with that name is found; SelectedTower
		// relies on TowerXMLManager.Instance.
		if (GameObject.Find("TowerXMLManager") == null)
		{
			GameObject oTowerXMLManager = new GameObject("TowerXMLManager");
			oTowerXMLManager.AddComponent<TowerXMLManager>();
		}
	}

	public void SelectedPowerUp(int iPowerUpType)
	{
        // Ignored while dragging or when no button was hit; the argument is replaced by the hit
        // button's WikiData ID.
        if (m_bMovingSlice || m_oGuiRoot.m_oButtonHitByRay == null)
            return;

        WikiData oWikiData = m_oGuiRoot.m_oButtonHitByRay.GetComponent<WikiData>();
        iPowerUpType = oWikiData.ID;

        // && binds tighter than ||, so this returns if the power-up is locked, or if it is already
        // the one selected.
        if (!GameManager.m_bUnlockAll && PlayerPrefs.GetInt(m_ksPUSave + iPowerUpType, 0) == 0 || m_iSelectedPowerUp != -1 && m_aoPowerUpWiki[m_iSelectedPowerUp].m_oButtonWikiData.ID == iPowerUpType)
            return;
		
		HideWikiAdvice();
		
		m_iSelectedEnemy = -1;
		ResetSelectedTower();
		
		
		// Without a break, the last entry with a matching ID wins; if none match, the selection
		// stays -1 and no advice shows.
		for(int i = 0; i < m_aoPowerUpWiki.Length; i++)
		{
			if(iPowerUpType == m_aoPowerUpWiki[i].m_oButtonWikiData.ID)
				m_iSelectedPowerUp = i;					
		}
		
		m_bWaitingMouseUp = true;
	}

	public void SelectedEnemy(int iEnemyIndex)
	{
        if (m_bMovingSlice || m_oGuiRoot.m_oButtonHitByRay == null)
            return;

        WikiData oWikiData = m_oGuiRoot.m_oButtonHitByRay.GetComponent<WikiData>();
		
		if(!GameManager.m_bUnlockAll && PlayerPrefs.GetInt(m_ksEnemy + oWikiData.ID, 0) == 0)
			return;

		// The argument is discarded and the array slot is looked up instead, e.g. an entry with
		// enemy ID 5 at slot 2 yields 2.
		iEnemyIndex = -1;
		// Busco el index del EnemyWiki
		for(int i = 0; i < m_aoEnemiesWiki.Length; i++)
		{
			if(m_aoEnemiesWiki[i].m_iEnemyID == oWikiData.ID)
				iEnemyIndex = i;
		}
		
		// Tapping the enemy already shown returns before the advice is discarded, so it stays on
		// screen.
		if(m_iSelectedEnemy == iEnemyIndex)
		    return;
		
		HideWikiAdvice();
		
		if(iEnemyIndex == -1)
		{
			Debug.LogError("Enemy ID not found in Wiki!! ID = " + oWikiData.ID);
			return;
		}
		m_iSelectedEnemy = iEnemyIndex;
		ResetSelectedTower();		
		m_iSelectedPowerUp = -1;

		m_bWaitingMouseUp = true;
	}

	public void ResetSelectedTower()
	{
		m_iSelectedTower = -1;
	}

    public void ResetSelectedItem()
    {
        m_iSelectedEnemy = -1;
        ResetSelectedTower();
        m_iSelectedPowerUp = -1;
    }

    /// <summary>
    /// m_iCurrentTowerIndex is not part of this snapshot.
    /// </summary>
    public void SavePreviousSelected()
    {
        m_iPreviousSelectedEnemy = m_iSelectedEnemy;
        m_iPreviousSelectedPowerUp = m_iSelectedPowerUp;
        m_iPreviousSelectedTower = m_iSelectedTower;
    }

    public void RestorePreviousSelected()
    {
        m_iSelectedTower = m_iPreviousSelectedTower;
        m_iSelectedPowerUp = m_iPreviousSelectedPowerUp;
        m_iSelectedEnemy = m_iPreviousSelectedEnemy;
    }


	/// <summary>
	/// Linear search by enemy ID; returns the first match, or null when absent.
	/// </summary>
	public EnemyWiki GetEnemyWiki(int iType)
	{
		for(int i = 0; i < m_aoEnemiesWiki.Length; i++)
			if(m_aoEnemiesWiki[i].m_iEnemyID == iType)
				return m_aoEnemiesWiki[i];
		
		return null;
	}
	
	public void SelectedTower(int iTowerIndex)
	{
        if (m_bMovingSlice || m_oGuiRoot.m_oButtonHitByRay == null)
            return;

        WikiData oWikiData = m_oGuiRoot.m_oButtonHitByRay.GetComponent<WikiData>();
        iTowerIndex = oWikiData.ID;

		TowerXMLManager.eTowerState eState = TowerXMLManager.Instance.GetTowerState(iTowerIndex);
		//Si la ubicacion del oWikiData coincide con m_iCurrentTowerIndex no volvemos a comprobar el boton que se ha pulsado y el tutorial se rompe
		if ((!GameManager.m_bUnlockAll && eState == TowerXMLManager.eTowerState.LOCKED) || m_iSelectedTower == iTowerIndex)
            return;

		//Si el juego no esta desbloqueado y se pulsa un boton de torre de ice o de laser en el que no se ha visto el advice, este no 
		//nos lleva al advice de las torres, nos lleva a la tienda.
		if(!GameManager.m_bUnlockAll)
		{
			// IDs 3 and 7 in NOTBUY state send the tap to the tower store, and the current
			// selection and advice are kept.
			if(iTowerIndex == 3 || iTowerIndex == 7)
			{
				if (eState == TowerXMLManager.eTowerState.NOTBUY)
				{
					StoreManager.Instance.m_oTowerStore.TowerButtonPressedOfType(iTowerIndex);
					return;
				}
			}
		}
		
		HideWikiAdvice();

		// The array slot can differ from the ID, e.g. type 7 at slot 4 gives m_iCurrentTowerIndex
		// 4 while m_iSelectedTower becomes 7.
		m_iCurrentTowerIndex = -1;
		
		for(int i = 0; i < m_aoTowersWiki.Length; i++)
		{
			if((int)m_aoTowersWiki[i].m_eTowerType == oWikiData.ID)
				m_iCurrentTowerIndex = i;
		}
		
		
		// Advice and selection were already cleared above, so a missing tower leaves nothing
		// selected.
		if(m_iCurrentTowerIndex == -1)
		{
			Debug.LogError("Tower not found in wiki!!");
			return;
		}
		
		m_iSelectedEnemy = -1;
		m_iSelectedTower = iTowerIndex;
		
		m_iSelectedPowerUp = -1;
		
		m_bWaitingMouseUp = true;
	}

	/// <summary>
	/// Returns the first entry whose tower type, as int, equals iType, or null.
	/// </summary>
	public TowerWiki GetTowerWiki(int iType)
	{
		for(int i = 0; i < m_aoTowersWiki.Length; i++)
			if((int)m_aoTowersWiki[i].m_eTowerType == iType)
				return m_aoTowersWiki[i];
		
		return null;
	}
    

    #region Getters and Setters Methods

    /// <summary>
    /// Each back handler reads the origin once and then resets it to NO_ORIGIN.
    /// </summary>
    public void ChangeWikiOriginsFromLevelMenu()
    {
        m_eWikiOrigins = WikiOrigins.FROM_LEVEL_MENU;
    }

    public void ChangeWikiOriginsFromPause()
    {
        m_eWikiOrigins = WikiOrigins.FROM_PAUSE;
    }

    public void ChangeWikiOriginsFromStartMenu()
    {
        m_eWikiOrigins = WikiOrigins.FROM_START_MENU;
    }

    public bool IsMovingSlice
    {
        get { return m_bMovingSlice; }
    }

    public bool Animating
    {
        get { return m_bAnimating; }
    }

    /// <summary>
    /// Same routing as BackButtonPressed but without its guards or button animation, so it closes
    /// even mid-drag or while animating.
    /// </summary>
    public void RealBackButtonPressed()
    {
        HideWiki();

        switch (m_eWikiOrigins)
        {
            case WikiOrigins.FROM_LEVEL_MENU:
                // The previous menu opens only after the same delay that DeactivateWiki waits for.
                StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.LevelMenu));
                m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
                break;

            case WikiOrigins.FROM_PAUSE:
                StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.PauseMenu));
                m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
                break;

            case WikiOrigins.FROM_START_MENU:
                StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.StartMenu));
                m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
                break;
	        
            case WikiOrigins.NO_ORIGIN:
                break;

            default:
                break;
        }
    }

    #endregion


    public void BackButtonPressed()
	{
        // Blocked while dragging, while waiting for a press after opening or after advice appears,
        // and until ActivateWiki clears m_bAnimating.
        if (m_bMovingSlice || m_bWaitingMouseDown || m_bAnimating)
            return;

        HideWiki();

		switch (m_eWikiOrigins)
		{ 
			case WikiOrigins.FROM_LEVEL_MENU:
				StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.LevelMenu));
				m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
				break;
			
			case WikiOrigins.FROM_PAUSE:
				StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.PauseMenu));
				m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
				break;

			case WikiOrigins.FROM_START_MENU:
				StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.StartMenu));
				m_eWikiOrigins = WikiOrigins.NO_ORIGIN;
				break;
				
			case WikiOrigins.NO_ORIGIN:
				break;

			default:
				break;
		}
		
		// The press clip plays only when the back object has an Animation that holds it.
		if(m_oWikiBack.gameObject.GetComponent<Animation>() != null && m_oWikiBack.gameObject.GetComponent<Animation>().GetClip(m_ksButtonUp) != null)
			m_oWikiBack.GetComponent<Animation>().Play(m_ksButtonUp);		
    }
}
