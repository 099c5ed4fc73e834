using System.Collections;
using System;
using UnityEngine;

public class StartMenu : MonoBehaviour {

	private const string m_ksUnusedSlotsTitle = "ADV_OPS";
	private const string m_ksUnusedSlotsMessage = "ADV_UNUSED_TOWER_SLOTS";
	private const string m_ksMenuLevel = "MenuLevel";

	private const string m_ksButtonIn = "GUI_Button_In";
	private const string m_ksButtonOut = "GUI_Button_Out";

	private const string m_ksTowersIn = "GUI_ST_Towers_In";
	private const string m_ksTowersOut = "GUI_ST_Towers_Out";

	private const string m_ksPowerUpsIn = "GUI_ST_PowerUp_In";
	private const string m_ksPowerUpsOut = "GUI_ST_PowerUp_Out";

	private const float m_kfMinDelay = 0.0f;
	private const float m_kfMaxDelay = 0.5f;
	private const float m_kfInOutAnimLength = 0.6f;

	[SerializeField] private AdviceManager m_oAdviceManager;

	[SerializeField] private sGUICanvas m_oStartInterfaceGUI;
	[SerializeField] private BackgroundInGame m_oBackgroundInGame;

	[SerializeField] private GameObject m_oTowersPopUp;
	[SerializeField] private GameObject m_oPowerUpPopUp;
	[SerializeField] private LevelLoader m_oLevelLoader;
	[SerializeField] private sGUIButton m_oWikiButton;
	[SerializeField] private GameObject[] m_aoButtons;
	[SerializeField] private Zoom m_oZoom;
	[SerializeField] private GameObject m_oBack;
	[SerializeField] private bool m_bAmazon;

	// Menús emergentes
	private StartTowerMenu m_oStartTowerMenu;
	private StartPowerUpMenu m_oStartPowerUpMenu;

	// Quita todos los toques del menú para que luego se cierren
	public event Action OnHideStartMenu;

	private bool m_bIgnoreHide = false;

	private bool m_bAnimating;

	// Use this for initialization
	void Start () 
	{
		m_oStartTowerMenu = gameObject.GetComponent<StartTowerMenu>();
		m_oStartPowerUpMenu = gameObject.GetComponent<StartPowerUpMenu>();
		m_oStartInterfaceGUI.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		GameManager.Instance.OnRestartMatch += RestartMatch;
	}

	void OnDisable()
	{
		// During teardown the GameManager may already be gone.
		if(GameManager.IsAvailable) GameManager.Instance.OnRestartMatch -= RestartMatch;
	}

	void RestartMatch()
	{
		m_oZoom.RestoreZoomValues();
	}

	public void CheckSlotTowersForStart()
	{
		// Si tengo torres en un slot y quedan torres libres en el inventario.....
		if(m_oStartTowerMenu.GetNumExtraSlots() > 0 && m_oStartTowerMenu.GetNumExtraSlots() != m_oStartTowerMenu.GetNumExtraTowers() && Singleton<LevelsManager>.Instance.GetNumAvailableTowers() > 0)
		{
			// Preguntamos que si lo que quieren hacer con las torres colocables...guardar, colocar en menú,...
			Singleton<StoreManager>.Instance.m_oMainStore.Hide();
			// "Yes" goes on to the zoom, and "No" shows the store that was hidden before asking.
			m_oAdviceManager.ShowAdviceYN(Language.Get(m_ksUnusedSlotsTitle), Language.Get(m_ksUnusedSlotsMessage), Zoom, RestoreMainStore);
		}
		else
		{
			Zoom();
		}
	}

	void RestoreMainStore()
	{
		Singleton<StoreManager>.Instance.m_oMainStore.Show();
	}

	void Zoom()
	{
		// Start and end transitions are ignored while one is running. Activate or Deactivate
		// clears the flag after m_kfInOutAnimLength.
		if(m_bAnimating) return;

		// Escondo la tienda en caso de seguir viéndose, oculto el botón
		if(Singleton<StoreManager>.Instance.m_oMainStore.IsButtonActive())
		{
			Singleton<StoreManager>.Instance.m_oMainStore.Hide();
		}

		// The background is not hidden here, because StartBackgroundZoomingOutAnim hides it once
		// the out animations have had 0.6 s.
		Hide(false, false);
		StartCoroutine(Wait(m_kfInOutAnimLength, StartBackgroundZoomingOutAnim));

		// Aseguramos el no recibir más input, pues se debe de quedar solo la pantalla de transición
		m_bIgnoreHide = true;
	}

