/*
 * Runs the title screen. Show and Hide animate the logo and buttons in and out, with m_bAnimating
 * blocking input for the transition time. The navigation methods hide the menu and call
 * MenuManager once that time has passed. Awake also starts the Facebook SDK unless m_bAmazon is
 * set. The Facebook and Twitter buttons play a press clip, then, after the same delay, either log
 * in or open the service's page.
 */
using UnityEngine;
using System.Collections;
using Facebook;

public class MainMenu : MonoBehaviour 
{
	private const string m_ksButtonIn = "GUI_Button_In";
	private const string m_ksButtonUp = "GUI_Button_Up";
	private const string m_ksButtonOut = "GUI_Button_Out";
	private const string m_ksLogoIn = "GUI_MM_Logo_In";
	private const string m_ksLogoOut = "GUI_MM_Logo_Out";
	private const float m_kfMinDelay = 0.0f;
	private const float m_kfMaxDelay = 0.5f;
	private const float m_kfInOutAnimLength = 0.6f;

	[SerializeField]
	private GameObject m_oMainMenu;
	[SerializeField]
	private AdviceManager m_oAdviceManager;
	[SerializeField]
	private MonsterFace m_oMonsterFace;
	[SerializeField]
	private GameObject m_oLogo;
	[SerializeField]
	private GameObject [] m_aoButtons;
	[SerializeField]
	private GameObject[] m_aoButtonsStandalone;
	[SerializeField]
	private GameObject[] m_aoButtonsiOS;
	[SerializeField]
	private OptionGUI m_oOptions;
	[SerializeField]
	private GameObject m_oFBButton;
	[SerializeField]
	private GameObject m_oTwitterButton;
	[SerializeField]
	private GameObject m_oCreditsButton;
	[SerializeField]
	private Credits m_oCredits;
	[SerializeField]
	private bool m_bAmazon;

	/// <summary>
	/// True from Show or Hide until Activate or Deactivate runs; every button handler returns early
	/// while it is set.
	/// </summary>
	private bool m_bAnimating;



	public void Awake()
	{
		m_oMainMenu.SetActive(false);

		// Skipped when the SDK is already initialized or when m_bAmazon is set.
		if (!FB.IsInitialized && !m_bAmazon)
		{
			// Initialize the Facebook SDK
			FB.Init(OnInitComplete, OnHideUnity, null);
		}
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}


	public void Update()
	{
	}


	/// <summary>
	/// Asks a yes/no question; yes quits the application and no does nothing.
	/// </summary>
	void CheckExit()
	{
		m_oAdviceManager.ShowAdviceYN(Language.Get("ADV_OPS",GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_QUIT_THE_GAME", GameManager.sk_sTUTADV_SHEET), Quit, QuitAdviceDenied);
	}


	void Quit()
	{
		Application.Quit ();
	}

	void QuitAdviceDenied()
	{

	}

	void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
	}	
	
	void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	/// <summary>
	/// Only logs failures and cancellations; a successful login needs no further handling here.
	/// </summary>
	void LoginCallback(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled by Player");
		}
	}

