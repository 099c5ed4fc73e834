/*
 * Holds the configured power-ups, keeps each one's owned count and unlocked state in PlayerPrefs,
 * and launches the power-up whose button was hit. A launch is allowed only while no pause or other
 * launch is in progress. Each PowerUp entry wraps a BasePowerUp component and is found by that
 * component's type through GetPowerUp, which the type-based accessors use. The manager subscribes
 * to every type's Launched and LaunchFinished events to allow one launch at a time. It also
 * subscribes to game pause events to block launches during circle rotation or tactical pause.
 * Owned-count changes flow from the PowerUp count setter back into the manager's totals and
 * events.
 */
using UnityEngine;
using System.Collections.Generic;


public class PowerUpManager : Singleton<PowerUpManager>
{
	/// <summary>
	/// Values double as the integer type ids passed around; COUNT (6) is the number of types and
	/// bounds the loops over them.
	/// </summary>
	public enum ePowerUpType
	{
		REWIND,
		FREEZING,
		FIRERAIN,
		GOODNIGHT,
		CENTRIFUGE,
		LEVELUP,
		COUNT
	}
	
	public delegate void PowerUpManagerEvents(int iPowerUpType);
	public event PowerUpManagerEvents OnPowerUpNoMoreOwned;
	public event PowerUpManagerEvents OnPowerUpJustOwned;

	const string m_ksPUUsed = "PowerUpUsed";
	/// <summary>
	/// Prefix of the unlocked-flag key, followed by the type id; the stored value is 1 once the
	/// type is unlocked.
	/// </summary>
	const string m_ksPUSave = "PowerUp_";

	[System.Serializable]
	public class PowerUp
	{
		public delegate void PowerUpEvents();
		public delegate void PowerUpWithTypeEvents();
		
		/// <summary>
		/// Prefix of the owned-count key, followed by the type's enum name, e.g. "PU_REWIND".
		/// </summary>
		private const string m_ksPowerUp = "PU_";
		public BasePowerUp m_oPowerUp;
		public string m_oNamePU;
		public string m_oDescriptionPU;
		[HideInInspector]
		public Texture m_oTexturePU;
		public string m_sTexturePU;
		[HideInInspector]
		public Texture m_oTextureGrayedPU;
		public string m_sTextureGrayedPU;

		public int m_iPrice;
		public int m_iPrice_Standalone;
		public int m_iAvailableFromLevelUnlock;

		private bool m_bIsAvailable;
		/// <summary>
		/// -1 means the count has not been read yet; the oNumPU getter loads it from PlayerPrefs on
		/// first access.
		/// </summary>
		private int m_oNumPU = -1;
		
		
		public event PowerUpEvents UpdatedNumPU;

		/// <summary>
		/// Tries the texture name with the quality suffix first and falls back to the bare name;
		/// availability is read only when a power-up component is assigned.
		/// </summary>
		public void Init()
		{
			m_oTexturePU = Resources.Load(m_sTexturePU+Quality.GetQualitySuffix()) as Texture;
			if( m_oTexturePU == null )
				m_oTexturePU = Resources.Load(m_sTexturePU) as Texture;
			
			m_oTextureGrayedPU = Resources.Load(m_sTextureGrayedPU+Quality.GetQualitySuffix()) as Texture;
			if( m_oTextureGrayedPU == null )
				m_oTextureGrayedPU = Resources.Load(m_sTextureGrayedPU) as Texture;

			if( m_oPowerUp != null )
				m_bIsAvailable = PlayerPrefs.GetInt( m_ksPUSave + m_oPowerUp.GetPowerUpType(), 0 ) == 1;
		}

		public void Unload()
		{
			m_oTexturePU = null;
			m_oTextureGrayedPU = null;
		}

		public void UpdatePowerUpNumber()
		{
			if( UpdatedNumPU != null )
				UpdatedNumPU();
		}
		
		public bool bIsAvailable{
			get{
				return m_bIsAvailable;
			}
			set{
				if( value != m_bIsAvailable )
				{
					m_bIsAvailable = value;
				}
			}
		}

