/*
 * Spawns tappable special elements in timed waves during a match and pays coins when one is
 * tapped. Per-type speed and money are read from a JSON resource at Start, before each SEData
 * builds its circular pool of ten instances, and a level's spawn groups are read when that level
 * is selected. StartMatch runs the groups through one shared TimerUtils: StartNextGroup waits for
 * the group's start time, then SpawnNextSEInGroup re-arms the timer for each element. Update turns
 * a press and release over an element into a tap, and GameManager events drive the pause flags.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;


//*******************************************************************************
// ENUM
//*******************************************************************************
public class SEManager : Singleton<SEManager>
{
	/// <summary>
	/// The values also index m_aoSEDatas when a tapped element's reward is looked up, so the
	/// inspector array must list its data in this order.
	/// </summary>
	public enum SEType
	{
		SE_0 = 0,
		SE_1,
		SE_2,
		SE_3,
		
		COUNT
	}

	/// <summary>
	/// Per-type settings: the prefab name comes from the inspector, while the pool, cursor, speed
	/// and money are filled at runtime and kept out of serialization.
	/// </summary>
	[Serializable]
	public class SEData
	{
		private const int m_ciSEPoolSize = 10;

		public SEType m_eType;
		public string m_sSEPrefab;

		[NonSerialized]
	    public List<SpecialElement> m_aoSpecialElementsPool;
		[NonSerialized]
		public int						m_iNextFreeElement; ///< Simple implementation of a circular pool pattern to manage de pull
		[NonSerialized]
		public float					m_fSpeed;
		[NonSerialized]
		public int						m_iMoney;

		//----------------------------------------------------------
		public SpecialElement GetNextSpecialElement()
		{
			// Hands out slots in strict rotation: with ten slots, once index 9 is returned the
			// modulo wraps the cursor to 0. The element is activated before it is returned.
			SpecialElement oNextElement=m_aoSpecialElementsPool[m_iNextFreeElement];
			oNextElement.gameObject.SetActive(true);
			m_iNextFreeElement=(m_iNextFreeElement + 1) % m_aoSpecialElementsPool.Count;
			return oNextElement;
		}

		//-------------------------------------------------------
		public void CreateSEPool()
		{
			m_aoSpecialElementsPool = new List<SpecialElement>();

			// An empty prefab name leaves the pool as an empty list and logs an error instead of
			// loading anything.
			if ( m_sSEPrefab==string.Empty ) 
			{
				Debug.LogError("SEData - ERROR: The Specia element prefab name is missing!");
				return;
			}
			
			GameObject goSEPrefab = (GameObject)Resources.Load("SpecialElements/" + m_sSEPrefab);
			
			for ( int iC = 0; iC < m_ciSEPoolSize; ++iC )
			{
				GameObject goNewSE = (GameObject)UnityEngine.Object.Instantiate(goSEPrefab);
				goNewSE.transform.parent = Singleton<SEManager>.Instance.transform;
				
				SpecialElement se = goNewSE.GetComponent<SpecialElement>();
				// Initialize stores the instance's world position, which setting the parent keeps
				// at the prefab's position, as the origin whose x Spawn mirrors for the entry
				// side. It then moves the instance onto the manager.
				se.Initialize();
				m_aoSpecialElementsPool.Add(se);
				
				goNewSE.SetActive(false);
			}
		}

		//------------------------------------------------------------
		public void ResetPool()
		{
			// Hides every element still active in the hierarchy and rewinds the cursor, so the
			// next match hands out slot 0 first.
			for (int i = 0; i < m_ciSEPoolSize; i++)
			{
				if (m_aoSpecialElementsPool[i].gameObject.activeInHierarchy) m_aoSpecialElementsPool[i].StopAndHide();
			}
			m_iNextFreeElement = 0;
		}
	};
	
	public class SESpawnData
	{
		public float	m_fTime;		///< Start time for this group
	    public float	m_fDuration;	///< Execution time for this group
	    public int		m_iSEID;		///< Special Element Id
		public int		m_iQuantity;	///< Number of special elements for this wave
		/// <summary>
		/// Time still to be shared among the group's remaining spawns. StartNextGroup resets it to
		/// m_fDuration, and each delay is taken out of it.
		/// </summary>
		public float	m_fRemainingTime;
		public bool		m_bShowTutorial;
	}
	

	//*******************************************************************************
	// ATTRIBUTES
	//*******************************************************************************
	private const string 												m_ksSEXMLName = "SpecialElementsData_J.txt";

	[SerializeField]
	private SEData[]													m_aoSEDatas;
	/// <summary>
	/// The default of -1 sets every bit, so touch raycasts hit all layers until the inspector
	/// narrows the mask.
	/// </summary>
	[SerializeField]
	private LayerMask													m_oSpecialElementLayer = -1;
	/// <summary>
	/// Fractions of screen height measured down from the top, which SpecialElement turns into world
	/// heights. For example, 0.2 on a 1000 pixel screen gives screen y 800.
	/// </summary>
	[SerializeField]
	private float														m_fMinLimitPercentHeigthFromTop;
	[SerializeField]
	private float														m_fMaxLimitPercentHeigthFromTop;
	[SerializeField]
	private AudioClip													m_oSpawnElementsSound;
	[SerializeField]
	private AudioClip													m_oTapElementSound;
	[SerializeField]
	private AudioClip													m_oQuickElementSound;
	[SerializeField]
	private sGUILabel													m_oSEMoneyLabel;
	[SerializeField]
	private GameObject													m_oSECoinImage;
	[SerializeField]
	private GameObject													m_oSECoinTarget;
	[SerializeField]
	private Camera														m_oGUICamera;

	public event														Action OnSpecialElementTouched;

	AudioSource m_oSpawnAudioSource;
	bool				m_bIsActive;
	/// <summary>
	/// These are three separate pause causes. Update keeps reading input while a tutorial or
	/// tactical pause is set, even if m_bPaused is true.
	/// </summary>
	bool				m_bPaused;
	bool				m_bPausedForTutorial;
	bool				m_bPausedForTacticalPause;
	bool				m_bExecuteSETutorial;
	/// <summary>
	/// Set once the tutorial is on screen; while it is set, releasing the touch anywhere counts as
	/// tapping the held element.
	/// </summary>
	bool				m_bSETutorialShowed;
	float				m_fTimeBeforeShowSETut;
	/// <summary>
	/// Plane facing the GUI camera through the coin target, used to map a world position onto the
	/// GUI.
	/// </summary>
	Plane				m_oGUIPlane;
	float				m_fTempTimeElapsed;									///< Used to predict the correct rotation time after being touched

	List<SESpawnData>	m_aoSESpawnData = new List<SESpawnData>();			///< All the special element data from the XML
	TextAsset			m_oSEXML;											///< Special elements definition
	TimerUtils			m_oTimer;											///< Utility timer
	int					m_iNextSESpawnGroup;								///< The next special element group to execute
	int					m_iNextSpawnInGroup;								///< The next special element id in one group to be executed
	List<SpecialElement>m_aoActiveSpecialElements = new List<SpecialElement>(); ///< All the active special elements in the scene
	SpecialElement		m_oSE;												///< Touched Special element
	
	InMatchStore		m_oInMatchStore;

	//*******************************************************************************
	// METHODS
	//*******************************************************************************
	private void Start()
	{
		LoadXML();
		m_oInMatchStore = StoreManager.Instance.m_oInMatchStore;
		// One timer drives every group delay and spawn delay; StartMatch and StopMatch discard it.
		m_oTimer = gameObject.AddComponent<TimerUtils>();

		foreach ( SEData seData in m_aoSEDatas )
		{
			seData.CreateSEPool();
		}
	
		m_oSpawnAudioSource = gameObject.GetComponent<AudioSource>();
		m_oSECoinImage.SetActive( false );

		m_oGUIPlane = new Plane(m_oGUICamera.transform.forward, m_oSECoinTarget.transform.position);
	}

	//-------------------------------------------------------------------------------
	protected new static string m_sName = "SEManager";
	
	//-------------------------------------------------------------------------------
	void OnEnable()
	{
		GameManager.Instance.OnMatchStarted	+= StartMatch;
		GameManager.Instance.OnMatchFinished += StopMatch;
		GameManager.Instance.OnPause += Pause;
		GameManager.Instance.OnUnpause += UnPause;
		GameManager.Instance.OnTacticalPause += PauseOnlySEManager;
		GameManager.Instance.OnTacticalUnpause += UnPauseOnlySEManager;
		// The restart event is routed to StopMatch as well, so a restart hides all pooled elements
		// and stops spawning.
		GameManager.Instance.OnRestartMatch += StopMatch;

		LevelsManager.Instance.OnLevelSelected += OnLevelSelected;
	}
	
	//-------------------------------------------------------------------------------
	protected override void OnDisable()
	{
		if (GameManager.IsAvailable)
		{
			GameManager.Instance.OnMatchStarted -= StartMatch;
			GameManager.Instance.OnMatchFinished -= StopMatch;
			GameManager.Instance.OnPause -= Pause;
			GameManager.Instance.OnUnpause -= UnPause;
			GameManager.Instance.OnTacticalPause -= PauseOnlySEManager;
			GameManager.Instance.OnTacticalUnpause -= UnPauseOnlySEManager;
			GameManager.Instance.OnRestartMatch -= StopMatch;
		}

		if (LevelsManager.IsAvailable)
		{
			LevelsManager.Instance.OnLevelSelected -= OnLevelSelected;
		}

		base.OnDisable();
	}
	

	//-------------------------------------------------------------------------------
	void Update() 
	{
		if ( this.m_bIsActive )
		{
			// Only a plain game pause stops input here; a tutorial or tactical pause lets it
			// through.
			if ( !this.m_bPaused || this.m_bPausedForTutorial ||this.m_bPausedForTacticalPause )
			{
				// While the tutorial countdown runs, every press and release is ignored until the
				// tutorial has been shown.
				if ( m_bExecuteSETutorial && !m_bSETutorialShowed )
				{
					ComputeTutorialTimer();
				}
				else if ( Input.GetKeyDown("mouse 0") && m_oSE == null )
				{
					// A press grabs the element under the pointer. An element already tapped since
					// its spawn is dropped, and otherwise CirclesManager is told to discard this
					// touch.
					m_oSE = CheckTouchedSE(Input.mousePosition);
					// Control "multitouch"
					if ( m_oSE != null && !m_oSE.bIsTapped ) 
					{
	                    Singleton<CirclesManager>.Instance.DiscardTouch();
						m_oSE.UnderTouch();
					}
					else
						m_oSE = null;

				}
				else if ( Input.GetKeyUp("mouse 0") && m_oSE != null )
				{
					// The release counts as a tap only if the pointer is still over the same
					// element, unless the tutorial is showing. Either way the touch is restored,
					// and RemovedTouch sends the element off at five times its speed.
					if ( m_bSETutorialShowed || m_oSE==CheckTouchedSE(Input.mousePosition)  ) 
					{
						SpecialElementTouched();
						if ( m_bSETutorialShowed )
						{
							m_bSETutorialShowed = false;
							InGameTutorial.Instance.StopTutorial();
						}
					}

                    Singleton<CirclesManager>.Instance.RestoreTouch();
					m_oSE.RemovedTouch();
					m_oSE = null;
				}
			}
		}
	}

	//-------------------------------------------------------------------------------
	void ComputeTutorialTimer()
	{
		// Counts down with Time.deltaTime, so it follows the time scale. At zero the tutorial is
		// placed at the first active element, which is then paused.
		m_fTimeBeforeShowSETut -= Time.deltaTime;
		if ( m_fTimeBeforeShowSETut <= 0 )
		{
			Vector3 svActualCirclePos = m_aoActiveSpecialElements[0].transform.position;
			svActualCirclePos.x -= m_aoActiveSpecialElements[0].GetComponent<Collider>().bounds.extents.x/2;
			InGameTutorial.Instance.StartSpecialElementsTutorial( m_aoActiveSpecialElements[0].transform.position );
			m_aoActiveSpecialElements[0].Pause();

			m_bSETutorialShowed = true;
		}
	}

	//-------------------------------------------------------------------------------
	void SpecialElementTouched()
	{
		m_aoActiveSpecialElements.Remove(m_oSE);
		if ( OnSpecialElementTouched != null )
		{
			OnSpecialElementTouched();
		}

		// The reward is looked up by the element's own type, while spawning looks data up by the
		// level's SE id; both index the same array.
		m_oInMatchStore.EarnMoney( m_aoSEDatas[(int)m_oSE.m_eType].m_iMoney );
		m_oSECoinImage.gameObject.SetActive( true );
		m_oSEMoneyLabel.text = "+" + m_aoSEDatas[(int)m_oSE.m_eType].m_iMoney;
		SetupSECoinPosition( m_oSE.transform.position );
		// Coin and label start fully transparent, so the fade-in below begins from zero.
		Color c = m_oSECoinImage.GetComponent<Renderer>().material.color;
		c.a = 0.0f;
		m_oSECoinImage.GetComponent<Renderer>().material.color = c;

		c = m_oSEMoneyLabel.GetComponent<Renderer>().material.color;
		c.a = 0.0f;
		m_oSEMoneyLabel.GetComponent<Renderer>().material.color = c;

		Vector3 svToPosition = m_oSECoinImage.transform.position;
		svToPosition.y += 0.25f;
        // The coin fades in for 0.5 seconds, and FadeInFinished holds for 1 second and fades out
        // for 0.6. That totals 2.1 seconds, matching the 0.25 unit upward move. Both ignore the
        // time scale, so they still play while the game is paused.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "ignoretimescale", true, "onupdate", "UpdateCoinAlpha", "onupdatetarget", gameObject, "oncomplete", "FadeInFinished", "oncompletetarget", gameObject));
		iTween.MoveTo(m_oSECoinImage, iTween.Hash(
			"time", 2.1f, 
			"ignoretimescale", true,
			"position", svToPosition
			));
		Singleton<SoundManager>.Instance.PlaySoundOneShot(m_oTapElementSound);
		Singleton<SoundManager>.Instance.PlaySound(m_oSpawnAudioSource, m_oQuickElementSound, true);

		// Clears the tutorial request until a later spawn sets it again.
		m_bExecuteSETutorial = false;
	}

	//-------------------------------------------------------------------------------
	void SetupSECoinPosition( Vector3 vElementPosition )
	{
		// Setup SEMoney pos
		Vector3 m_vSECoinMoneyPos = MathUtils.TrasformPointFromCameraToCamera( Camera.main, m_oGUICamera, m_oGUIPlane, vElementPosition );
		// Bounds extents are half sizes, so this lifts the coin by half its height above the
		// mapped point.
		m_vSECoinMoneyPos.y += (m_oSECoinImage.GetComponent<Collider>().bounds.extents.y );
		m_oSECoinImage.transform.position = m_vSECoinMoneyPos;
	}

	//-------------------------------------------------------------------------------
	void UpdateCoinAlpha( float fValue )
	{
		// iTween calls this with values from 0 to 1 and back; only alpha changes, on both the coin
		// and the label.
		Color c = m_oSECoinImage.GetComponent<Renderer>().material.color;
		c.a = fValue;
		m_oSECoinImage.GetComponent<Renderer>().material.color = c;

		c = m_oSEMoneyLabel.GetComponent<Renderer>().material.color;
		c.a = fValue;
		m_oSEMoneyLabel.GetComponent<Renderer>().material.color = c;
	}

	//-------------------------------------------------------------------------------
	void FadeInFinished()
	{
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.6f, "ignoretimescale", true, "delay", 1.0f, "onupdate", "UpdateCoinAlpha", "onupdatetarget", gameObject, "oncomplete", "HideMoneyLabel", "oncompletetarget", gameObject));
	}

	//-------------------------------------------------------------------------------
	void HideMoneyLabel()
	{
		m_oSECoinImage.SetActive(false);
	}

	//-------------------------------------------------------------------------------
	public void PauseForTutorial()
	{
		// The flag is set before Pause so that Pause leaves the elements moving, and the spawn
		// sound is played again after Pause has paused it. During a tactical pause only the flag
		// changes.
		if (!m_bPausedForTutorial)
		{
			m_bPausedForTutorial = true;
			if (!GameManager.Instance.IsInTacticalPause())
			{
				Pause();
				m_oSpawnAudioSource.Play();
			}
		}
	}

	//-------------------------------------------------------------------------------
	public void UnPauseForTutorial()
	{
		// Clearing the flag before UnPause lets it take its full resume path.
		if (m_bPausedForTutorial)
		{
			m_bPausedForTutorial = false;
			if (!GameManager.Instance.IsInTacticalPause())
			{
				UnPause();
			}
		}
	}

	//-------------------------------------------------------------------------------
	private void PauseOnlySEManager()
	{
		// A tactical pause stops only the spawn timer and the tutorial; elements keep moving and
		// sounds keep playing.
		m_bPausedForTacticalPause = true;
		if (m_bIsActive)
		{
			PauseTutorial();
		}
	}

	//-------------------------------------------------------------------------------
	public void Pause(  )
	{
		m_bPaused = true;
		if ( this.m_bIsActive )
		{
			PauseTutorial();
			m_oSpawnAudioSource.Pause();
			if (!m_bPausedForTutorial)
			{
				for (int iC = 0; iC < m_aoActiveSpecialElements.Count; iC++)
				{
					m_aoActiveSpecialElements[iC].Pause();
				}
			}
		}
	}

	//-------------------------------------------------------------------------------
	private void PauseTutorial()
	{
		if (m_bSETutorialShowed)
		{
			InGameTutorial.Instance.Pause();
		}
		// The timer is paused here even when no tutorial is showing, and both pause paths rely on
		// this.
		m_oTimer.Pause();
	}

	//-------------------------------------------------------------------------------
	private void UnPauseTutorial()
	{
		if (m_bSETutorialShowed)
		{
			InGameTutorial.Instance.UnPause();
		}
	}

	//-------------------------------------------------------------------------------
	private void UnPauseOnlySEManager()
	{
		// The tutorial resumes at once, but the timer and the tactical flag stay as they are while
		// a general or tutorial pause is still in effect.
		UnPauseTutorial();
		if (!m_bPaused && !m_bPausedForTutorial)
		{
			m_bPausedForTacticalPause = false;
			if (m_bIsActive)
			{
				m_oTimer.UnPause();
			}
		}
	}

	//-------------------------------------------------------------------------------
	public void UnPause()
	{
		UnPauseTutorial();
		// A tutorial pause blocks a general unpause; in that case only the spawn sound is resumed.
		if( this.m_bPaused && !m_bPausedForTutorial )
		{
			m_bPaused = false;
			if ( this.m_bIsActive )
			{
				m_oTimer.UnPause();
				bool bIsActive = false;
				for ( int iC = 0; iC < m_aoActiveSpecialElements.Count; iC++)
				{
					SpecialElement se = m_aoActiveSpecialElements[iC]; 
					se.UnPause();
					if ( se.bIsActive )
					{
						bIsActive = true;
					}
				}
				// The spawn sound restarts only if some element is still moving, and its time is
				// restored so it continues where it stopped.
				if ( bIsActive )
				{
					float fTime = m_oSpawnAudioSource.time;
					m_oSpawnAudioSource.Play();
					m_oSpawnAudioSource.time = fTime;
				}
			}
		}
		else if ( this.m_bPausedForTutorial )
		{
			float fTime = m_oSpawnAudioSource.time;
			m_oSpawnAudioSource.Play();
			m_oSpawnAudioSource.time = fTime;
		}
	}

	//-------------------------------------------------------------------------------
	public void OnLevelSelected()
	{
		ReadLevelSESpawn();
	}

	//-------------------------------------------------------------------------------
	public void StartMatch()
	{
		m_bIsActive = true;
		m_bPaused = false;
		m_bPausedForTutorial = false;
		m_iNextSESpawnGroup = 0;
		m_bExecuteSETutorial = false;
		m_bSETutorialShowed = false;
		m_oTimer.Discard();
		m_aoActiveSpecialElements.Clear();

		StartNextGroup();
	}
	
	//-------------------------------------------------------------------------------
	public void StopMatch()
	{
		// ResetPool calls StopAndHide on each visible element, which also removes it from the
		// active list and stops the spawn sound through RemoveSpecialElementsFromActive.
		for (int i = 0; i < m_aoSEDatas.Length; i++)
		{
			m_aoSEDatas[i].ResetPool();
		}
		m_bIsActive = false;
		m_bExecuteSETutorial = false;
		m_bSETutorialShowed = false;
		m_oTimer.Discard();
	}

	//-------------------------------------------------------------------------------
	public int GetTotalSECoins()
	{
		// Adds reward times quantity for each group. A group of quantity 3 whose type is worth 5
		// adds 15.
		int iTotalCoins=0;
		foreach ( SESpawnData spawnData in m_aoSESpawnData )
		{
			iTotalCoins+=m_aoSEDatas[spawnData.m_iSEID].m_iMoney * spawnData.m_iQuantity;
		}
		return iTotalCoins;
	}

	//-------------------------------------------------------------------------------
	public void RemoveSpecialElementsFromActive( SpecialElement oSEToRemove )
	{
		// Spawn detaches elements from their parent, so this puts the element back under the
		// manager.
		oSEToRemove.transform.parent = this.transform;
		m_aoActiveSpecialElements.Remove(oSEToRemove);
		m_oSpawnAudioSource.Stop();
	}

	//*******************************************************************************
	// PRIVATE METHODS
	//*******************************************************************************
	//-------------------------------------------------------------------------------
	SpecialElement CheckTouchedSE( Vector3 v3Pos )
	{
		SpecialElement oSE = null;
		
		// The ray runs from the near clip plane toward the far one through the pointer, but
		// RaycastAll is limited to 100 units along it.
		Vector3 v3RayOriginNear = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.nearClipPlane ) );
		Vector3 v3RayOriginFar = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.farClipPlane ));
		
		Vector3 v3RayDirection = v3RayOriginFar - v3RayOriginNear;
				
		RaycastHit[] aCollideObject;
		aCollideObject = Physics.RaycastAll( v3RayOriginNear, v3RayDirection, 100, m_oSpecialElementLayer.value  );
		
		// Only the first returned hit is checked. Null comes back when nothing on the layer is hit
		// or the hit has no SpecialElement.
		if ( aCollideObject.Length > 0 )
			oSE = aCollideObject[0].collider.GetComponent("SpecialElement") as SpecialElement;
		
		return oSE;
	}

	//-------------------------------------------------------------------------------
	void SpawnNextSEInGroup()
	{
		// The call scheduled by StartNextGroup arrives with the counter at 0 and only schedules.
		// Each later call spawns one element: a group of quantity 3 spawns on counts 1, 2 and 3,
		// then the else branch moves on.
		if (m_iNextSpawnInGroup>0)
		{
			SpecialElement oNewSpecialElement = m_aoSEDatas[m_aoSESpawnData[m_iNextSESpawnGroup].m_iSEID].GetNextSpecialElement();
			oNewSpecialElement.Spawn(m_aoSEDatas[m_aoSESpawnData[m_iNextSESpawnGroup].m_iSEID].m_fSpeed, m_fMinLimitPercentHeigthFromTop, m_fMaxLimitPercentHeigthFromTop);
			m_aoActiveSpecialElements.Add(oNewSpecialElement);
			m_bExecuteSETutorial = m_aoSESpawnData[m_iNextSESpawnGroup].m_bShowTutorial;
			Singleton<SoundManager>.Instance.PlaySound(m_oSpawnAudioSource, m_oSpawnElementsSound);

			if ( m_bExecuteSETutorial )
			{
				m_fTimeBeforeShowSETut = 3.2f;
			}
		}
		// A group with quantity 0 never reaches the division and goes straight to the next group.
		if (m_iNextSpawnInGroup < m_aoSESpawnData[m_iNextSESpawnGroup].m_iQuantity)
		{
			// Each delay is the remaining time divided by the quantity, and that much is taken
			// out. With duration 6 and quantity 3, the delays are 2, about 1.33 and about 0.89, so
			// the last spawn comes about 4.22 seconds in.
			float fDelayTime = 1.0f/m_aoSESpawnData[m_iNextSESpawnGroup].m_iQuantity;
			fDelayTime *= m_aoSESpawnData[m_iNextSESpawnGroup].m_fRemainingTime;
			m_aoSESpawnData[m_iNextSESpawnGroup].m_fRemainingTime -= fDelayTime; 
			// The last one is done by the SESpawnData
			m_iNextSpawnInGroup++; 
			// Spawn next inside a wave delayed
			m_oTimer.Start(fDelayTime, SpawnNextSEInGroup, true, false);
		}
		else
		{
			m_iNextSESpawnGroup++;
			StartNextGroup();
		}
	}

	//-------------------------------------------------------------------------------
	void StartNextGroup()
	{
		// Start next group
		if (m_iNextSESpawnGroup < m_aoSESpawnData.Count)
		{
			// m_fTime is handed to the timer when the previous group ends, or at match start, so
			// it acts as a gap after that point. After the last group nothing more is scheduled.
			m_iNextSpawnInGroup = 0;
			m_aoSESpawnData[m_iNextSESpawnGroup].m_fRemainingTime = m_aoSESpawnData[m_iNextSESpawnGroup].m_fDuration;
			m_oTimer.Start(m_aoSESpawnData[m_iNextSESpawnGroup].m_fTime, SpawnNextSEInGroup, true, false);
		}
	}

	//-------------------------------------------------------------------------------
	void ReadLevelSESpawn()
	{
		// Reads only while the list is empty, so data from the first selected level is kept for
		// later selections.
		if ( m_aoSESpawnData.Count==0 )
        {
            // The level text is loaded from Levels/ by its bare file name and decoded as JSON with
            // MiniJSON.
            m_oSEXML	= (TextAsset)Resources.Load("Levels/" + Path.GetFileNameWithoutExtension(LevelsManager.Instance.GetLevelDataFileName()));
	        System.Collections.Hashtable				hObject	= MiniJSON.jsonDecode( m_oSEXML.text ) as System.Collections.Hashtable;
	        System.Collections.Hashtable				hRoot	= hObject["Levels"] as System.Collections.Hashtable;
	        System.Collections.Hashtable				hLevel	= hRoot["Level"] as System.Collections.Hashtable;
	        System.Collections.ArrayList					hSE		= hLevel["SE_Spawn"] as System.Collections.ArrayList;
			
	        m_aoSESpawnData.Clear();
	        if ( hSE != null )
	        {
        		for ( int iC = 0; iC < hSE.Count; iC++ )
				{
					System.Collections.Hashtable hCurSEData = hSE[iC] as System.Collections.Hashtable;
					
					SESpawnData oSESpawnData = new SESpawnData();
					// Times are parsed with the invariant culture, so a dot is the decimal
					// separator whatever the device locale.
					oSESpawnData.m_fTime 	= float.Parse((hCurSEData)["-time"] as string, CultureInfo.InvariantCulture);
					oSESpawnData.m_fDuration= float.Parse((hCurSEData)["-duration"] as string, CultureInfo.InvariantCulture);
					oSESpawnData.m_iSEID 	= int.Parse((hCurSEData)["-SEid"] as string);
					oSESpawnData.m_iQuantity= int.Parse((hCurSEData)["-quantity"] as string);
					oSESpawnData.m_bShowTutorial = false;

					if ( (hCurSEData)["-showTutorial"] != null )
					{
						oSESpawnData.m_bShowTutorial = true;
					}

					m_aoSESpawnData.Add( oSESpawnData );
				}
			}
		}
	}
	
	//-------------------------------------------------------------------------------
	void LoadXML()
	{
		// The text asset is parsed as JSON, whatever the method names say. The .txt extension is
		// stripped because Resources.Load takes names without one.
		m_oSEXML	= (TextAsset)Resources.Load( Path.GetFileNameWithoutExtension(m_ksSEXMLName) );
        ReadSpecialElementsFromXML(m_oSEXML.text);
	}

	//-------------------------------------------------------------------------------
	void ReadSpecialElementsFromXML(string sText)
	{
        System.Collections.Hashtable				hObject	= MiniJSON.jsonDecode( sText ) as System.Collections.Hashtable;
        System.Collections.Hashtable				hRoot	= hObject["SpecialElements"] as System.Collections.Hashtable;
        System.Collections.ArrayList					hSE = hRoot["SE"] as System.Collections.ArrayList;

		for ( int iC = 0; iC < hSE.Count; iC++ )
		{
			System.Collections.Hashtable hCurSEData = hSE[iC] as System.Collections.Hashtable;
			
			// Entries are matched to SEData by position, not by type, and any entries beyond the
			// inspector array are ignored.
			if ( iC < m_aoSEDatas.Length ) 
			{
				m_aoSEDatas[iC].m_fSpeed = float.Parse((hCurSEData)["-speed"] as string, CultureInfo.InvariantCulture);
				m_aoSEDatas[iC].m_iMoney = int.Parse((hCurSEData)["-moneyValue"] as string);
			} 
		}
	}
};
