using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pools towers per type, reads their per-upgrade stats from TowerXMLManager, limits overlapping
/// shoot sounds, and pauses the active towers along with the match.
/// </summary>
public class TowerManager	: Singleton<TowerManager> {

	
	public delegate void TowerManagerEvent(BaseTower oTower);
	public event TowerManagerEvent		OnTowerBuilt;
	public event TowerManagerEvent		OnTowerDeleted;
	
	/// <summary>
	/// Up to this many shoot sounds may start within any mc_fAudioInibitionTime window.
	/// </summary>
	private const int					mc_iMaxShootAutio		=	4;
	private const float					mc_fAudioInibitionTime	=	0.5f;
	
	[SerializeField]
	private		string[]				m_asTowerPrefabName;
	
	[SerializeField]
	private		TowerNewSelectionGUI	m_oSelectionInterface;
	
	[SerializeField]
	private		AdviceManager			m_oAdviceManager;
	
	[SerializeField]
	private		Wiki					m_oWiki;
	
	[SerializeField]
	private		Color[]					m_aoTowerColors;
	
	/// <summary>
	/// Holds one tower type. Its towers are instantiated inactive up front, and m_iNextFreeTower is
	/// where the wrap-around search for a free one begins.
	/// </summary>
	public class TowerPool
	{
		public		List<BaseTower> 	m_aoTowers;
		public		int					m_iNextFreeTower;
	}
	
	private		List<TowerPool>			m_aoTowerPool	=	new List<TowerPool>();
	/// <summary>
	/// Keys are tower type numbers as strings. Only the set of keys is read, so the value is always
	/// 1.
	/// </summary>
	private		Dictionary<string, int>			m_aoTowerUsed	=	new Dictionary<string, int>();
	
	private		AudioSource				m_oUpgradeAudio;
	
	private		TimerUtils[]			m_oAudioShootTimer;
	private		int						m_iTotalAudioShoot;
	private		int						m_iLastAudioTimer;
	
	private		bool					m_bNewTowerIsChecked;
	
	/// <summary>
	/// Holds the tower type waiting to be announced by NewTowerAvaiable, or -1 when none is
	/// pending.
	/// </summary>
	private		int						m_iNewTowerAvailable	=	-1;
	
	private		bool					m_bTowerCreationAndUpgrade	=	true;
	
	/// <summary>
	/// Per tower type, this records whether the player has already been shown it as new. It is
	/// stored in PlayerPrefs as "NewTowerAvailable_" plus the type number.
	/// </summary>
	private		bool[]					m_abNewTowerCheck;
	private		BarrierManager			m_oBarrierManager;
	
	private		GameObject				m_oGUICamera;
	
	private		TowerXMLManager		m_oTowerXMLManager;
	
	/// <summary>
	/// A single flag covers both the regular pause and the circle-rotation pause. While either is
	/// on, the other pause call does nothing, and either unpause call resumes the towers.
	/// </summary>
	private		bool					m_bPaused;
	private		bool 					m_bPausedForTutorial = false;

	#region Constants
	private const string				m_ksNewTowerAvailable	= 	"NewTowerAvailable_";
	private const string				m_ksGUICameraTag		=	"GUICamera";
	#endregion
	
	protected static new string m_sName	=	"TowerManager";

	#region MonoBehaviour functions
	
	void Start()
	{
		// BarrierManager must sit on this GameObject, because the pools create barrier pools
		// through it.
		m_oBarrierManager	=	gameObject.GetComponent<BarrierManager>();
	
		m_oUpgradeAudio		=	gameObject.AddComponent<AudioSource>();
		m_oUpgradeAudio.loop=	false;
		
		// There is one timer per concurrent shoot-sound slot, used in turn by CanPlayShootSound.
		m_oAudioShootTimer	=	new TimerUtils[mc_iMaxShootAutio];
		for(int a=0; a<mc_iMaxShootAutio; a++)
		{
			m_oAudioShootTimer[a]	=	gameObject.AddComponent<TimerUtils>();
		}
		
		m_oTowerXMLManager	=	Singleton<TowerXMLManager>.Instance;

		// CheckNewTowersAvailable and MatchStarted index this array by tower type.
		m_abNewTowerCheck	=	new bool[(int)TowerXMLManager.eTowerType.COUNT];
		
		m_oGUICamera = 		GameObject.FindWithTag(m_ksGUICameraTag);
	}