		/// <summary>
		/// Setter example: going from 1 to 0 drops the manager's owned total and fires
		/// OnPowerUpNoMoreOwned, while going from 0 to 3 raises it and fires OnPowerUpJustOwned.
		/// Any value other than -1 is saved at once; -1 only clears the cache, so the next read
		/// reloads the saved count.
		/// </summary>
		public int oNumPU {
			get{
				if( m_oNumPU == -1 ) {
					ePowerUpType _powerType = (ePowerUpType)(m_oPowerUp.GetPowerUpType());
					m_oNumPU = PlayerPrefs.GetInt(m_ksPowerUp+_powerType.ToString(),0);
				}
				return m_oNumPU;
			}
			set{
				if( m_oNumPU != value )
				{
					if (m_oNumPU <= 0 && value > 0)
					{
						PowerUpManager.Instance.IncrementNumPowerUpOwned(m_oPowerUp.GetPowerUpType());
					}
					else if (m_oNumPU > 0 && value <= 0)
					{
						PowerUpManager.Instance.DecrementNumPowerUpOwned(m_oPowerUp.GetPowerUpType());
					}
					
					m_oNumPU = value;

					if( m_oNumPU != -1 )
					{
						ePowerUpType _powerType = (ePowerUpType)(m_oPowerUp.GetPowerUpType());
						PlayerPrefs.SetInt(m_ksPowerUp+_powerType.ToString(), m_oNumPU);
						PlayerPrefs.Save();
					}
				}
			}
		}

	}

	[SerializeField] private bool m_bDemoVersion;
	[SerializeField] private PowerUp[] m_aoPowerUps;

	/// <summary>
	/// Used as a set of power-up names launched this match; the stored value is never read.
	/// MatchStarted clears it.
	/// </summary>
	private Dictionary<string, int> m_aoUsedPowerUps= new Dictionary<string, int>();
	/// <summary>
	/// Number of types with a positive count; counted in Start and kept in step by the count
	/// setter.
	/// </summary>
	private int m_iNumPowerUpOwned;
	private List<int> m_aiJustAvailablePowerUps = new List<int>();
	private int m_iNumPowerUpAvailable;
	/// <summary>
	/// True from a power-up's Launched event until its LaunchFinished; while set, PowerUpLaunch
	/// returns early.
	/// </summary>
	private bool m_bPowerUpLaunched;
	
	private bool m_bPauseForCircleRotation;
	private bool m_bPauseForTacticalPause;

	private sGUIRoot m_oRoot;
	
	/// <summary>
	/// Game events are hooked only in the GameLevel scene, while launch events are hooked for every
	/// type; GetPowerUp logs a warning for any type without an entry.
	/// </summary>
	private void OnEnable()
	{	
		if( Application.loadedLevelName.Equals( "GameLevel" ) )
		{
			GameManager.Instance.OnPauseForCircleRotation += PauseForCircleRotation;
			GameManager.Instance.OnUnpauseForCircleRotation += UnpauseForCircleRotation;
			GameManager.Instance.OnTacticalPause += PauseForTacticalPause;
			GameManager.Instance.OnTacticalUnpause += UnpauseForTacticalPause;
			GameManager.Instance.OnMatchStarted += MatchStarted;
		}
		
		for (int i = 0; i < (int)(ePowerUpType.COUNT); i++)
		{
			RegisterLaunched(i, PowerUpLaunched);
			RegisterLaunchFinished(i, PowerUpLaunchFinished);
		}

		// PowerUpLaunch depends on this root to learn which button was hit.
		GameObject _gui = GameObject.Find("SGUI_Game");
		if( _gui != null )
		{
			m_oRoot = _gui.GetComponent<sGUIRoot>();
		}
	}

	protected override void OnApplicationQuit()
	{
		if( Application.loadedLevelName.Equals( "GameLevel" ) )
		{
			GameManager.Instance.OnPauseForCircleRotation -= PauseForCircleRotation;
			GameManager.Instance.OnUnpauseForCircleRotation -= UnpauseForCircleRotation;
			GameManager.Instance.OnTacticalPause -= PauseForTacticalPause;
			GameManager.Instance.OnTacticalUnpause -= UnpauseForTacticalPause;
			GameManager.Instance.OnMatchStarted -= MatchStarted;
		}
		
		for (int i = 0; i < (int)(ePowerUpType.COUNT); i++)
		{
			DeregisterLaunched(i, PowerUpLaunched);
			DeregisterLaunchFinished(i, PowerUpLaunchFinished);
		}
		
		base.OnApplicationQuit();
	}

	protected static string m_sName = "PowerUpManager";