	public void GoToWiki()
	{
		if(m_bAnimating) return;

		Hide(true, true);
		StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.WikiButtonPressed));
	}

	void StartBackgroundZoomingOutAnim()
	{
		m_oBackgroundInGame.Hide();
		GameManager.Instance.Zoom();
	}


	public void Show()
	{
		Show(true, true);
	}

	public void Show(bool bTowerSelection)
	{
		Show(bTowerSelection, true);
	}

	public void Show(bool bTowerSelection, bool bPUSelection)
	{
		m_bAnimating = true;

		// Sacamos cámara y mostramos interfaz
		m_oZoom.InitCameraPos();
		m_oStartInterfaceGUI.gameObject.SetActive(true);

		// En caso de estar en negro, lo iluminamos digamos
		if(m_oBackgroundInGame.IsBlack())
		{
			m_oBackgroundInGame.ShowFromBlack();
		}
		else
		{
			m_oBackgroundInGame.Show();
		}

		// Torre
		if(bTowerSelection)
		{
			m_oStartTowerMenu.Show();
			StartCoroutine(WaitAndPlayAnim(m_kfMaxDelay, m_oTowersPopUp, m_ksTowersIn, false));
		}

		// Power Ups, se mostrará si hay PowerUps disponibles
		if(bPUSelection && Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() != 0)
		{
			m_oStartPowerUpMenu.Show();
			StartCoroutine(WaitAndPlayAnim(m_kfMaxDelay, m_oPowerUpPopUp, m_ksPowerUpsIn, false));
		}

		// Zoom
		m_oZoom.InstantZoomIn();

		// Botones
		for(int i=0; i<m_aoButtons.Length;++i)
		{
			// The back button is shown only when m_bAmazon is set.
			if(!m_bAmazon && m_aoButtons[i]==m_oBack)
			{
				m_aoButtons[i].SetActive(false);
			}
			else
			{
				// Each button is hidden first and then appears after a random 0 to 0.5 s delay, so
				// they pop in staggered.
				StartCoroutine(WaitAndPlayAnim(UnityEngine.Random.Range(m_kfMinDelay, m_kfMaxDelay), m_aoButtons[i], m_ksButtonIn, true));
			}
		}

		StartCoroutine(Wait(m_kfInOutAnimLength, Activate));
	}

	public void Hide()
	{
		Hide(true, false);
	}

	private void Hide(bool bZoomHide, bool bToBlack)
	{
		if(bZoomHide)
		{
			if(bToBlack)
			{
				m_oBackgroundInGame.HideToBlack();
			}
			else
			{
				m_oBackgroundInGame.Hide();
			}
		}

		m_bAnimating = true;

		// Se deshabilitan botones y tal desactivando todos los triggers. Lo de los botones tarda unos cuantos frames en enterarse dicen al parecer y eso
		// provoca que se quede el botón ocupado y no se pueda andar yendo para atrás a lo largo de la app.
		if(OnHideStartMenu != null)
			OnHideStartMenu();
		// Ventana de las torres
		StartCoroutine(WaitAndPlayAnim(m_kfMinDelay, m_oTowersPopUp, m_ksTowersOut, false));
		// Menú de Power Ups
		if(m_oStartPowerUpMenu.IsActive())
			StartCoroutine(WaitAndPlayAnim(m_kfMinDelay, m_oPowerUpPopUp, m_ksPowerUpsOut, false));
		// Primer bucle de animación, guardamos
		for(int i=0; i<m_aoButtons.Length;++i)
		{
			if(!m_bAmazon && m_aoButtons[i]==m_oBack)
			{
				m_aoButtons[i].SetActive(false);
			}
			else
			{
				StartCoroutine(WaitAndPlayAnim(m_kfMinDelay, m_aoButtons[i], m_ksButtonOut, false));
			}
		}
		
		StartCoroutine(Wait(m_kfInOutAnimLength, Deactivate));
	}

	IEnumerator Wait(float fTime,  Action OnAfterWait)
	{
		yield return new WaitForSeconds(fTime);
		OnAfterWait();
	}

	IEnumerator WaitAndPlayAnim(float fTime,  GameObject obj, string sAnim, bool bHideAtStart)
	{
		if(bHideAtStart) obj.SetActive(false);
		// With no delay the object is activated in the same frame the coroutine starts.
		if(fTime > 0.0f) yield return new WaitForSeconds(fTime);
		obj.SetActive(true);
		// Objects without an Animation or without that clip are only activated.
		if(obj.GetComponent<Animation>()!=null && obj.GetComponent<Animation>().GetClip(sAnim)!=null)
		{
			obj.GetComponent<Animation>().Play(sAnim);
		}
	}


	private void Activate()
	{
		m_bAnimating = false;
	}

	private void Deactivate()
	{
		m_bAnimating = false;
		// The canvas is disabled only after the out animations have had time to play.
		m_oStartInterfaceGUI.gameObject.SetActive(false);
	}

	public bool IgnoreHide
	{
		get
		{
			return m_bIgnoreHide;
		}
		set
		{
			if(value != m_bIgnoreHide)
			{
				m_bIgnoreHide = value;
			}
		}
	}

	public bool Animating
	{
		get
		{
			return m_bAnimating;
		}
	}
}