	/// <summary>
	/// Subscribe to the necesary events. 
	/// </summary>
	void OnEnable()
	{
		// Make sure that we are only suscribed to the events if we are in the game level
		if(Application.loadedLevelName.Equals("GameLevel"))
		{
			GameManager.Instance.OnMatchStarted		+=	MatchStarted;	
			GameManager.Instance.OnPause			+=	Pause;
			GameManager.Instance.OnUnpause			+=	UnPause;
			GameManager.Instance.OnTacticalPause	+=	Pause;
			GameManager.Instance.OnTacticalUnpause	+=	UnPause;
			GameManager.Instance.OnPauseForCircleRotation	+=	PauseForCircleRotation;
			GameManager.Instance.OnUnpauseForCircleRotation	+=	UnPauseForCircleRotation;
			GameManager.Instance.OnMatchFinished	+=	MatchFinished;
			GameManager.Instance.OnRestartMatch		+=	ResetTowers;
			
			LevelsManager.Instance.OnLevelSelected	+= 	CheckNewTowersAvailable;
		}
	}
	#endregion
	
	
	#region Singleton override

	/// <summary>
	/// We unsuscribe from the events in the game if we are going to the menu scene or the shop scene. Other
	/// way the Singlegame instance would try to suscribe and will crash.
	/// </summary>
	protected override void OnDisable()
	{
		// First we check if we are unsuscribing from the game, Because when we are in the menu scene there aren't GameManager instances, and them we don't need 
		// to unsuscribe from them. 
		if(Application.loadedLevelName.Equals("GameLevel") && LevelsManager.IsAvailable && GameManager.IsAvailable)
		{
			GameManager.Instance.OnMatchStarted		-=	MatchStarted;	
			GameManager.Instance.OnPause			-=	Pause;
			GameManager.Instance.OnUnpause			-=	UnPause;
			GameManager.Instance.OnTacticalPause	-=	Pause;
			GameManager.Instance.OnTacticalUnpause	-=	UnPause;
			GameManager.Instance.OnPauseForCircleRotation	-=	PauseForCircleRotation;
			GameManager.Instance.OnUnpauseForCircleRotation	-=	UnPauseForCircleRotation;
			GameManager.Instance.OnMatchFinished	-=	MatchFinished;
			GameManager.Instance.OnRestartMatch		-=	ResetTowers;
			
			LevelsManager.Instance.OnLevelSelected	-= 	CheckNewTowersAvailable;
			
		}
		
		// All pools are emptied here, so the next CreateTowersPool rebuilds them from index 0 and
		// keeps the type alignment.
		for(int a=0; a<m_aoTowerPool.Count; a++)
		{
			for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
			{
				Destroy(m_aoTowerPool[a].m_aoTowers[b]);
				m_aoTowerPool[a].m_aoTowers[b]	=	null;
			}
			m_aoTowerPool[a].m_aoTowers.Clear();
		}
		m_aoTowerPool.Clear();
		
		base.OnDisable();
	}

	#endregion	

	
	#region Events
	 

	/// <summary>
	/// Called when the match	ends.
	/// </summary>
	private void MatchFinished()
	{

		// The seen flags are saved here only when the match ends with lives left.
		if(PlayerBase.Instance.CurrentPlayerLives>0)
		{
			UpdateNewTowersAvailable();			
		}
	}


	/// <summary>
	/// When we select the level we check all the towers that are available in this level, to see if we should show
	/// an advice showing them, and add them to the s
	/// </summary>
	private void CheckNewTowersAvailable()
	{
		// Seen flags are reloaded from PlayerPrefs on every level selection, dropping any not
		// saved in the previous match. Missing keys read as 0, meaning not seen.
		for(int a=0; a<m_abNewTowerCheck.Length; a++)
		{
			m_abNewTowerCheck[a]		=	PlayerPrefs.GetInt(m_ksNewTowerAvailable+a, 0)==1;
		}
	}

	/// <summary>
	/// Gets the used tower in level.
	/// </summary>
	/// <returns>The used tower in level.</returns>
	public string GetUsedTowerInLevel(){
		// Example: towers 0 and 3 used gives "-0-3", and no towers gives an empty string. Entries
		// are not sorted.
		string strTowers = string.Empty;
		foreach(string used in m_aoTowerUsed.Keys){
			strTowers += "-" +used.ToString();
		}
		return strTowers;
	}
	