	/// <summary>
	/// Counts owned and unlocked entries after Init has loaded each one's state; reading oNumPU
	/// here also fills its cache.
	/// </summary>
	private void Start()
	{
		for (int i = 0; m_aoPowerUps != null && i < m_aoPowerUps.Length; i++)
		{
			m_aoPowerUps[i].Init();
			if( m_aoPowerUps[i].oNumPU > 0 ) 
			{
				m_iNumPowerUpOwned++;
			}
			if( m_aoPowerUps[i].bIsAvailable )
			{
				m_iNumPowerUpAvailable++;
			}
		}
	}

	protected override void OnDestroy()
	{
		for (int i = 0; i < m_aoPowerUps.Length; i++)
		{
			m_aoPowerUps[i].Unload();
			m_aoPowerUps[i] = null;
		}
		base.OnDestroy();
	}

	private void PowerUpLaunched()
	{
		m_bPowerUpLaunched = true;
	}

	private void PowerUpLaunchFinished()
	{
		m_bPowerUpLaunched = false;
	}

	public bool IsPowerUpLaunched()
	{
		return m_bPowerUpLaunched;
	}

	public void MatchStarted()
	{
		m_aoUsedPowerUps.Clear();
		m_bPowerUpLaunched = false;
		m_aiJustAvailablePowerUps.Clear();
	}
	
	/// <summary>
	/// Builds one string with each used name prefixed by a dash, e.g. "-A-B" for two names; it is
	/// empty when none were used.
	/// </summary>
	public string GetUsedPowerUpsList()
	{
		string sDataString = string.Empty;
		
		foreach(string key in m_aoUsedPowerUps.Keys)
		{
			sDataString += "-"+key;		
		}
		
		return sDataString;
	}
	
	public void PauseForCircleRotation()
	{
		m_bPauseForCircleRotation = true;
	}
	
	public void UnpauseForCircleRotation()
	{
		m_bPauseForCircleRotation = false;
	}
	
	public void PauseForTacticalPause()
	{
		m_bPauseForTacticalPause = true;
	}
	
	public void UnpauseForTacticalPause()
	{
		m_bPauseForTacticalPause = false;
	}

	/// <summary>
	/// Sets every cached count to -1 so it is reloaded; any entry that held a positive count also
	/// lowers the owned total and raises OnPowerUpNoMoreOwned on the way.
	/// </summary>
	private void ResetPowerUpManager()
	{		
		for (int i = 0; i < m_aoPowerUps.Length; i++)
		{
			m_aoPowerUps[i].oNumPU = -1;
		}		
	}
	
	public bool bDemoVersion{
		get{
			return m_bDemoVersion;
		}
	}

	/// <summary>
	/// The type comes from the PUBaseGUI on the button the GUI root reports as hit.
	/// </summary>
	public void PowerUpLaunch()
	{
		if( m_bPauseForCircleRotation || m_bPauseForTacticalPause || m_bPowerUpLaunched  )
			return;

		if( m_oRoot.m_oButtonHitByRay != null)
		{
			PUBaseGUI _temp = m_oRoot.m_oButtonHitByRay.gameObject.GetComponent<PUBaseGUI>();
			
			int _type = _temp.GetElementType();

			PowerUp _powerUp = GetPowerUp( _type );
			
			// One charge is spent before Launch, and the name is recorded only once per match
			// however often it is used.
			if( _powerUp.oNumPU > 0 )
			{				
				SubtractPowerUp( _type );
				
				if( !m_aoUsedPowerUps.ContainsKey( _powerUp.m_oNamePU ) )
				{
					m_aoUsedPowerUps.Add( _powerUp.m_oNamePU, 1 );
				}

				_powerUp.m_oPowerUp.Launch();
			}
			else
			{
				// With no charges left, the tap opens the power-up store instead.
				BuyPowerUpInGame();
			}
		}
	}

	/// <summary>
	/// Opens the store on the power-up page and sets a pause that leaves the GUI unchanged. While a
	/// circle is rotating, the rotation pause is ended with false before Pause is called.
	/// </summary>
	private void BuyPowerUpInGame()
	{
		StoreManager.Instance.m_oMainStore.Show();
		StoreManager.Instance.m_oPowerUpStore.PowerUpButtonPressed();

		CirclesManager.Instance.DiscardTouch();
		
		MenuManager.Instance.PauseWithoutGUIChange = true;

		if( CirclesManager.Instance.IsAnyCircleRotating() )
		{
			GameManager.Instance.UnpauseAfterCirlceRotation(false);
			GameManager.Instance.Pause();
		}
		else
		{
			GameManager.Instance.Pause();
		}
	}

