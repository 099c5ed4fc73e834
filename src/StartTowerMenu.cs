using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slot bar shown before a match: the level's available towers first, then the towers picked for
/// the extra slots through StartSubTowerMenu.
/// </summary>
public class StartTowerMenu : HorizontalDynamicSlotGUI<TowerStartGUI> 
{
	
	#region Attributes
	private const int m_kiMaxTowerSlot = 6;
	
	[SerializeField]
	private string[] m_stexTowerAvailable = null;
	[SerializeField]
	private string[] m_stexTowerGrayed = null;
	[SerializeField]
	private string[] m_stexJoints = null;
	[SerializeField]
	private Texture m_texExtraSlot = null;
	[SerializeField]
	private sGUIImage m_oJoint = null;
	
	[SerializeField]
	private AudioClip m_sndExtraTowerSelected = null;
	[SerializeField]
	private AudioClip m_sndExtraTowerSlot = null;
	
	private Texture[] m_atexTowerAvailable = null;
	private Texture[] m_atexTowerGrayed = null;
	private Texture m_texJoint = null;
	
	/// <summary>
	/// The index of the extra tower slot pool. It's the last selected extra tower slot
	/// </summary>
	private int m_iIndexExtraPool;
	
	/// <summary>
	/// The extra towers. Key = slot pool. Item = extra towers
	/// </summary>
	private Dictionary<int,int> m_dicExtraTowers = new Dictionary<int, int>();
		
	private StartMenu m_oStartMenu = null;
	private StartSubTowerMenu m_oStartSubTowerMenu = null;
	#endregion
	
	#region MonoBehaviour interface
	
	void OnEnable()
	{
		// Match events are only wired in "GameLevel". OnDisable repeats the check and also tests
		// IsAvailable, so unsubscribing never reaches a manager already gone.
		if(Application.loadedLevelName.Equals("GameLevel"))
		{
			GameManager.Instance.OnMatchFinished += MatchFinished;
			GameManager.Instance.OnMatchStarted += WarnTowerManager;
		}			
	}
	void OnDisable()
	{
		if(Application.loadedLevelName.Equals("GameLevel") && GameManager.IsAvailable)
		{
			GameManager.Instance.OnMatchFinished -= MatchFinished;
			GameManager.Instance.OnMatchStarted -= WarnTowerManager;
		}
	}
	
	protected override void Start()
	{
		LoadTextures();
		// Assigned before base.Start() runs; the pool never holds more than six slots.
		m_iSlotPoolNumber = m_kiMaxTowerSlot;
		m_oStartMenu = gameObject.GetComponent<StartMenu>();
		m_oStartSubTowerMenu = gameObject.GetComponent<StartSubTowerMenu>();
		base.Start();
	}
	
	void OnDestroy()
	{
		if(m_atexTowerAvailable != null)
		{
			for (int i = 0; i < m_atexTowerAvailable.Length; ++i) {
				m_atexTowerAvailable[i] = null;
			}
		}
		
		if(m_atexTowerGrayed != null)
		{
			for (int i = 0; i < m_atexTowerGrayed.Length; ++i) {
				m_atexTowerGrayed[i] = null;
			}			
		}
		
		m_texJoint = null;
	}
	#endregion

	#region Local Method
	/// <summary>
	/// First time load of textures
	/// </summary>
	private void LoadTextures()
	{
		m_atexTowerAvailable = new Texture[m_stexTowerAvailable.Length];
		for (int i=0; i<m_stexTowerAvailable.Length; i++) 
		{
			// Tries the quality-suffixed texture first and falls back to the plain name; the entry
			// stays null if neither loads.
			m_atexTowerAvailable[i] = Resources.Load(m_stexTowerAvailable [i] + Quality.GetQualitySuffix ()) as Texture;
			if (!m_atexTowerAvailable[i])  m_atexTowerAvailable [i] = Resources.Load (m_stexTowerAvailable [i]) as Texture;	
		}
		
		m_atexTowerGrayed = new Texture[m_stexTowerGrayed.Length];
		for (int i=0; i<m_stexTowerGrayed.Length; i++) 
		{
			m_atexTowerGrayed[i] = Resources.Load (m_stexTowerGrayed[i] + Quality.GetQualitySuffix()) as Texture;
			if(!m_atexTowerGrayed[i]) m_atexTowerGrayed[i] = Resources.Load (m_stexTowerGrayed[i]) as Texture;
		}
	}
	