	/// <summary>
	/// Callback event for Match start. If we are in the tutorial we need to start pausing the character.
	/// </summary>
	public void MatchStarted()
	{
		// The selection GUI is looked up again at every match start, replacing any wired
		// reference, and "SGUI_Game" must exist.
		m_oSelectionInterface   =   GameObject.Find("SGUI_Game").GetComponent<TowerNewSelectionGUI>();
		for(int a=0; a<m_aoTowerPool.Count; a++)
		{
			// Only the search start is reset here; GetNewTower still skips active towers.
			m_aoTowerPool[a].m_iNextFreeTower	=	0;
		}
		m_aoTowerUsed.Clear();
			
		
		// Only the first unseen available tower is announced per check. m_bNewTowerIsChecked stays
		// true until ResetTowers, so a restart can announce the next one.
		if(GameManager.m_bUnlockAll==false && m_bNewTowerIsChecked==false)   // Check if we are already examining the new tower that is available.
		{
			m_bNewTowerIsChecked 	=  true;
			
			List<int> 			aiPosibleTowers	=	LevelsManager.Instance.GetAvailableTowerList();

			for(int a=0; a<aiPosibleTowers.Count; a++) // Check if we have an available tower that we have not shown yet
			{					
				if(m_abNewTowerCheck[aiPosibleTowers[a]]==false)
				{
					m_abNewTowerCheck[aiPosibleTowers[a]]	=	true;
					
					if(m_oAdviceManager!=null) // It shoudln't be null, but better check.
					{
						m_iNewTowerAvailable				=	aiPosibleTowers[a];					
						StartCoroutine(Wait(0.5f, NewTowerAvaiable));
						// This returns before the circles start and before creation is re-enabled.
						// NewTowersConfirmed starts the circles once the advice is closed.
						return;
					}
				}
			}
		
		}
		// Building and upgrading are re-enabled for the new match.
		m_bTowerCreationAndUpgrade	=	true;
		CirclesManager.Instance.StartMatch();
	}
	
	/// <summary>
	/// Called when a new tower is available
	/// </summary>
	private void NewTowerAvaiable()
	{		
		// While the advice is shown, the game pauses without switching the GUI.
		MenuManager.Instance.PauseWithoutGUIChange	=	true;
		Wiki.TowerWiki 	oWiki						= 	m_oWiki.GetTowerWiki(m_iNewTowerAvailable);
		m_oAdviceManager.ShowAdviceTower(oWiki, NewTowersConfirmed);
		m_iNewTowerAvailable						=	-1;
		GameManager.Instance.Pause();
	}
	