	/// <summary>
	/// Goes through the count setter, so saving and owned-total events happen there; UpdatedNumPU
	/// listeners are notified afterwards.
	/// </summary>
	public void AddPowerUp(int iType, int iNum)
	{
		PowerUp oPowerUp = GetPowerUp( iType );
		
		if (oPowerUp != null)
		{
			oPowerUp.oNumPU+=iNum;
			oPowerUp.UpdatePowerUpNumber();
		}
	}

	private void SubtractPowerUp(int iType)
	{
		PowerUp oPowerUp = GetPowerUp( iType );

		if ( oPowerUp != null )
		{
			oPowerUp.oNumPU--;
			oPowerUp.UpdatePowerUpNumber();
		}
	}

	/// <summary>
	/// Returns 0 for an unknown type; for a known one, the saved count is loaded on the first call.
	/// </summary>
	public int GetPowerUpNumber(int iType)
	{
		PowerUp oPowerUp = GetPowerUp( iType );

		if ( oPowerUp != null )
		{
			return oPowerUp.oNumPU;
		}
		
		return 0;
	}
	
	public Texture GetPowerUpTexture(int iType)
	{
		PowerUp oPowerUp = GetPowerUp( iType );

		if ( oPowerUp != null )
		{
			return oPowerUp.m_oTexturePU;
		}

		return null;
	}
	
	public Texture GetPowerUpTextureGrayed(int iType)
	{
		PowerUp oPowerUp = GetPowerUp( iType );

		if ( oPowerUp != null )
		{
			return oPowerUp.m_oTextureGrayedPU;
		}
		
		return null;
	}
	
	public string GetPowerUpName( int iType )
	{
		PowerUp oPowerUp = GetPowerUp( iType );

		if ( oPowerUp != null )
		{
			return Language.Get(oPowerUp.m_oNamePU,GameManager.sk_sPU_SHEET);
		}

		return string.Empty;
	}
	
	public string GetPowerUpDescription( int iType )
	{
		PowerUp oPowerUp = GetPowerUp( iType );
		
		if ( oPowerUp != null )
		{
			return Language.Get(oPowerUp.m_oDescriptionPU,GameManager.sk_sPU_SHEET);
		}
		
		return string.Empty;
	}

	public int GetPowerUpPrice( int iType )
	{
		PowerUp oPowerUp = GetPowerUp( iType );
		
		if ( oPowerUp != null )
		{
			return oPowerUp.m_iPrice;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Called from the count setter when a count rises from zero or less to above zero;
	/// DecrementNumPowerUpOwned covers the opposite crossing.
	/// </summary>
	public void IncrementNumPowerUpOwned(int iPowerUpType)
	{
		m_iNumPowerUpOwned++;
		
		if (OnPowerUpJustOwned != null)
		{
			OnPowerUpJustOwned(iPowerUpType);
		}
	}
	
	public void DecrementNumPowerUpOwned(int iPowerUpType)
	{
		m_iNumPowerUpOwned--;
		
		if (OnPowerUpNoMoreOwned != null)
		{
			OnPowerUpNoMoreOwned(iPowerUpType);
		}
	}
	
	public int GetNumPowerUpOwned()
	{
		return m_iNumPowerUpOwned;
	}
	
	public int[] GetPowerUpOwned()
	{
		List<int> alPowerOwned = new List<int>();
		
		for (int i = 0; i < m_aoPowerUps.Length; i++)
		{
			if (m_aoPowerUps[i].oNumPU > 0)
			{
				alPowerOwned.Add(m_aoPowerUps[i].m_oPowerUp.GetPowerUpType());
			}
		}
		
		return alPowerOwned.ToArray();
	}

	public bool IsPowerUpActive(int iType)
	{
		PowerUp oPowerUp = GetPowerUp( iType );
		
		if ( oPowerUp != null )
		{
			return oPowerUp.m_oPowerUp.IsActive();
		}
		
		return false;
	}
	
	public List<int> GetJustAvailablePowerUps()
	{
		return m_aiJustAvailablePowerUps;
	}
	
	/// <summary>
	/// Marks the type unlocked in PlayerPrefs and adds it to the just-available list once; the
	/// available total grows on every call.
	/// </summary>
	public void SetPowerUpAvailable(int iType)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			if (!m_aiJustAvailablePowerUps.Contains(iType))
			{
				m_aiJustAvailablePowerUps.Add(iType);
			}
			PlayerPrefs.SetInt(m_ksPUSave + oPowerUp.m_oPowerUp.GetPowerUpType(), 1);
			PlayerPrefs.Save();
			oPowerUp.bIsAvailable = true;
			m_iNumPowerUpAvailable++;
		}
	}
	
