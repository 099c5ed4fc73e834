/*
 * Drives the level-select screen. Show plays the in animations, refreshes which level buttons are
 * visible and the star total from PlayerPrefs, and turns on the slice wheel. Hide reverses that
 * and switches the GUI off once the animation time has passed. While shown, Update keeps the
 * world-name image matched to the wheel's current angle. Three flags gate input: m_bAnimating
 * during transitions, m_bMovingSlices while the wheel is dragged or briefly after
 * DisableButtonsForWhile, and m_bWaitingMouseDown, which swallows the first click after a drag.
 */
using UnityEngine;
using System.Collections;


public class LevelsMenu : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs key under which LevelButtonPressed stores the chosen level index.
	/// </summary>
	static public string m_kSelectedLevelName = "SelectedLevel";
	/// <summary>
	/// Scene name passed to LevelLoader when a level is picked.
	/// </summary>
	static public string m_kGameLevelName = "GameLevel";
	static public string m_ksMenuLevel = "MenuLevel";
	private const string m_ksLastLevelPlayed = "LastLevelPlayed";
	private const string m_ksLevelSave = "LEVEL_";
	private const string m_ksLevel = "Level:";
	private const string m_ksLevelNum = "Level_";
	private const string m_ksLevelLoaded = "LevelLoaded";
	private const string m_ksSlicesIn = "GUI_LM_In";
	private const string m_ksSlicesOut = "GUI_LM_Out";
	private const string m_ksButtonIn = "GUI_Button_In";
	private const string m_ksButtonOut = "GUI_Button_Out";
	private const string m_ksWorldNameIn = "GUI_LM_World_Name_In";
	private const string m_ksWorldNameOut = "GUI_LM_World_Name_Out";
	/// <summary>
	/// Bounds of the random per-button delay in Show, so buttons appear staggered between 0 and 0.5
	/// seconds.
	/// </summary>
	private const float m_kfMinDelay = 0.0f;
	private const float m_kfMaxDelay = 0.5f;
	/// <summary>
	/// Seconds waited before Activate, Deactivate or the next menu is called, giving the in/out
	/// clips time to play.
	/// </summary>
	private const float m_kfInOutAnimLength = 0.6f;

	[SerializeField]
	private GameObject m_oLevelsMenuGUI;
	[SerializeField]
	private GameObject m_oLoadingGUI;
	[SerializeField]
	private GameObject m_oLoadingLabel;
	[SerializeField]
	private GameObject[] m_aoButtons;
	[SerializeField]
	private LevelLoader m_oLevelLoader;
	[SerializeField]
	private AdviceManager m_oAdviceManager;
	[SerializeField]
	private LevelMenuSliceManager m_oSliceManager;
	[SerializeField]
	private GameObject m_oWorldWheel;
	[SerializeField]
	private GameObject[] m_aoLevelsButton;
	[SerializeField]
	private AudioClip m_sndLevelButtonPressed;
	[SerializeField]
	private sGUIButton m_oWikiButton;
	[SerializeField]
	private sGUILabel m_oStarCounterLabel;
	[SerializeField]
	private sGUIImage m_oWorldsNameImage;
	[SerializeField]
	private Texture [] m_aoWorldsName;
	/// <summary>
	/// Upper angle bounds of the first five worlds, in ascending order. UpdateWorldsName reads
	/// indices 0 to 4 here and indices 0 to 5 of the texture and sound arrays.
	/// </summary>
	[SerializeField]
	private int [] m_aiWorldsNameDegrees;
	[SerializeField]
	private AudioClip [] m_sndWorldNameChangeSounds;
	[SerializeField]
	private Horns m_oHorns;
	[SerializeField]
	private GameObject m_oBack;
	/// <summary>
	/// When false, the back button found in m_aoButtons is switched off instead of being animated
	/// in Show and Hide.
	/// </summary>
	[SerializeField]
	private bool m_bAmazon;

	/// <summary>
	/// Set while the slice wheel is dragged, or for 0.66 s after DisableButtonsForWhile; it blocks
	/// level buttons and navigation.
	/// </summary>
	private bool m_bMovingSlices;
	private bool m_bIsShowed = false;
	/// <summary>
	/// Set when a drag starts and cleared by the next Fire1 press in Update, so the click that ends
	/// a drag cannot also trigger GoToMainMenu or GoToWiki.
	/// </summary>
	private bool m_bWaitingMouseDown;
	/// <summary>
	/// True from the start of Show or Hide until Activate or Deactivate runs m_kfInOutAnimLength
	/// seconds later.
	/// </summary>
	private bool m_bAnimating;
	private TimerUtils m_oTimer;


	private void Awake()
	{
		m_oLoadingLabel.SetActive(false);
	}


	/// <summary>
	/// Subscribes to the slice manager's drag events. OnDisable removes the same handlers, so
	/// re-enabling the component never registers them twice.
	/// </summary>
	void OnEnable()
	{
		m_oSliceManager.OnStartMovingSlices += StartMovingSlices;
		m_oSliceManager.OnStopMovingSlices += StopMovingSlices;
	}


	void OnDisable()
	{
		m_oSliceManager.OnStartMovingSlices -= StartMovingSlices;
		m_oSliceManager.OnStopMovingSlices -= StopMovingSlices;
	}


	/// <summary>
	/// Drops the world-name texture references before UnloadUnusedAssets, so this component no
	/// longer holds those textures.
	/// </summary>
	void OnDestroy()
	{
		for(int i = 0; i < m_aoWorldsName.Length; ++i)
		{
			m_aoWorldsName[i] = null;
		}
		Resources.UnloadUnusedAssets ();
	}


	void Start()
	{
		// The timer used by DisableButtonsForWhile exists only from Start on.
		m_oTimer = gameObject.AddComponent<TimerUtils>();
		m_oLevelsMenuGUI.SetActive(false);
		Resources.UnloadUnusedAssets ();
	}


	void Update()
	{
		// Nothing is tracked while the menu is hidden, so clicks made elsewhere leave
		// m_bWaitingMouseDown untouched.
		if(!m_bIsShowed)
			return;
		UpdateWorldsName();

		if(m_bWaitingMouseDown && Input.GetButtonDown("Fire1"))
		{
			m_bWaitingMouseDown = false;
		}
	}


	public void Show()
	{
		// Input stays blocked until Activate runs after the in animation.
		m_bAnimating = true;
		m_oLevelsMenuGUI.SetActive(true);
		CheckLevelsButton();
		UpdateStarCounter();
		m_oSliceManager.Activate(true);
		UpdateWorldsName();
		m_bMovingSlices = false;
		m_bWaitingMouseDown = false;
		m_bIsShowed = true;
		if(m_oWorldWheel.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oWorldWheel.gameObject.GetComponent<Animation>().GetClip(m_ksSlicesIn) != null)
				m_oWorldWheel.gameObject.GetComponent<Animation>().Play(m_ksSlicesIn);
		}
		if(m_oWorldsNameImage.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oWorldsNameImage.gameObject.GetComponent<Animation>().GetClip(m_ksWorldNameIn) != null)
				m_oWorldsNameImage.gameObject.GetComponent<Animation>().Play(m_ksWorldNameIn);
		}

		// WaitAndPlayAnim deactivates each button at once, then reactivates it after its own
		// random delay and plays the in clip.
		for(int i = 0; i < m_aoButtons.Length; ++i)
		{
			if(!m_bAmazon && m_aoButtons[i] == m_oBack)
				m_aoButtons[i].SetActive(false);
			else
				StartCoroutine(WaitAndPlayAnim(Random.Range(m_kfMinDelay , m_kfMaxDelay), m_aoButtons[i], m_ksButtonIn, true));
		}
		m_oHorns.Show();
		StartCoroutine(Wait(m_kfInOutAnimLength, Activate));
	}


	/// <summary>
	/// Refuses while dragging or animating. When bCheckWaitingMouseDown is true, it also refuses
	/// until the post-drag click has been consumed; the public overloads choose whether that check
	/// applies.
	/// </summary>
	void GoToMainMenu(bool bCheckWaitingMouseDown)
	{
		if(m_bMovingSlices || (bCheckWaitingMouseDown && m_bWaitingMouseDown) || m_bAnimating)
			return;

		Singleton<StoreManager>.Instance.m_oMainStore.Hide();
		Hide();
		// MenuManager.MainMenu is called only after the out animation time has passed.
		StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.MainMenu ));
	}

	public void GoToMainMenu()
	{
		GoToMainMenu(true);
	}

	public void GoToMainMenuWithoutCheckingMouseDown()
	{
		GoToMainMenu(false);
	}


	public void GoToWiki()
	{
		if(m_bMovingSlices || m_bWaitingMouseDown || m_bAnimating)
			return;

		Singleton<StoreManager>.Instance.m_oMainStore.Hide();
		Hide();
		StartCoroutine(Wait(m_kfInOutAnimLength, MenuManager.Instance.WikiButtonPressed ));
	}


	public void Hide()
	{
		m_bAnimating = true;
		if(m_oWorldWheel.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oWorldWheel.gameObject.GetComponent<Animation>().GetClip(m_ksSlicesOut) != null)
				m_oWorldWheel.gameObject.GetComponent<Animation>().Play(m_ksSlicesOut);
		}
		if(m_oWorldsNameImage.gameObject.GetComponent<Animation>() != null)
		{
			if(m_oWorldsNameImage.gameObject.GetComponent<Animation>().GetClip(m_ksWorldNameOut) != null)
				m_oWorldsNameImage.gameObject.GetComponent<Animation>().Play(m_ksWorldNameOut);
		}
		// Unlike Show, the buttons play the out clip immediately, with no delay, and stay active;
		// Deactivate later hides the whole GUI.
		for(int i = 0; i < m_aoButtons.Length; ++i)
		{
			if(!m_bAmazon && m_aoButtons[i] == m_oBack)
				m_aoButtons[i].SetActive(false);
			else
				StartCoroutine(WaitAndPlayAnim(0.0f, m_aoButtons[i], m_ksButtonOut, false));
		}


		StartCoroutine(Wait(m_kfInOutAnimLength, Deactivate));
		m_oHorns.Hide();
		m_oSliceManager.Deactivate();
		// These flags are cleared at once, so Update stops tracking the wheel before the out
		// animation ends.
		m_bMovingSlices = false;
		m_bIsShowed = false;
	}


	/// <summary>
	/// Maps the wheel angle onto six bands bounded by m_aiWorldsNameDegrees: an angle &lt;= d[0] is
	/// world 0, (d[k-1], d[k]] is world k, and above d[4] is world 5. With bounds
	/// 60,120,180,240,300, an angle of 150 selects index 2. The texture and sound change only when
	/// the band changes, so per-frame calls play the sound once per crossing.
	/// </summary>
	void UpdateWorldsName()
	{
		float angle = m_oSliceManager.CurrentAngle;
		
		if(angle <= m_aiWorldsNameDegrees[0])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[0]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[0];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[0]);
			}
		}	
		else if(angle > m_aiWorldsNameDegrees[0] && angle <= m_aiWorldsNameDegrees[1])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[1]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[1];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[1]);
			}
		}
		else if(angle > m_aiWorldsNameDegrees[1] && angle <= m_aiWorldsNameDegrees[2])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[2]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[2];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[2]);
			}
		}
		else if(angle > m_aiWorldsNameDegrees[2] && angle <= m_aiWorldsNameDegrees[3])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[3]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[3];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[3]);
			}
		}
		else if(angle > m_aiWorldsNameDegrees[3] && angle <= m_aiWorldsNameDegrees[4])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[4]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[4];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[4]);
			}
		}
		else if(angle > m_aiWorldsNameDegrees[4])
		{
			if(!m_oWorldsNameImage.BaseTexture.Equals(m_aoWorldsName[5]))
			{
				m_oWorldsNameImage.BaseTexture = m_aoWorldsName[5];
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndWorldNameChangeSounds[5]);
			}
		}	
	}


	/// <summary>
	/// Refreshes the buttons and the star counter only if the menu GUI is currently active.
	/// </summary>
	void ResetLevelsMenu()
	{
		if(m_oLevelsMenuGUI.activeInHierarchy)
		{
			CheckLevelsButton();
			UpdateStarCounter();
		}
	}

	/// <summary>
	/// Calls OnAfterWait after fTime seconds. Show, Hide and the navigation methods use it to run a
	/// step after the animations.
	/// </summary>
	IEnumerator Wait(float fTime, System.Action OnAfterWait)
	{
		yield return new WaitForSeconds (fTime);
		OnAfterWait.Invoke();
	}


	/// <summary>
	/// bHideAtStart deactivates obj first, so it reappears only after the delay. With fTime 0 there
	/// is no yield, so the body runs entirely inside StartCoroutine. The clip plays only if obj has
	/// an Animation holding it.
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
		m_oLevelsMenuGUI.SetActive(false);
	}


	/// <summary>
	/// Level 0 is always unlocked. Level i shows its stars if GameManager.m_bUnlockAll is set or
	/// the key m_ksLevelSave + i holds 1; otherwise its button is switched off. Every button is
	/// reactivated first, so newly unlocked levels appear.
	/// </summary>
	void CheckLevelsButton()
	{
		for(int i=0; i<m_aoLevelsButton.Length; ++i)
		{
			m_aoLevelsButton[i].gameObject.SetActive(true);
			LevelButton levelButton = m_aoLevelsButton[i].gameObject.GetComponentInChildren<LevelButton>();
			if(i == 0 ||  GameManager.m_bUnlockAll || PlayerPrefs.GetInt(m_ksLevelSave+i, 0) == 1)
			{
				int iStars = PlayerPrefs.GetInt(FinalMenu.m_ksLevelStarsTitle + i, 0);
				levelButton.SetStars(iStars);		
			}
			else
			{
				levelButton.HideStars();
				m_aoLevelsButton[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sums saved stars across all levels, locked ones included, assuming three stars per level.
	/// With 12 buttons and 20 stars saved, the label reads 20/36.
	/// </summary>
	void UpdateStarCounter()
	{
		int iMaximumNumberOfStars = 0;
		int iGotNumberOfStars = 0;


		for(int i=0; i < m_aoLevelsButton.Length; ++i)
		{
			iGotNumberOfStars += PlayerPrefs.GetInt(FinalMenu.m_ksLevelStarsTitle + i, 0);
		}
		iMaximumNumberOfStars = m_aoLevelsButton.Length * 3;
		
		m_oStarCounterLabel.text = iGotNumberOfStars + "/" + iMaximumNumberOfStars;
	}




	
	public void StartMovingSlices()
	{
		m_bMovingSlices = true;
		m_bWaitingMouseDown = true;
	}



	public void StopMovingSlices()
	{
		m_bMovingSlices = false;
	}


	public bool IsMovingSlices()
	{
		return m_bMovingSlices;
	}


	/// <summary>
	/// Blocks buttons for 0.66 s. Discard cancels any pending run, so repeated calls restart the
	/// window rather than ending it early.
	/// </summary>
	public void DisableButtonsForWhile()
	{
		m_bMovingSlices = true;
		m_oTimer.Discard();
		m_oTimer.Start(0.66f, StopMovingSlices);
	}


	/// <summary>
	/// Ignored while dragging or animating. It stores the index for the game scene and saves the
	/// wheel angle, then starts loading without waiting for the out animation.
	/// </summary>
	public void LevelButtonPressed(int iLevelButton)
	{
		if(m_bMovingSlices || m_bAnimating)
			return;
		Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndLevelButtonPressed);
		PlayerPrefs.SetInt(m_kSelectedLevelName, iLevelButton);

		m_oSliceManager.StoreCurrentAngle();
		Hide();
		m_oLevelLoader.LoadLevel(m_kGameLevelName);
		m_oLoadingGUI.SetActive(true);
	}


	public bool Animating
	{
		get { return m_bAnimating; }
	}
}