	private void LoadJoint()
	{
		// Joint index = available towers + extra slots - 1, e.g. 3 towers and 1 extra slot pick
		// m_stexJoints[3]; at least one slot is needed or the index is -1.
		int iType = LevelsManager.Instance.GetNumAvailableTowers() + LevelsManager.Instance.GetExtraSlotsNumber() - 1;
		
		m_texJoint = null;
		m_oJoint.BaseTexture = null; // HACK: The sGUI is not able to load the new texture since the old one is still reference for the registry
		// The previous joint texture is unloaded before the next one is loaded.
		Resources.UnloadAsset(m_oJoint.material.mainTexture);
		m_texJoint = Resources.Load(m_stexJoints[iType] + Quality.GetQualitySuffix()) as Texture;
		if (!m_texJoint) m_texJoint = Resources.Load (m_stexJoints[iType]) as Texture;
	}
	
	public override void Show ()
	{
		// Hide can remove this with a new delegate because delegates compare equal by target and
		// method.
		m_oStartMenu.OnHideStartMenu += new System.Action(Hide);
		
		// -1 means no extra slot has been pressed since this Show.
		m_iIndexExtraPool = -1;
		
		base.Show();
		
		// Runs after base.Show() so the dictionary matches the types the slots now display.
		UpdateExtraTowersDictionary();
		LoadJoint();
		m_oJoint.BaseTexture = m_texJoint;
		
	}
	
	public override void Hide ()
	{
		m_oStartMenu.OnHideStartMenu -= new System.Action(Hide);
		
		base.Hide();
	}
	
	/// <summary>
	/// Updates the extra towers dictionary. It happens when a new extra tower is set consecutively, for example.
	/// </summary>
	private void UpdateExtraTowersDictionary()
	{
		if(m_dicExtraTowers.Count > 0)
		{
			// Keys are copied first because assigning through the indexer while enumerating the
			// live Keys collection invalidates the enumerator.
			List<int>  keysDic = new List<int>(m_dicExtraTowers.Keys);
			for (int i = 0; i < keysDic.Count; ++i) 
			{
				if(m_dicExtraTowers[keysDic[i]] != m_aoSlotPool[keysDic[i]].GetElementType())
				{
					m_dicExtraTowers[keysDic[i]] = m_aoSlotPool[keysDic[i]].GetElementType();
				}
			}
		}
	}
	#endregion
	
	#region Public Methods
	public void ExtraTowerChoice(int iType)
	{
		// Keyed by pool index, so each extra slot holds one tower and a new choice replaces the
		// old one.
		if(!m_dicExtraTowers.ContainsKey(m_iIndexExtraPool))
		{
			m_dicExtraTowers.Add(m_iIndexExtraPool,iType);// Allows to know the pool index of the slot, to know the slot that we want to update		
		}
		else
		{
			if(m_dicExtraTowers[m_iIndexExtraPool] != iType) // don't update if the slot is setted again with the same type
				m_dicExtraTowers[m_iIndexExtraPool] = iType;
		}
		SoundManager.Instance.PlaySoundOneShot(m_sndExtraTowerSelected);
		
		m_aoSlotPool[m_iIndexExtraPool].Setup(iType);
	}
	
