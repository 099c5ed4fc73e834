/*
 * Loads tower definitions from a bundled JSON text resource into m_aoTowerInfo and answers
 * per-tower queries by index. Start loads the resource and passes its text to ReadTowerFromXML,
 * which builds one TowerInfo per entry, with its upgrades, and works out each tower's state from
 * PlayerPrefs. The getters and SetTowerState index the list by tower type, so entries must appear
 * in eTowerType order, with list position equal to type. Tower states are stored in PlayerPrefs
 * under "TS_" plus the enum name and are recomputed on each level load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

public class TowerXMLManager : Singleton<TowerXMLManager>
{
	#region TYPES
	/// <summary>
	/// Stored as ints in PlayerPrefs, so reordering these values changes the meaning of saved
	/// states.
	/// </summary>
	public enum eTowerState
	{
		NOTBUY,
		BUY,
		LOCKED,
	};
	
	/// <summary>
	/// The enum name forms a tower's PlayerPrefs key (id 7 gives "TS_LASER"), and the integer value
	/// is the index into m_aoTowerInfo.
	/// </summary>
	public enum eTowerType
	{
		BASE,
		POWER,
		SLOWDOWN,
		STOP,
		RADIANT,
		OIL,
		MISSILE,
		LASER,
		ZAPPER,
		
		COUNT
	};
	
	/// <summary>
	/// One parsed tower entry. Optional fields absent from the data stay 0, except slowdown factor
	/// and flying multiplier, which default to 1.
	/// </summary>
	public class TowerInfo
	{
		public int 					m_iCost;
		public float 				m_fMoney;
		public int					m_iId;
		public int					m_iOrder;
		public string 				m_sName;
		public string 				m_sUnlockDescription;
		public string 				m_sLongDescription;
		public float 				m_fDefenceDistance;
		public float 				m_fLaserBeamWidth;
		public float 				m_fBarrierDuration;
		public float 				m_fShootFrequency;
		public float 				m_fPojectileSpeed;
		public eTowerState			m_eState;
		/// <summary>
		/// Holds one enemy id to damage pair per tower, taken from the entry's Damage object.
		/// </summary>
		public Dictionary<int, float> m_afDamage;
		public float				m_fDamageDistance;
		public float				m_fContinuousDuration;
		/// <summary>
		/// Upgrades in data order; any field missing from an upgrade entry stays 0.
		/// </summary>
		public List<TowerUpgrade>	m_aoUpgrades;
		public float				m_fSlowdownFactor;
		public float				m_fSlowdownDuration;
		public float				m_fStopDuration;
		public int					m_iMaxChainLength;
		public float				m_fChainAttackDistance;
		public float				m_fFlyingDmgMultiplier;
	}
	
	public class TowerUpgrade
	{
		public int 					m_iCost;
		public float 				m_fShootDistance;
		public float 				m_fDamageMultiplayer;
		public float 				m_fSlowDownFactor;
		public float 				m_fSlowDownDuration;
		public float 				m_fLaserBeamWidthMultiplier;
		public float 				m_fBarrierDuration;
		public float				m_fDamageDistance;
		public float				m_fContinuousDuration;
		public int					m_iMaxChainLength;
		public float				m_fChainAttackDistance;
		public float				m_fFlyingDmgMultiplier;
	}
	#endregion
	
	#region CONSTANTS
	/// <summary>
	/// Resources.Load takes a name without extension, so LoadXML strips ".txt" before loading.
	/// </summary>
	const string					m_ksTowerXMLName		= "TowersData_J.txt";
	const string					m_ksTower = "TS_";
	#endregion
	
	#region MEMBERS
	TextAsset				m_oTowerXML;
	/// <summary>
	/// Stays false until a parse reaches its end without throwing.
	/// </summary>
	bool					m_bLoaded;
	/// <summary>
	/// Set by DiscardWebXMLLoading so that a pending LoadWebXML does not parse again once the
	/// bundled text has been used.
	/// </summary>
	bool					m_bStopCoroutine;
	TimerUtils				m_oTimer;
	#endregion
	
	#region PROPERTIES
	public List<TowerInfo> m_aoTowerInfo = new List<TowerInfo>();
	public bool IsLoaded
	{
		get { return m_bLoaded; }
	}
	#endregion
		
	#region METHODS
	/// <summary>
	/// Recomputing states after each level load picks up PlayerPrefs changes made during the
	/// previous level.
	/// </summary>
	protected override void OnLevelWasLoaded(int iLevel)
	{
		base.OnLevelWasLoaded(iLevel);
		ResetTowerManager();
	}
	
	void Start()
	{
		// Kept across scene changes so the parsed list is not lost.
		DontDestroyOnLoad(gameObject);
		m_oTimer = gameObject.AddComponent<TimerUtils>();
		LoadXML();
	}
	
	/// <summary>
	/// Abandons a pending download and parses the bundled text instead, so m_oTowerXML must already
	/// be loaded by LoadXML.
	/// </summary>
	void DiscardWebXMLLoading()
	{
		m_bStopCoroutine = true;
		ReadTowerFromXML(m_oTowerXML.text);
	}
	
	void LoadXML()
	{
		m_oTowerXML = (TextAsset)Resources.Load(Path.GetFileNameWithoutExtension(m_ksTowerXMLName));
		m_bLoaded = false;
		ReadTowerFromXML(m_oTowerXML.text);
	}

	/// <summary>
	/// Waits for the download, then parses the downloaded text, or the bundled text on error, and
	/// discards m_oTimer in both cases.
	/// </summary>
	IEnumerator LoadWebXML(string sFileName)
	{
		WWW wwwXMLRequest = new WWW("http://www.game-studio.example/Xml/CD/" + sFileName + ".txt");
		yield return wwwXMLRequest;
		if (!m_bStopCoroutine)
		{
			if (wwwXMLRequest.error == null)
			{
				ReadTowerFromXML(wwwXMLRequest.text);
			}
			else
			{
				ReadTowerFromXML(m_oTowerXML.text);
			}
			
			m_oTimer.Discard();
		}
	}
	
	void ReadTowerFromXML(string sText)
	{
		// The invariant culture makes float.Parse accept "0.5" even under locales that use a
		// comma, and the finally block restores the caller's culture even if parsing throws.
		CultureInfo oPrevCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
		System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
		// Expects a top-level object with a "Towers" object holding a "Tower" array. Attribute
		// keys carry a leading "-" and every value arrives as a string, and a missing layer
		// throws, leaving m_bLoaded false.
		Hashtable oResultHash = MiniJSON.jsonDecode(sText) as Hashtable;
		Hashtable oPlayerListHash = oResultHash["Towers"] as Hashtable;
		ArrayList oTowerList = oPlayerListHash["Tower"] as ArrayList;
		for (int i = 0; i < oTowerList.Count; ++i)
		{
			Hashtable oTowerHash = oTowerList[i] as Hashtable;
			TowerInfo oTowerInfo = new TowerInfo();
			oTowerInfo.m_afDamage = new Dictionary<int, float>();
			oTowerInfo.m_aoUpgrades = new List<TowerUpgrade>();
			// The entry is added before its fields are filled so that CheckTowerState below can
			// reach it by index through GetMoneyPrice and SetTowerState when its id equals its
			// position.
			m_aoTowerInfo.Add(oTowerInfo);
			oTowerInfo.m_iId = int.Parse(oTowerHash["-id"] as string);
			oTowerInfo.m_iOrder = int.Parse(oTowerHash["-order"] as string);
			oTowerInfo.m_iCost = int.Parse(oTowerHash["-cost"] as string);
			oTowerInfo.m_fMoney = float.Parse(oTowerHash["-money"] as string);
			// Example: id 3 with money 5 and no saved key reads LOCKED, then becomes NOTBUY and is
			// saved, because the money price is above zero.
			oTowerInfo.m_eState = CheckTowerState(oTowerInfo.m_iId, oTowerInfo.m_fMoney);
			oTowerInfo.m_sName = oTowerHash["-name"] as string;
			oTowerInfo.m_sUnlockDescription = oTowerHash["-unlockDescription"] as string;
			oTowerInfo.m_sLongDescription= oTowerHash["-longDescription"] as string;
			oTowerInfo.m_fDefenceDistance = float.Parse(oTowerHash["-shootDistance"] as string);
			oTowerInfo.m_fShootFrequency = float.Parse(oTowerHash["-shootFrequency"] as string);
			if(oTowerHash["-MaxChainLength"] != null)
			{
				oTowerInfo.m_iMaxChainLength = int.Parse(oTowerHash["-MaxChainLength"] as string);
			}
			if(oTowerHash["-ChainAttackDistance"] != null)
			{
				oTowerInfo.m_fChainAttackDistance = float.Parse(oTowerHash["-ChainAttackDistance"] as string);
			}
			if (oTowerHash["-barrierDuration"] != null)
			{
				oTowerInfo.m_fBarrierDuration = float.Parse(oTowerHash["-barrierDuration"] as string);
			}
			if (oTowerHash["-laserBeamWidth"] != null)
			{
				oTowerInfo.m_fLaserBeamWidth = float.Parse(oTowerHash["-laserBeamWidth"] as string);
			}
			if (oTowerHash["-projectileSpeed"] != null)
			{
				oTowerInfo.m_fPojectileSpeed = float.Parse(oTowerHash["-projectileSpeed"] as string);
			}
			// When slowDownFactor is present, slowdownDuration must be present too; otherwise the
			// factor is set to 1 and the duration to 0.
			if (oTowerHash["-slowDownFactor"] != null)
			{
				oTowerInfo.m_fSlowdownFactor = float.Parse(oTowerHash["-slowDownFactor"] as string);
				oTowerInfo.m_fSlowdownDuration = float.Parse(oTowerHash["-slowdownDuration"] as string);
			}
			else
			{
				oTowerInfo.m_fSlowdownFactor = 1f;
				oTowerInfo.m_fSlowdownDuration = 0;
			}
			if (oTowerHash["-damageDistance"] != null)
			{
				oTowerInfo.m_fDamageDistance = float.Parse(oTowerHash["-damageDistance"] as string);
			}
			if (oTowerHash["-continuousDuration"] != null)
			{
				oTowerInfo.m_fContinuousDuration = float.Parse(oTowerHash["-continuousDuration"] as string);
			}
			if (oTowerHash["-enemyStopDuration"] != null)
			{
				oTowerInfo.m_fStopDuration = float.Parse(oTowerHash["-enemyStopDuration"] as string);
			}
			else
			{
				oTowerInfo.m_fStopDuration = 0;
			}
			if(oTowerHash["-flyingDmgMultiplier"] != null)
			{
				oTowerInfo.m_fFlyingDmgMultiplier = float.Parse(oTowerHash["-flyingDmgMultiplier"] as string);
			}
			else
			{
				oTowerInfo.m_fFlyingDmgMultiplier = 1f;
			}
			
			// Damage must be a single object; only one enemy id and quantity are read.
			Hashtable oDamageHash = oTowerHash["Damage"] as Hashtable;
			oTowerInfo.m_afDamage.Clear();
			oTowerInfo.m_afDamage.Add(int.Parse(oDamageHash["-enemyId"] as string), float.Parse(oDamageHash["-quantity"] as string));
			
			// "upgrade" must be an array; a missing key leaves oUpgradeList null and the count
			// check throws.
			ArrayList oUpgradeList = oTowerHash["upgrade"] as ArrayList;
			for (int j = 0; j < oUpgradeList.Count; ++j)
			{
				Hashtable oUpgradeHash = oUpgradeList[j] as Hashtable;
				TowerUpgrade oUpgradeInfo = new TowerUpgrade();
				oUpgradeInfo.m_iCost = int.Parse(oUpgradeHash["-cost"] as string);
				oUpgradeInfo.m_fShootDistance = float.Parse(oUpgradeHash["-shootDistance"] as string);
				oUpgradeInfo.m_fDamageMultiplayer = float.Parse(oUpgradeHash["-damageMultiplayer"] as string);
				if (oUpgradeHash["-slowDownFactor"] != null)
				{
					oUpgradeInfo.m_fSlowDownFactor = float.Parse(oUpgradeHash["-slowDownFactor"] as string);
				}
				if (oUpgradeHash["-slowdownDuration"] != null)
				{
					oUpgradeInfo.m_fSlowDownDuration = float.Parse(oUpgradeHash["-slowdownDuration"] as string);
				}
				if (oUpgradeHash["-laserBeamWidthMult"] != null)
				{
					oUpgradeInfo.m_fLaserBeamWidthMultiplier = float.Parse(oUpgradeHash["-laserBeamWidthMult"] as string);
				}
				if (oUpgradeHash["-barrierDuration"] != null)
				{
					oUpgradeInfo.m_fBarrierDuration = float.Parse(oUpgradeHash["-barrierDuration"] as string);
				}
				if (oUpgradeHash["-damageDistance"] != null)
				{
					oUpgradeInfo.m_fDamageDistance = float.Parse(oUpgradeHash["-damageDistance"] as string);
				}
				if (oUpgradeHash["-continuousDuration"] != null)
				{
					oUpgradeInfo.m_fContinuousDuration = float.Parse(oUpgradeHash["-continuousDuration"] as string);
				}
				if (oUpgradeHash["-MaxChainLength"] != null)
				{
					oUpgradeInfo.m_iMaxChainLength = int.Parse(oUpgradeHash["-MaxChainLength"] as string);
				}
				if (oUpgradeHash["-ChainAttackDistance"] != null)
				{
					oUpgradeInfo.m_fChainAttackDistance = float.Parse(oUpgradeHash["-ChainAttackDistance"] as string);
				}
				if (oUpgradeHash["-flyingDmgMultiplier"] != null)
				{
					oUpgradeInfo.m_fFlyingDmgMultiplier = float.Parse(oUpgradeHash["-flyingDmgMultiplier"] as string);
				}
				
				oTowerInfo.m_aoUpgrades.Add(oUpgradeInfo);
			}
		}
		// Reached only when every entry and upgrade parsed.
		m_bLoaded = true;
		}
		finally
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = oPrevCulture;
		}
	}
	 
	/// <summary>
	/// Only towers not in NOTBUY change, so LOCKED becomes BUY while money-priced NOTBUY towers
	/// keep their state. Nothing is written to PlayerPrefs here.
	/// </summary>
	public void UnlockAllTowers()
	{
		foreach (TowerInfo oTowerInfo in m_aoTowerInfo)
		{
			if (oTowerInfo.m_eState != eTowerState.NOTBUY)
			{
				oTowerInfo.m_eState = eTowerState.BUY;
			}
		}
	}
	
	/// <summary>
	/// Passes 0 money, so CheckTowerState takes the price from the already-parsed entry through
	/// GetMoneyPrice.
	/// </summary>
	public void ResetTowerManager()
	{
		foreach (TowerInfo oTowerInfo in m_aoTowerInfo)
		{
			oTowerInfo.m_eState = CheckTowerState(oTowerInfo.m_iId);
		}
	}
	
	eTowerState CheckTowerState(int iType)
	{
		return CheckTowerState(iType, 0);
	}
	
	/// <summary>
	/// Reads the saved state (LOCKED if none) and may upgrade it. The base tower moves from LOCKED
	/// to BUY, and a tower priced in money moves from LOCKED to NOTBUY. Both changes are saved.
	/// With m_bUnlockAll set, BUY is returned without reading or writing PlayerPrefs.
	/// </summary>
	eTowerState CheckTowerState(int iType, float fMoney)
	{
		if (GameManager.m_bUnlockAll)
		{
			return eTowerState.BUY;
		}
		
		// Example: type 6 builds the key "TS_MISSILE". An int outside the enum appears as its
		// number in the key.
		eTowerState eState = (eTowerState)PlayerPrefs.GetInt(m_ksTower + (eTowerType)iType, (int)eTowerState.LOCKED);
		
		if ((iType == (int)eTowerType.BASE) && (eState == eTowerState.LOCKED))
		{
			eState = eTowerState.BUY;
			SetTowerState(iType, (int)eState);
		}
		else
		{
			// fMoney covers the parse-time call; GetMoneyPrice covers ResetTowerManager, which
			// passes 0.
			if ((fMoney > 0) || (GetMoneyPrice(iType) > 0))
			{
				if (eState == eTowerState.LOCKED)
				{
					eState = eTowerState.NOTBUY;
					SetTowerState(iType, (int)eState);
				}
			}
		}
		return eState;
	}
	
	/// <summary>
	/// Returns 0 for types at or past Count, which CheckTowerState treats as no money price.
	/// </summary>
	public float GetMoneyPrice(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return m_aoTowerInfo[iTowerType].m_fMoney;
		}
		return 0;
	}
	
	public int GetOrder(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return m_aoTowerInfo[iTowerType].m_iOrder;
		}
		return 0;
	}
	
	/// <summary>
	/// m_sName is a lookup key resolved by Language.Get on the towers sheet, not display text.
	/// </summary>
	public string GetName(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return Language.Get(m_aoTowerInfo[iTowerType].m_sName, GameManager.sk_sTOWERS_SHEET);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Types at or past Count report NOTBUY.
	/// </summary>
	public eTowerState GetTowerState(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return m_aoTowerInfo[iTowerType].m_eState;
		}
		return eTowerState.NOTBUY;
	}
	
	public string GetUnlockDescription(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return Language.Get(m_aoTowerInfo[iTowerType].m_sUnlockDescription, GameManager.sk_sTOWERS_SHEET);
		}
		return string.Empty;
	}
	
	public string GetLongDescription(int iTowerType)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			return Language.Get(m_aoTowerInfo[iTowerType].m_sLongDescription, GameManager.sk_sTOWERS_SHEET);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Saves to PlayerPrefs immediately, then updates the in-memory entry. Types at or past Count
	/// are ignored, and nothing is saved for them.
	/// </summary>
	public void SetTowerState(int iTowerType, int iState)
	{
		if (iTowerType < m_aoTowerInfo.Count)
		{
			PlayerPrefs.SetInt(m_ksTower + (eTowerType)iTowerType, iState);
			PlayerPrefs.Save();
			m_aoTowerInfo[iTowerType].m_eState = (eTowerState)iState;
		}
	}
	#endregion
}