	/// <summary>
	/// Store to player prefs those towers that are new.
	/// </summary>
	private void UpdateNewTowersAvailable()
	{
		for(int a=0; a<m_abNewTowerCheck.Length; a++)
		{
			if(m_abNewTowerCheck[a])
			{
				PlayerPrefs.SetInt(m_ksNewTowerAvailable + a, 1);
			}
			else
			{
				PlayerPrefs.SetInt(m_ksNewTowerAvailable + a, 0);
			}
		}
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Called after knowing that we have a new tower.
	/// </summary>
	private void NewTowersConfirmed()
	{
		CirclesManager.Instance.StartMatch();
		// The announced tower is saved as seen right away, whatever the match result.
		UpdateNewTowersAvailable();

		// After the advice's out animation, the game goes back to the state it was in: the
		// tactical pause or the match.
		if(GameManager.Instance.IsInTacticalPause())
		{
			StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.ForceTacticalPause));
		}
		else
		{
			StartCoroutine(Wait(m_oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match));
		}
		
	}
	
	/// <summary>
	/// Gets called when a specific time has passed
	/// </summary>
	/// <returns>The wait.</returns>
	/// <param name="fTime">F time.</param>
	/// <param name="OnAfterWait">On after wait.</param>
	private IEnumerator Wait(float fTime, System.Action OnAfterWait )
	{
		// WaitForSeconds counts scaled time, so with timeScale 0 the callback keeps waiting.
		yield return new WaitForSeconds(fTime);
		OnAfterWait();
	}
	
	#endregion
	#region Initialization
	/// <summary>
	/// Deactivate all the towers available and resets the interface
	/// </summary>
	public void ResetTowers()
	{
		for(int a=0; a<m_aoTowerPool.Count; a++)
		{
			for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
			{
				// Only active towers need deactivating; inactive ones are already free in the
				// pool.
				if(m_aoTowerPool[a].m_aoTowers[b].gameObject.activeInHierarchy)
				{
					m_aoTowerPool[a].m_aoTowers[b].Deactivate();
				}
			}
		}
		m_oSelectionInterface.DiscardTowerSelection();
		// This lets the next MatchStarted look for a new tower to announce.
		m_bNewTowerIsChecked	=	false;
	}
	
	#endregion
	
	#region Audio
	/// <summary>
	/// Plays the upgrade audio.
	/// </summary>
	/// <param name="oUpgradeSound">Upgrade sound to play.</param>
	public void PlayUpgradeAudio(AudioClip oUpgradeSound)
	{
		Singleton<SoundManager>.Instance.PlaySound(m_oUpgradeAudio, oUpgradeSound, false);
	}

	/// <summary>
	/// Check if we can play shoot audio
	/// </summary>
	/// <returns><c>true</c> if this instance can play shoot sound; otherwise, <c>false</c>.</returns>
	public bool CanPlayShootSound()
	{
		// Each accepted sound holds a timer slot for mc_fAudioInibitionTime, and slots are taken
		// round-robin. All timers share one duration, so the next slot in turn is the oldest and
		// has finished whenever the count is below the maximum. Example: four shots in one frame
		// pass, and a fifth returns false until 0.5 s later.
		if(m_iTotalAudioShoot<mc_iMaxShootAutio)
		{
			m_oAudioShootTimer[m_iLastAudioTimer].Start(mc_fAudioInibitionTime, DecreaseShootAudio);
			m_iLastAudioTimer		=	(m_iLastAudioTimer+1)%mc_iMaxShootAutio;
			m_iTotalAudioShoot++;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Check if we can play is called for a certain time, to see if we should play the sound.
	/// </summary>
	private void DecreaseShootAudio()
	{
		m_iTotalAudioShoot--;
	}
	#endregion
	#region Tower Attributes
	
	/// <summary>
	/// Returns the BarrierManager
	/// </summary>
	/// <returns>The barrier manager.</returns>
	public BarrierManager GetBarrierManager()
	{
		return m_oBarrierManager;
	}
	
	
	/// <summary>
	/// Gets the distance that the tower can shoot
	/// </summary>
	/// <returns>The shoot distance.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetDefenceDistance(int iTowerType, int iCurrentUpgrade)
	{	
		// Upgrade -1, or an index past the last upgrade, reads the base tower value. A type past
		// the info list returns 0.
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fDefenceDistance;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fShootDistance;
			}
		}
		return 0.0f;
		
	}
	
	/// <summary>
	/// Gets the inhibition duration for a certain tower
	/// </summary>
	/// <returns>The inhibition duration.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetBarrierDuration(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fBarrierDuration;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fBarrierDuration;
			}
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Gets the damage distance for a certain tower
	/// </summary>
	/// <returns>The damage distance.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetDamageDistance(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fDamageDistance;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fDamageDistance;
			}
		}
		return 0.0f;
		
	}
	
	/// <summary>
	/// Gets the continuous duration for a certain tower
	/// </summary>
	/// <returns>The continuous duration.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetContinuousDuration(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fContinuousDuration;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fContinuousDuration;
			}
		}
		return 0.0f;		
	}
	
	/// <summary>
	/// Gets the max length of the chain length for the chain activated tower
	/// </summary>
	/// <returns>The max chain length.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public int GetMaxChainLength(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_iMaxChainLength;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_iMaxChainLength;
			}
		}
		return 0;		
	}
	
	/// <summary>
	/// Gets the chain attack distance for a certain tower
	/// </summary>
	/// <returns>The chain attack distance.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetChainAttackDistance(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fChainAttackDistance;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fChainAttackDistance;
			}
		}
		return 0.0f;		
	}
	
	/// <summary>
	/// Gets the flying dmg multiplier.
	/// </summary>
	/// <returns>The flying dmg multiplier.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetFlyingDmgMultiplier(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade==-1 || iCurrentUpgrade>=m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fFlyingDmgMultiplier;
			}
			else
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fFlyingDmgMultiplier;
			}
		}
		return 0.0f;
	}
	
	/// <summary>
	/// Gets the width of the laser beam.
	/// </summary>
	/// <returns>The laser beam width.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iUpgrade">Upgrade.</param>
	public float GetLaserBeamWidth(int iTowerType, int iUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			// The base width is scaled by the upgrade multiplier, which is 1 without a valid
			// upgrade. Example: base 0.2 with multiplier 1.5 gives 0.3.
			float fMultipliyer	=	1.0f;
			if(iUpgrade!=-1 && iUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				fMultipliyer				=	m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iUpgrade].m_fLaserBeamWidthMultiplier;
			}
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fLaserBeamWidth*fMultipliyer;
		}
		return 0.0f;
	}

	/// <summary>
	/// Gets the shot frquency.
	/// </summary>
	/// <returns>The shot frquency.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public float GetShotFrquency(int iTowerType)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fShootFrequency;
		}
		// An unknown type returns 1.
		return 1.0f;
	}
	
	/// <summary>
	/// Gets the projectile speed.
	/// </summary>
	/// <returns>The projectile speed.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public float GetProjectileSpeed(int iTowerType)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fPojectileSpeed;
		}
		return 1.0f;
	}
	
	/// <summary>
	/// Gets the damage for the specific tower type.
	/// </summary>
	/// <returns>The damage.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iEnemyType">Enemy type.</param>
	public float GetDamage(int iTowerType, int iEnemyType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			float			fUpgradeMultiplayer		=	1;
			
			if(iCurrentUpgrade!=-1 && iCurrentUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				fUpgradeMultiplayer				=	m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fDamageMultiplayer;
			}
			
			// Enemy types without an entry of their own use the entry keyed -1, which must exist
			// or the lookup throws. Example: base damage 10 with an upgrade multiplier of 1.5
			// gives 15.
			if(m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_afDamage.ContainsKey(iEnemyType))
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_afDamage[iEnemyType]*fUpgradeMultiplayer;
			}
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_afDamage[-1]*fUpgradeMultiplayer;
		}
		return 0.0f;
	}	
	
	
	/// <summary>
	/// Gets the slowdown factor.
	/// </summary>
	/// <returns>The slowdown factor.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetSlowdownFactor(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			// Here the upgrade's own value replaces the base value instead of scaling it. An
			// unknown type returns 1.
			if(iCurrentUpgrade!=-1 && iCurrentUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fSlowDownFactor;
			}
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fSlowdownFactor;
		}
		return 1.0f;
	}
	
	/// <summary>
	/// Gets the slowdown duration.
	/// </summary>
	/// <returns>The slowdown duration.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetSlowdownDuration(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			if(iCurrentUpgrade!=-1 && iCurrentUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fSlowDownDuration;
			}
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fSlowdownDuration;
		}
		return 1.0f;
	}
	
	/// <summary>
	/// Gets the enemy stop duration.
	/// </summary>
	/// <returns>The enemy stop duration.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iCurrentUpgrade">Current upgrade.</param>
	public float GetEnemyStopDuration(int iTowerType, int iCurrentUpgrade)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			float			fUpgradeMultiplayer		=	1;
			
			if(iCurrentUpgrade!=-1 && iCurrentUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
			{
				// This uses the upgrade's damage multiplier. Example: a base stop of 2 s with a
				// multiplier of 1.5 gives 3 s.
				fUpgradeMultiplayer				=	m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iCurrentUpgrade].m_fDamageMultiplayer;
			}		
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_fStopDuration*fUpgradeMultiplayer;
		}
		return 0.0f;
	}

	#endregion
	
	#region Towers Pool
	/// <summary>
	/// Fills the pool of towers for every tower
	/// </summary>
	public void CreateTowersPool()
	{
		
		List<int>		aiAvailableTowers	=	LevelsManager.Instance.GetAvailableTowerList();
		int 			iMaxCreationTowers  =   LevelsManager.Instance.GetTotalSlotEnabledOfLevel() ; 
		// One pool is added per tower type, so m_aoTowerPool[type] lines up with the type number.
		// Types not available in this level get an empty pool to keep that alignment.
		for(int a=0; a<(int)TowerXMLManager.eTowerType.COUNT && a<m_asTowerPrefabName.Length ; a++)
		{
			TowerPool	oTowerPool						=   new TowerPool();
			oTowerPool.m_aoTowers				=	new List<BaseTower>();
			oTowerPool.m_iNextFreeTower				=	0;
			
			if(aiAvailableTowers.Contains(a))
			{
				// Laser and stop towers need their barrier pools to be created alongside them.
				if(a==(int)TowerXMLManager.eTowerType.LASER)
				{
					m_oBarrierManager.CreatePool(BarrierManager.eBarrierType.LASER);
				}
				
				if(a==(int)TowerXMLManager.eTowerType.STOP)
				{
					m_oBarrierManager.CreatePool(BarrierManager.eBarrierType.ICE);
				}				
				
				GameObject oTowerPrefab  			= (GameObject)Resources.Load("Towers/"+m_asTowerPrefabName[a]);				
				// Each available type gets one tower per enabled slot, so every slot could hold
				// that type at once.
				for(int b=0; b<iMaxCreationTowers; b++)
				{									
					GameObject oTowerObject			=	GameObject.Instantiate(oTowerPrefab) as GameObject;
					oTowerObject.transform.parent	=	this.transform;
					BaseTower oTower				= 	oTowerObject.GetComponent<BaseTower>();
					
					// Pooled towers start inactive; being active in the hierarchy is what marks a
					// tower as in use.
					oTower.gameObject.SetActive(false);	
					oTowerPool.m_aoTowers.Add(oTower);
				}
				oTowerPrefab				=	null;
			}
			m_aoTowerPool.Add(oTowerPool);
		}
	}
	
	public void AddExtraTowersToPools(List<int> aiExtraTowers){
		int 			iMaxCreationTowers  =   LevelsManager.Instance.GetTotalSlotEnabledOfLevel() ; 
		
		for(int a=0; a< aiExtraTowers.Count; a++){
			int indexTowerPrefab = aiExtraTowers[a];
			// Only pools that exist and are still empty are filled, so repeating a type adds no
			// more towers.
			if(indexTowerPrefab<m_aoTowerPool.Count && m_aoTowerPool[indexTowerPrefab].m_aoTowers.Count == 0){
				if(indexTowerPrefab==(int)TowerXMLManager.eTowerType.LASER)
				{
					m_oBarrierManager.CreatePool(BarrierManager.eBarrierType.LASER);
				}
				
				if(indexTowerPrefab==(int)TowerXMLManager.eTowerType.STOP)
				{
					m_oBarrierManager.CreatePool(BarrierManager.eBarrierType.ICE);
				}			
				GameObject oTowerPrefab  			= (GameObject)Resources.Load("Towers/"+m_asTowerPrefabName[indexTowerPrefab]);				
				for(int b=0; b<iMaxCreationTowers; b++)
				{									
					GameObject oTowerObject			=	GameObject.Instantiate(oTowerPrefab) as GameObject;
					oTowerObject.transform.parent	=	this.transform;
					BaseTower oTower				= 	oTowerObject.GetComponent<BaseTower>();
					
					oTower.gameObject.SetActive(false);	
					m_aoTowerPool[indexTowerPrefab].m_aoTowers.Add(oTower);
				}
			}
		}
	}
	
	#endregion
	#region Pause
	
	/// <summary>
	/// A tutorial pause sits on top of a tactical pause. When a tactical pause is already on, only
	/// the flag is set, since the towers are already paused.
	/// </summary>
	public void PauseForTutorial()
	{
		m_bPausedForTutorial		=	true;
		if(GameManager.Instance.IsInTacticalPause()==false)
		{
			Pause();
		}
	}

	public void UnPauseForTutorial()
	{
		// The flag is cleared first, because UnPause refuses to run while it is set.
		m_bPausedForTutorial		=	false;
		if(GameManager.Instance.IsInTacticalPause()==false)
		{
			UnPause();
		}
	}

	/// <summary>
	/// Pauses all the active towers in the game
	/// </summary>
	public void Pause()
	{
		if(!m_bPaused)
		{
			for(int a=0; a<m_aoTowerPool.Count; a++)
			{
				for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
				{
					if(m_aoTowerPool[a].m_aoTowers[b].gameObject.activeInHierarchy)
					{
						m_aoTowerPool[a].m_aoTowers[b].Pause();
					}
				}
			}
			m_bPaused = true;
		}
	}
	
	/// <summary>
	/// Unpauses all the active towers in the game
	/// </summary>
	public void UnPause()
	{
		// While the tutorial pause is set, every unpause is ignored until UnPauseForTutorial.
		if(m_bPaused && !m_bPausedForTutorial)
		{
			for(int a=0; a<m_aoTowerPool.Count; a++)
			{
				for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
				{
					if(m_aoTowerPool[a].m_aoTowers[b].gameObject.activeInHierarchy)
					{
						m_aoTowerPool[a].m_aoTowers[b].UnPause();
					}
				}
			}
			m_bPaused = false;
		}
	}
	
	/// <summary>
	/// Pauses the towers while the circle is rotating
	/// </summary>
	public void PauseForCircleRotation()
	{
		if(!m_bPaused)
		{
			for(int a=0; a<m_aoTowerPool.Count; a++)
			{
				for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
				{
					if(m_aoTowerPool[a].m_aoTowers[b].gameObject.activeInHierarchy)
					{
						m_aoTowerPool[a].m_aoTowers[b].PauseForCircleRot();
					}
				}
			}
			m_bPaused = true;
		}
	}
	
	/// <summary>
	/// Unpauses all the active towers in the game
	/// </summary>
	public void UnPauseForCircleRotation()
	{
		if(m_bPaused && !m_bPausedForTutorial)
		{
			for(int a=0; a<m_aoTowerPool.Count; a++)
			{
				for(int b=0; b<m_aoTowerPool[a].m_aoTowers.Count; b++)
				{
					if(m_aoTowerPool[a].m_aoTowers[b].gameObject.activeInHierarchy)
					{
						m_aoTowerPool[a].m_aoTowers[b].UnPauseForCircleRot();
					}
				}
			}
			m_bPaused = false;
		}
	}
	
	#endregion
	
	#region Active and Desactive towers
	/// <summary>
	/// Gets a tower of the specified type
	/// </summary>
	/// <returns>The new tower.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public BaseTower GetNewTower (int iTowerType)
	{
		// The purchase is attempted first. If it fails, no tower is taken and null is returned.
		if(Singleton<StoreManager>.Instance.m_oInMatchStore.BuyTower(iTowerType))
		{		
			int iFreeTower	=	m_aoTowerPool[iTowerType].m_iNextFreeTower;
			// At least one tower of this type must be inactive, or this scan never ends. It starts
			// at the search index and wraps at the pool end. Pools hold one tower per enabled
			// slot, so a free slot implies a free tower.
			while(m_aoTowerPool[iTowerType].m_aoTowers[iFreeTower].gameObject.activeInHierarchy)
			{
				IncrementNextFreeTower(iTowerType);
				iFreeTower	=	m_aoTowerPool[iTowerType].m_iNextFreeTower;
			}
			
			// This advances past the chosen tower, so the next search starts after it.
			IncrementNextFreeTower(iTowerType);
			
			
			m_aoTowerPool[iTowerType].m_aoTowers[iFreeTower].gameObject.SetActive(true);	// Set the object as active, and the script to true
			
			if(OnTowerBuilt!=null)
			{
				OnTowerBuilt(m_aoTowerPool[iTowerType].m_aoTowers[iFreeTower]);   // Send message to PlayerBase so they can know about the new tower created
			}
			
			// The type is recorded as used in this match; repeats are skipped.
			if(m_aoTowerUsed.ContainsKey(""+iTowerType)==false){
				m_aoTowerUsed.Add(""+iTowerType,1);
			}

			return m_aoTowerPool[iTowerType].m_aoTowers[iFreeTower];
		}
		return null;
	}
	
	/// <summary>
	/// Gets all the actives towers of an specific kind
	/// </summary>
	/// <returns>The active towers.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public List<BaseTower> GetActiveTowers(int iTowerType)
	{
		// This returns null for a type without a pool, and an empty list when none of its towers
		// is active.
		if(iTowerType<m_aoTowerPool.Count)
		{
			List<BaseTower>		aoActiveTowers	=	new List<BaseTower>();
				
			for(int a=0; a<m_aoTowerPool[iTowerType].m_aoTowers.Count; a++)
			{
				if(m_aoTowerPool[iTowerType].m_aoTowers[a].IsActive())
				{
					aoActiveTowers.Add(m_aoTowerPool[iTowerType].m_aoTowers[a]);
				}
			}	
			return aoActiveTowers;				
		}	
		return null;	
	}
	
	/// <summary>
	/// After a tower was deleted by clicking on delete we call this function to tell the PlayerBase that it should update its list of towers.
	/// </summary>
	/// <param name="oTower">O tower.</param>
	public void TowerDeleted(BaseTower oTower)
	{
		if(OnTowerDeleted!=null)
		{
			OnTowerDeleted(oTower);
		}
	}

	/// <summary>
	/// Increments the index of the next free tower. 
	/// </summary>
	/// <param name="iTowerType">Tower type.</param>
	private void IncrementNextFreeTower(int iTowerType)
	{
		m_aoTowerPool[iTowerType].m_iNextFreeTower++;
		// Example: with 3 towers, the index goes 0, 1, 2 and then back to 0.
		if(m_aoTowerPool[iTowerType].m_iNextFreeTower==m_aoTowerPool[iTowerType].m_aoTowers.Count)
		{
			m_aoTowerPool[iTowerType].m_iNextFreeTower	=	0;
		}
	}
	#endregion
	
	#region Tower Selection
	/// <summary>
	/// Deactivates the tower creation and upgrade system. Use when matches are finished.
	/// </summary>
	public void DeactivateCreationAndUpgradeTower()
	{
		m_bTowerCreationAndUpgrade	=	false;
	}
	
	/// <summary>
	/// Activates the creation and upgrade tower.
	/// </summary>
	public void ActivateCreationAndUpgradeTower()
	{
		m_bTowerCreationAndUpgrade	=	true;
	}
	
	/// <summary>
	/// When a user asks to build a towe, we send the signal to the TowerNewSelectionGUI
	/// </summary>
	/// <param name="vSlotPosition">V slot position.</param>
	/// <param name="oSlotManager">O slot manager.</param>
	
	
	public void ShowCreationInterface(Vector3 vSlotPosition, SlotsManager oSlotManager)
	{
		if(m_bTowerCreationAndUpgrade==false)
		{
			return;
		}
		
		
		// The slot is projected to the screen by the game camera, then back into the GUI camera's
		// world, so the menu appears over the slot. The z depth from the game camera is reused as
		// the distance in front of the GUI camera.
		Vector3		vScreenPosition			=	Camera.main.WorldToScreenPoint(vSlotPosition);
		vScreenPosition						=	m_oGUICamera.GetComponent<Camera>().ScreenToWorldPoint(vScreenPosition);	
		
		Vector3		vDirection				=	vScreenPosition-m_oGUICamera.transform.position;
		vDirection.Normalize();
		
		m_oSelectionInterface.ShowCreation(vScreenPosition, vDirection, Vector3.Distance(vScreenPosition, m_oGUICamera.transform.position), oSlotManager);	
	}
	
	/// <summary>
	/// After the user cancel, it will return the player back to the game scene
	/// </summary>
	public void DiscardCreationAndUpgradeInterface()
	{
		m_oSelectionInterface.DiscardTowerSelection();
	}
	
	/// <summary>
	/// Gets the creation tower cost.
	/// </summary>
	/// <returns>The creation tower cost.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public int GetCreationTowerCost(int iTowerType)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_iCost;
		}
		return -1;
	}
	
	/// <summary>
	/// Gets the color of the tower.
	/// </summary>
	/// <returns>The tower color.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public Color	GetTowerColor(int iTowerType)
	{
		// Both a valid type and a configured color are needed; otherwise the result is black.
		if(iTowerType<(int)TowerXMLManager.eTowerType.COUNT && iTowerType<m_aoTowerColors.Length)
		{
			return m_aoTowerColors[iTowerType];
		}
		return Color.black;
	}
	
	/// <summary>
	/// Gets the upgrade cost.
	/// </summary>
	/// <returns>The upgrade cost.</returns>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="iUpgrade">Upgrade.</param>
	public int GetUpgradeCost(int iTowerType, int iUpgrade)
	{
		// Returns -1 when the type or the upgrade is out of range.
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count && iUpgrade<m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count)
		{
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades[iUpgrade].m_iCost;
		}
		return -1;
	}
	
	/// <summary>
	/// Gets the upgrade count.
	/// </summary>
	/// <returns>The upgrade count.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public int GetUpgradeCount(int iTowerType)
	{
		if((iTowerType)<m_oTowerXMLManager.m_aoTowerInfo.Count)
		{
			return m_oTowerXMLManager.m_aoTowerInfo[iTowerType].m_aoUpgrades.Count;
		}
		return 0;
	}
	
	/// <summary>
	/// Only for upgrades, as we need more information than just a building.
	/// </summary>
	/// <param name="oTower">O tower.</param>
	/// <param name="oSlotManager">O slot manager.</param>
	public void	UpgradeTowerRequested(BaseTower oTower, SlotsManager oSlotManager)
	{
		if(m_bTowerCreationAndUpgrade==false)
		{
			return;
		}
		
		Vector3		vScreenPosition			=	Camera.main.WorldToScreenPoint(oTower.transform.position);
		vScreenPosition						=	m_oGUICamera.GetComponent<Camera>().ScreenToWorldPoint(vScreenPosition);	
		
		Vector3		vDirection				=	vScreenPosition-m_oGUICamera.transform.position;
		vDirection.Normalize();
		
		// This asks for the next upgrade level, so a tower at -1 (no upgrade) shows upgrade 0.
		m_oSelectionInterface.ShowUpgrade((int)oTower.eTowerType , oTower.CurrentUpgrade+1 ,vScreenPosition, vDirection, Vector3.Distance(vScreenPosition, m_oGUICamera.transform.position), oSlotManager, oTower.GetMoneyRefund());	
 	}
	
	/// <summary>
	/// Gets the tower ingame count. (returns the value stored in m_iNextFreeTower, that is the numer of towers in use in that level)
	/// </summary>
	/// <returns>The tower ingame count.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public int GetTowerIngameCount(int iTowerType)
	{
		// This is the pool's search index, not a live count. GetNewTower advances it past each
		// tower handed out; it wraps at the pool size, is reset only at match start, and does not
		// go down when a tower is deleted.
		if(iTowerType<m_aoTowerPool.Count)
		{
			return m_aoTowerPool[iTowerType].m_iNextFreeTower;
		}
		return 0;
	}
	
	/// <summary>
	/// Determines whether a tower of an specific type is built
	/// </summary>
	/// <returns><c>true</c> if this instance is a tower built the specified iTowerType; otherwise, <c>false</c>.</returns>
	/// <param name="iTowerType">Tower type.</param>
	public bool IsATowerBuilt(int iTowerType)
	{
		if(iTowerType<m_aoTowerPool.Count)
		{
			for(int a=0; a<m_aoTowerPool[iTowerType].m_aoTowers.Count; a++)
			{
				if(m_aoTowerPool[iTowerType].m_aoTowers[a].IsActive())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Inhibits the tower.
	/// </summary>
	/// <param name="iTowerType">Tower type.</param>
	/// <param name="fInhibitTime">F inhibit time.</param>
	public void InhibitTower(int iTowerType, float fInhibitTime)
	{
		if(iTowerType<m_aoTowerPool.Count)
		{
			for(int a=0; a<m_aoTowerPool[iTowerType].m_aoTowers.Count; a++)
			{
				if(m_aoTowerPool[iTowerType].m_aoTowers[a].IsActive())
				{
					m_aoTowerPool[iTowerType].m_aoTowers[a].Inhibit(fInhibitTime);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Determines whether one of these kind of towers is builtt.
	/// </summary>
	/// <returns><c>true</c> if this instance is one of these kind of towers built; otherwise, <c>false</c>.</returns>
	/// <param name="aiTowers">Ai towers.</param>
	public bool IsAtLeastOneOfTheseTypesOfTowersBuilt(List<int> aiTowers)
	{
		for(int a=0; a<aiTowers.Count; a++)
		{
			if(IsATowerBuilt(aiTowers[a]))
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