	public void TwitterButtonPressed()
	{
		if(m_bAnimating)
			return;

		// The login or page opens after the press clip's time, not immediately.
		StartCoroutine(Wait(m_kfInOutAnimLength, TwitterLogin ));
		if(m_oTwitterButton.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oTwitterButton.gameObject.GetComponent<Animation>().GetClip(m_ksButtonUp) != null)
				m_oTwitterButton.gameObject.GetComponent<Animation>().Play(m_ksButtonUp);
		}
	}	

	void TwitterLogin()
	{
		if(!Singleton<Twitter>.Instance.IsLogged())
		{
			Singleton<Twitter>.Instance.Login();
		}
		else
		{
			Singleton<EtceteraCalls>.Instance.ShowWebPage ("https://twitter.com/example_game", false);
		}
	}

	
	public void FBButtonPressed()
	{
		if(m_bAnimating)
			return;

		StartCoroutine(Wait(m_kfInOutAnimLength, FBLogin ));
		if(m_oFBButton.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oFBButton.gameObject.GetComponent<Animation>().GetClip(m_ksButtonUp) != null)
				m_oFBButton.GetComponent<Animation>().Play(m_ksButtonUp);
		}
	}

	void FBLogin()
	{
		// When m_bAmazon is set, or once the user is logged in, the button opens the page instead
		// of logging in.
		if(!m_bAmazon && !FB.IsLoggedIn)
		{
			FB.Login("user_games_activity, publish_actions", LoginCallback);
		}
		else
		{
			Singleton<EtceteraCalls>.Instance.ShowWebPage ("https://www.facebook.com/examplegame", false);
		}
	}

	public void Show()
	{	
		m_bAnimating = true;
		m_oMainMenu.SetActive(true);
		if(m_oLogo.GetComponent<Animation>() != null)
		{
			if(m_oLogo.GetComponent<Animation>().GetClip(m_ksLogoIn) != null)
				m_oLogo.GetComponent<Animation>().Play(m_ksLogoIn);
		}

		for(int i = 0; i < m_aoButtons.Length; ++i)
		{
			// Each button vanishes at once and reappears after a random delay of up to 0.5 s.
			StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay , m_kfMaxDelay), m_aoButtons[i], m_ksButtonIn, true));
		}
		StartCoroutine(Wait(m_kfInOutAnimLength, Activate));
	}


	public bool IsActive()
	{
		return m_oMainMenu.activeInHierarchy;
	}

	public void GoToLevelMenu()
	{
		if(m_bAnimating)
			return;
		m_oMonsterFace.Hide();
		Hide();
		StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.LevelMenu ));
	}


	public void ShowCredits()
	{
		if(m_bAnimating)
			return;
		m_oMonsterFace.Hide();
		Hide();
		StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.Credits ));
		m_oCreditsButton.GetComponent<Animation>().Play(m_ksButtonUp);
	}


	public void Hide()
	{
		// An open options panel is closed first, so it does not stay on screen over the next menu.
		if(m_oOptions.IsShown())
		{
			m_oOptions.ShowAndHide();
		}
		
		m_bAnimating = true;
		if(m_oLogo.GetComponent<Animation>() != null)
		{
			if(m_oLogo.GetComponent<Animation>().GetClip(m_ksLogoOut) != null)
				m_oLogo.GetComponent<Animation>().Play(m_ksLogoOut);
		}

		// The out clips all start together with no delay; Deactivate hides the root after
		// m_kfInOutAnimLength.
		for(int i = 0; i < m_aoButtons.Length; ++i)
		{
			StartCoroutine(WaitAndPlayAnim(0.0f, m_aoButtons[i], m_ksButtonOut, false));
		}

		StartCoroutine(Wait(m_kfInOutAnimLength, Deactivate));
	}


	IEnumerator Wait(float fTime, System.Action OnAfterWait)
	{
		yield return new WaitForSeconds (fTime);
		OnAfterWait.Invoke();
	}

	/// <summary>
	/// With zero delay there is no yield, so the body completes inside StartCoroutine.
	/// </summary>
	IEnumerator WaitAndPlayAnim(float fTime, GameObject obj, string sAnim, bool bHideAtStart)
	{
		if(bHideAtStart)
			obj.SetActive(false);
		if(fTime > 0.0f)
		{
			yield return new WaitForSeconds(fTime);
		}
		obj.SetActive(true);
		if(obj.GetComponent<Animation>() != null)
		{
			if(obj.GetComponent<Animation>().GetClip(sAnim) != null)
				obj.GetComponent<Animation>().Play(sAnim);
		}

	}
	void Activate()
	{
		m_bAnimating = false;
	}

	void Deactivate()
	{
		m_bAnimating = false;
		m_oMainMenu.SetActive(false);
	}


	public bool Animating
	{
		get { return m_bAnimating; }
	}
}