	public void StartTowerButtonPressed()
	{
		sGUIRoot oSGUIRoot = GameObject.Find("SGUI_Game").GetComponent<sGUIRoot>();
		
		if(oSGUIRoot.m_oButtonHitByRay != null)
		{
			TowerStartGUI oButtonPressed = oSGUIRoot.m_oButtonHitByRay.gameObject.GetComponent<TowerStartGUI>();
			// Only an extra slot, or a slot already showing an extra tower, opens the sub menu.
			if(oButtonPressed.bExtraSlot || GetExtraTowers().Contains(oButtonPressed.GetElementType()))
			{
				// The previous index is kept so pressing the same slot again only closes the sub
				// menu.
				int iIndexExtraTowerPressed = m_iIndexExtraPool;
				m_iIndexExtraPool = IndexFromPool(oButtonPressed.gameObject);
				
				if(m_oStartSubTowerMenu.IsActive())
				{
					m_oStartSubTowerMenu.Hide();
					if(iIndexExtraTowerPressed != m_iIndexExtraPool) // Shows it again only for a different slot
						m_oStartSubTowerMenu.Show();
				}
				else // For optimization: Shows subTowerMenu only when it's necessary, and through the pool
					m_oStartSubTowerMenu.Show();
				
				Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndExtraTowerSlot);
			}
		}
	}
	
	/// <summary>
	/// Gets the string texture for the joint method.
	/// </summary>
	/// <returns>
	/// The string texture for joint.
	/// </returns>
	/// <param name='i'>
	/// Index in the array of joints
	/// </param>
	public string GetStringTexture (int i)
	{
		if(i < m_stexJoints.Length)
			return m_stexJoints[i];
		return string.Empty;
	}
	
	public Texture texExtraSlot
	{
		get{return m_texExtraSlot;}
	}
	
	public GameObject GetLastExtraSlotPressed()
	{
		// Valid only after an extra slot has been pressed since Show; before that the index is -1.
		return m_aoSlotPool[m_iIndexExtraPool].gameObject;
	}
	
	public Texture GetTowerTextureAvailable (int iType)
	{
		// Types past the end of the array give null.
		if(iType < m_atexTowerAvailable.Length)
			return m_atexTowerAvailable[iType];
		return null;
	}
	
	public Texture GetTowerTextureGrayed (int iType)
	{
		if(iType < m_atexTowerGrayed.Length)
			return m_atexTowerGrayed[iType];
		return null;
	}
	
	public List<int> GetExtraTowers()
	{
		List<int> extraTowers = new List<int>();
		foreach(int key in m_dicExtraTowers.Keys)
		{
			extraTowers.Add(m_dicExtraTowers[key]);
		}
		return extraTowers;
	}
	
	public int GetNumExtraTowers()
	{
		return m_dicExtraTowers.Count;
	}
	
	public int GetNumExtraSlots()
	{
		return LevelsManager.Instance.GetExtraSlotsNumber();
	}
	
	private void WarnTowerManager()
	{
		// On match start the chosen extra towers are handed to TowerManager.
		TowerManager.Instance.AddExtraTowersToPools(GetExtraTowers());
	}
	
	private void MatchFinished()
	{
		// Extra tower choices last one match.
		m_dicExtraTowers.Clear();
	}
	#endregion

	#region DynamicSlotGUI implementation

	protected override void SetupSlotGUI ()
	{
		List<int> availableTowers = LevelsManager.Instance.GetAvailableTowerList();
		List<int> extraTowers = GetExtraTowers();
		
		m_aiSlotAvailable = new int[availableTowers.Count + LevelsManager.Instance.GetExtraSlotsNumber()];
		// GetOrder must return 0..8; -1 marks an order position with no tower.
		int[] array = new int[9]; // to set the order of the towers avalilable and selected (for show them sorted)
		for(int i = 0; i < array.Length; ++i)
		{
			array[i] = -1;
		}
		for(int i = 0; i < availableTowers.Count; ++i)
		{
			array[TowerXMLManager.Instance.GetOrder(availableTowers[i])] = availableTowers[i];
		}
		for(int i = 0; i < extraTowers.Count; ++i)
		{
			array[TowerXMLManager.Instance.GetOrder(extraTowers[i])] = extraTowers[i];
		}
		
		int[] definitiveArray = new int[availableTowers.Count + extraTowers.Count];
		int count = 0;
		// Two passes keep available towers ahead of extras, each sorted by order. Available
		// A(order 4), B(order 1) and extra C(order 2) give B, A, C.
		for(int i = 0; i < array.Length && count < availableTowers.Count; ++ i)
		{
			if(availableTowers.Contains(array[i]))
			{
				definitiveArray[count] = array[i];
				count++;		
			}
		}
		for(int i = 0; i < array.Length && ( count - availableTowers.Count ) < extraTowers.Count; ++ i)
		{
			if(extraTowers.Contains(array[i]))
			{
				definitiveArray[count] = array[i];
				count++;
			}
		}
				
		// Slots past the chosen towers get -1, the empty extra slots.
		for(int i = 0; i < m_aiSlotAvailable.Length; ++i)
		{
			if(i < definitiveArray.Length)
			{
				m_aiSlotAvailable[i] = definitiveArray[i];
			}
			else
			{
				m_aiSlotAvailable[i] = -1;
			}
		}
		
		m_iSlotNumber = m_aiSlotAvailable.Length;
		
		base.SetupSlotGUI();
	}
	
	#endregion
}