	public void NoMoreJustAvailablePowerUps(int iType)
	{
		if (m_aiJustAvailablePowerUps.Contains(iType))
		{
			m_aiJustAvailablePowerUps.Remove(iType);
		}
	}

	/// <summary>
	/// With unlock-all set, every type is reported, giving 6 regardless of saved state.
	/// </summary>
	public int GetNumPowerUpAvailable()
	{
		if (GameManager.m_bUnlockAll)
		{
			return (int)(ePowerUpType.COUNT);
		}
		return m_iNumPowerUpAvailable;
	}

	public List<int> GetPowerUpAvailableList()
	{
		List<int> aList = new List<int>();
		
		for (int i = 0;  i < (int)ePowerUpType.COUNT; i++)
		{
			// Types without an entry are skipped unless unlock-all is set, in which case every id
			// from 0 to 5 is listed.
			PowerUp oPowerUp = GetPowerUp(i);
			
			if (GameManager.m_bUnlockAll || (oPowerUp != null && oPowerUp.bIsAvailable))
			{
				aList.Add(i);
			}
		}
		
		return aList;
	}
	
	public bool IsPowerUpAvailable(int iType)
	{
		if (GameManager.m_bUnlockAll)
		{
			return true;
		}
		
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			return oPowerUp.bIsAvailable;
		}
		
		return false;	
	}
	
	/// <summary>
	/// Returns -1 when the type has no entry.
	/// </summary>
	public int IsPowerUpAvailableFromLevel(int iType)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			return oPowerUp.m_iAvailableFromLevelUnlock;
		}
		
		return -1;	
	}

	public void RegisterLaunched(int iType, BasePowerUp.PowerUpEvents actLaunched)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.m_oPowerUp.Launched += actLaunched;
		}		
	}
	
	public void DeregisterLaunched(int iType, BasePowerUp.PowerUpEvents actLaunched)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.m_oPowerUp.Launched -= actLaunched;
		}		
	}
	
	public void RegisterLaunchFinished(int iType, BasePowerUp.PowerUpEvents actLaunchFinished)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.m_oPowerUp.LaunchFinished += actLaunchFinished;
		}		
	}
	
	public void DeregisterLaunchFinished(int iType, BasePowerUp.PowerUpEvents actLaunchFinished)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.m_oPowerUp.LaunchFinished -= actLaunchFinished;
		}
	}
	
	public void RegisterUpdateNumPU(int iType, PowerUp.PowerUpEvents actUpdateNumPU)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.UpdatedNumPU += actUpdateNumPU;
		}	
	}
	
	public void DeregisterUpdateNumPU(int iType, PowerUp.PowerUpEvents actUpdateNumPU)
	{
		PowerUp oPowerUp = GetPowerUp(iType);
		
		if (oPowerUp != null)
		{
			oPowerUp.UpdatedNumPU -= actUpdateNumPU;
		}	
	}

	/// <summary>
	/// A linear search returning the first entry whose component reports the type; entries without
	/// a component are skipped. If nothing matches, it returns null and logs a warning.
	/// </summary>
	public PowerUp GetPowerUp(int iType)
	{
		PowerUp oPowerUp = null;

		for (int i = 0; m_aoPowerUps != null && i < m_aoPowerUps.Length && oPowerUp == null; i++)
		{
			if (m_aoPowerUps[i].m_oPowerUp != null && m_aoPowerUps[i].m_oPowerUp.GetPowerUpType() == iType)
			{
				oPowerUp = m_aoPowerUps[i];
			}
		}

		if (oPowerUp == null)
		{
			Debug.LogWarning("Did you forget to add a PowerUp?");
		}

		return oPowerUp;
	}
}
