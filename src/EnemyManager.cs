/*
 * Loads per-type enemy tuning from a JSON text asset and matches each entry by ID to the
 * inspector-configured Enemy list. It keeps one pool of pre-instantiated enemies per type, hands
 * out inactive instances on spawn, and tracks which ones are live so towers can query by distance
 * or along a ray. Stats are indexed by the type's enum value and a stage string, and life grows
 * with the number of waves a type has been spawned in. Pause state is shared across game pause,
 * tactical pause, tutorial and circle-rotation paths through two flags. Unlock flags are read from
 * PlayerPrefs on load and restart, and written back only when a match ends with lives left.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Globalization;


public class EnemyManager : Singleton<EnemyManager> {

	/// <summary>
	/// Numbers for one stage of one enemy type, keyed in Enemy.m_aoEnemyStages by the stage's "-id"
	/// string; the effect fields stay 0 when their JSON attribute is absent.
	/// </summary>
	public class EnemyStage{
		public float m_fSpeed;
		public float m_fLife;
		public float m_fLifeMultiplayerForWaves;
		public float m_fDemageBarrier;
		public int m_iMoneyEarnOnDie;
		public int m_iLivesDamageToPlayer;
		public float m_fEffectDistance;
		public float m_fEffectDuration;
		public float m_fEffectFrequency;
		public float m_fEffect;
	}
	
	/// <summary>
	/// An enemy ID and stage pair that another enemy can produce, read from the "SubEnemy" JSON
	/// array.
	/// </summary>
	public class SubEnemy{
		
		public int m_iID;
		public string m_sStage;	
	}
		
	/// <summary>
	/// A sub-enemy with a quota: m_iNumber is how many may be emitted per vomit cycle and
	/// m_iCounter how many already were.
	/// </summary>
	public class VomitSubEnemy : SubEnemy {
		
		public int m_iNumber;	
		public int m_iCounter;
	}
	
	/// <summary>
	/// One timed emission group: m_fVomitTime comes from "-TimeVomit", and the list holds the
	/// candidates with their per-cycle quotas.
	/// </summary>
	public class Vomit{
		
		public float m_fVomitTime;
		public List<VomitSubEnemy> m_aoVomitSubEnemies = new List<VomitSubEnemy>();

		/// <summary>
		/// A candidate is usable while its counter is below its quota, so a quota of 0 never yields
		/// it.
		/// </summary>
		public bool CanVomit( VomitSubEnemy oVSE ){	
			if( oVSE.m_iCounter < oVSE.m_iNumber ){
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Zeroes every candidate's counter so the quotas apply again from the start.
		/// </summary>
		public void ResetVomit(){
			for( int i = 0; i < m_aoVomitSubEnemies.Count; ++i ){
				m_aoVomitSubEnemies[ i ].m_iCounter = 0;
			}
		}
		
		/// <summary>
		/// Counts exhausted candidates first so the random retry loop below only runs when at least
		/// one candidate can still be picked; with an empty list 0 &lt; 0 fails and null is
		/// returned. Example: quotas {2,1} with counters {2,0} give one exhausted entry, so the
		/// loop retries until it draws index 1, raises its counter to 1 and returns it; the next
		/// call finds both exhausted and returns null.
		/// </summary>
		public SubEnemy GetRandomVomitEnemy(){
		
			int iNotVomiting = 0;
			for( int i = 0; i < m_aoVomitSubEnemies.Count; ++i ){
				if( !CanVomit( m_aoVomitSubEnemies[ i ] ) ){
					iNotVomiting++;
				}	
			}
			
			if( iNotVomiting < m_aoVomitSubEnemies.Count ){
				int iRnd = -1;
				// Rejection sampling: redraws until the drawn entry is under quota, which
				// terminates because the count above proved one exists.
				while( iRnd == -1 ){
					iRnd =  UnityEngine.Random.Range( 0, m_aoVomitSubEnemies.Count );
					if( !CanVomit( m_aoVomitSubEnemies[ iRnd ] ) ){
						iRnd = -1;
					}
				}
				
				m_aoVomitSubEnemies[ iRnd ].m_iCounter++;
				return m_aoVomitSubEnemies[ iRnd ];
			}
			return null;
		}
	}
	
	/// <summary>
	/// A spawn point index and a time read from the "Appear" JSON array.
	/// </summary>
	public class Appear{
		
		public int m_iPoint;	
		public float m_fTime;
	}

	/// <summary>
	/// Values double as the hashtable key in m_hashEnumtoEnemies and as the upper bound (COUNT)
	/// checked by the stat getters.
	/// </summary>
	public enum eEnemyType{
		HALFSTEP = 0,
		SHORTSTEP,
		BIGFOOT,
		PIGDOG,
		HEAVYFOOT,
		PIGBOAR,
		TINYWINGS,
		ANGRYBIRD,
		SPLITBOSS_1,
		SPLITBOSS_2,
		SPLITBOSS_3,
		SPLITBOSS_4,
		GHOSTBOSS,
		LEADERINCREASESPEED,
		LEADERINCREASERESISTANCE,
		GENERATORBOSS,
		YAK,
		BIGYAK,
		MOSQUITO,
		TIGERMOSQUITO,
		MISSTEP,
		DYNAMO,
		INHIBITORBOSS,
		PARASOLSTEP,
		DESTROYERBOSS,
		HEAVYFOOTBOSS,
		COUNT
	};
	
	/// <summary>
	/// Inspector-configured data for one enemy type; fields marked NonSerialized are runtime state
	/// built by ReadEnemyFromXML and InitializeEnemyPools.
	/// </summary>
	[Serializable]
	public class Enemy{
		
		public eEnemyType m_eType;
		public int m_iID;
		public string m_sEnemyPrefabName;
		public int m_iPoolSize;
		
		[NonSerialized]
		public RandomUtils m_oEnemyBattlecryRndUtils;
		[NonSerialized]
		public RandomUtils m_oEnemyDieRndUtils;
		
		public Dictionary<string, EnemyStage> m_aoEnemyStages;
		[NonSerialized]
		public List<BaseEnemy> m_aoEnemyPool;
		[NonSerialized]
		public List<SubEnemy> m_aoSubEnemies;
		[NonSerialized]
		public List<Vomit> m_aoVomits;
		[NonSerialized]
		public List<Appear> m_aoAppears;
		[NonSerialized]
		public List<float> m_afTimeBeforeInhibition;
		/// <summary>
		/// Round-robin cursor into m_aoEnemyPool, reset to 0 by InitializeEnemyPools.
		/// </summary>
		[NonSerialized]
		public int m_iNextFreeEnemy;
		/// <summary>
		/// Number of wave changes seen while taking enemies from this pool; drives the life scaling
		/// in GetEnemyLife.
		/// </summary>
		[NonSerialized]
		public int m_iUsedInWaves;
		[NonSerialized]
		public int m_iLastWaveUsed;
		/// <summary>
		/// Countdown of spawns until the next battlecry sound; 0 or below means the next spawn
		/// plays one.
		/// </summary>
		[NonSerialized]
		public int m_iSpawnBeforePlay;
		
		/// <summary>
		/// Returns the entry under the cursor and advances it modulo the pool size, whether or not
		/// that entry is active; GetEnemyFromPool does the activity check. An empty pool returns
		/// null. m_iUsedInWaves rises whenever iWave differs from the last wave seen, so spawning
		/// in waves 1, 1, 2 counts 2 changes starting from the reset value 0.
		/// </summary>
		public BaseEnemy GetNextFreeEnemy( int iWave ){
			if( m_iNextFreeEnemy < m_aoEnemyPool.Count ){
				BaseEnemy oNextFreeEnemy = m_aoEnemyPool[ m_iNextFreeEnemy ];
				
				m_iNextFreeEnemy = ( m_iNextFreeEnemy + 1 ) % m_aoEnemyPool.Count;
				
				if( m_iLastWaveUsed != iWave ){
					m_iUsedInWaves++;
					m_iLastWaveUsed = iWave;
				}
								
				return oNextFreeEnemy;
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Resources.Load takes paths without extension, so LoadXML strips ".txt" before loading this
	/// name.
	/// </summary>
	private const string m_ksEnemyXMLName = "EnemyData_J.txt";
	private const string m_ksEnemy = "Enemy_";

	/// <summary>
	/// Keyed by Enemy.m_iID; used by spawning and pooling.
	/// </summary>
	private Hashtable m_hashIDtoEnemies = new Hashtable();
	/// <summary>
	/// Keyed by (int)Enemy.m_eType; used by the stat getters and EnemyDied.
	/// </summary>
	private Hashtable m_hashEnumtoEnemies = new Hashtable();
	
	[SerializeField] private float m_fDelayTimeForAppear;
	[SerializeField] private List<Enemy> m_aoEnemies;
	
	[SerializeField] private PathElement[] m_aoGhostPathElements;
	[SerializeField] private PathElement[] m_aoGeneratorPathElements;
	[SerializeField] private PathElement m_oInhibitorPathElement;
	
	/// <summary>
	/// Indexed by the current level number in GetMaxOffsetOnLevel.
	/// </summary>
	[SerializeField] private float[] m_afLevelMaxOffset;
	
	private List<BaseEnemy> m_aoActiveEnemies = new List<BaseEnemy>();
	
	/// <summary>
	/// Parallel lists filled by ReadGhostDamage: entry k pairs a life-point value with a back
	/// distance.
	/// </summary>
	private List<int> m_aiDemageGhostBackOnPath = new List<int>();
	private List<float> m_afDemageGhostBackDistance = new List<float>();
	
	private TextAsset m_oEnemyXML;
	private int m_iGeneratorIndex;
	
	/// <summary>
	/// Enemy ID to bool unlocked flag, refreshed from PlayerPrefs by CheckEnemyUnlocked.
	/// </summary>
	private Hashtable m_hashEnemiesUnlocked = new Hashtable();
	
	private TimerUtils m_oTimer;
	/// <summary>
	/// Set by DiscardWebXMLLoading so a pending LoadWebXML coroutine does not parse its result.
	/// </summary>
	private bool m_bStopCoroutine = false;
	/// <summary>
	/// True while enemies are paused by the normal or circle-rotation path; the tutorial path
	/// leaves it alone.
	/// </summary>
	private bool m_bPaused = false;
	private bool m_bPausedForTutorial = false;
	
	public delegate void EnemyDead();
	public event EnemyDead OnEnemyDead;
	public event Action<int> OnEnemyDeadOfType;
	public event Action<GameObject> OnEnemyDeadWithObj;
	
	/// <summary>
	/// Index into m_aoGhostPathElements for the next GHOSTBOSS spawn, set from outside through
	/// SetNextSpawnPointIndex.
	/// </summary>
	private int m_iNextSpawnPoint = 0;

	public float DelayTimeForAppear{ get{ return m_fDelayTimeForAppear; } }

	/// <summary>
	/// The timer component has to exist before loading, because LoadWebXML calls Discard on it.
	/// </summary>
	void Start(){
		m_oTimer = gameObject.AddComponent<TimerUtils>();

		LoadXML();
	}

	/// <summary>
	/// Game pause and tactical pause share the same handlers, so the flags in Pause and UnPause
	/// decide whether a call does anything.
	/// </summary>
	void OnEnable(){
		GameManager.Instance.OnMatchFinished += MatchFinished;
		GameManager.Instance.OnRestartMatch += RestartMatch;

		GameManager.Instance.OnPause += Pause;
		GameManager.Instance.OnUnpause += UnPause;
		GameManager.Instance.OnTacticalPause += Pause;
		GameManager.Instance.OnTacticalUnpause += UnPause;
	}

	protected static string m_sName = "EnemyManager";
	/// <summary>
	/// Unsubscribes only when GameManager still exists, since at teardown it may already be gone.
	/// Then it passes each pooled BaseEnemy to Destroy, resets the per-type wave and battlecry
	/// counters, and empties both the type list and the active list.
	/// </summary>
	protected override void OnDisable(){
		
		if( GameManager.IsAvailable) {
			GameManager.Instance.OnMatchFinished -= MatchFinished;
			GameManager.Instance.OnRestartMatch -= RestartMatch;
	
			GameManager.Instance.OnPause -= Pause;
			GameManager.Instance.OnUnpause -= UnPause;
			GameManager.Instance.OnTacticalPause -= Pause;
			GameManager.Instance.OnTacticalUnpause -= UnPause;
		}

		for( int i = 0; i < m_aoEnemies.Count; ++i ){
			if( m_aoEnemies[ i ].m_aoEnemyPool != null ){
				for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
					Destroy( m_aoEnemies[ i ].m_aoEnemyPool[ u ] );
				}
			}
			m_aoEnemies[ i ].m_iUsedInWaves = 0;
			m_aoEnemies[ i ].m_iLastWaveUsed = 0;
			m_aoEnemies[ i ].m_iSpawnBeforePlay = 0;
		}
		
		m_aoEnemies.Clear();
		m_aoActiveEnemies.Clear();

		base.OnDisable();
	}
	/// <summary>
	/// Adds or overwrites each type's flag from the PlayerPrefs key "Enemy_" + ID, where a stored 1
	/// means unlocked and a missing key reads as 0, locked.
	/// </summary>
	private void CheckEnemyUnlocked(){
		
		for( int i = 0; i < m_aoEnemies.Count; ++i ){
			if( !m_hashEnemiesUnlocked.ContainsKey( m_aoEnemies[ i ].m_iID ) ){
				m_hashEnemiesUnlocked.Add( m_aoEnemies[ i ].m_iID, PlayerPrefs.GetInt( m_ksEnemy + m_aoEnemies[ i ].m_iID, 0 ) == 1 );
			}else{
				m_hashEnemiesUnlocked[ m_aoEnemies[ i ].m_iID ] = PlayerPrefs.GetInt( m_ksEnemy + m_aoEnemies[ i ].m_iID, 0 ) == 1;
			}
		}
	}	
	
	/// <summary>
	/// iType is looked up in the enum-keyed table, so it must be an eEnemyType value that was
	/// loaded. The death sound clips are taken from the first pooled instance, so the type's pool
	/// must not be empty; the clip index comes from the RandomUtils sized to that clip array in
	/// InitializeEnemyPools.
	/// </summary>
	public void EnemyDied( int iType, GameObject oEnemy ){
		
		if( OnEnemyDead != null ){
			OnEnemyDead();
		}
		
		if( OnEnemyDeadOfType != null ){
			OnEnemyDeadOfType( iType );
		}
		
		if( OnEnemyDeadWithObj != null ){
			OnEnemyDeadWithObj( oEnemy );
		}
		
		Enemy oEnemyType = m_hashEnumtoEnemies[ iType ] as Enemy;
		if( oEnemyType.m_aoEnemyPool[ 0 ].ma_sndEnemyDie.Length > 0 ){
			int iRnd = oEnemyType.m_oEnemyDieRndUtils.GetNextRandom();
			SoundManager.Instance.PlaySoundOneShot( oEnemyType.m_aoEnemyPool[ 0 ].ma_sndEnemyDie[ iRnd ] );
		}
		
	}
	
	/// <summary>
	/// Returns the live list itself, so callers see later spawns and removals.
	/// </summary>
	public List<BaseEnemy> GetActiveEnemies(){
		return m_aoActiveEnemies;
	}

	/// <summary>
	/// Parses the bundled text loaded by LoadXML and sets the stop flag first, so a web request
	/// finishing later is ignored.
	/// </summary>
	private void DiscardWebXMLLoading(){
		
		m_bStopCoroutine = true;
		
		ReadEnemyFromXML( m_oEnemyXML.text );
	}
	
	private void LoadXML(){
		
		m_oEnemyXML = (TextAsset)Resources.Load( Path.GetFileNameWithoutExtension( m_ksEnemyXMLName ) );
		
		ReadEnemyFromXML( m_oEnemyXML.text );
	}
	
	/// <summary>
	/// Waits for the request to finish, then parses the downloaded text, or the bundled asset if
	/// the request reported an error, and discards the timer. Nothing happens if
	/// DiscardWebXMLLoading ran first.
	/// </summary>
	private IEnumerator LoadWebXML( string sFileName ){
		
		WWW wwwXMLRequest = new WWW( "http://www.gamestudio.example/Xml/CD/" + sFileName + ".xml" );
		yield return wwwXMLRequest;

		if( !m_bStopCoroutine ){
			if( wwwXMLRequest.error == null ){
				Debug.Log( "Online xml = " + wwwXMLRequest.text );
				ReadEnemyFromXML( wwwXMLRequest.text );
			}else{
				ReadEnemyFromXML( m_oEnemyXML.text );
			}
			m_oTimer.Discard();
		}
	}
	
	/// <summary>
	/// The text is parsed as JSON through MiniJSON; keys starting with "-" hold string values that
	/// are parsed here with the invariant culture, so a decimal point is always '.'. Each JSON
	/// entry is matched to the inspector entry with the same ID. A count mismatch is only logged,
	/// and JSON entries whose index is at or beyond the inspector count are skipped by the i guard.
	/// Hashtable.Add and Dictionary.Add throw on duplicate keys, so enemy IDs, enemy types and
	/// stage IDs within an enemy must each be unique.
	/// </summary>
	private void ReadEnemyFromXML( string sText ){

		Hashtable globalxml = (Hashtable)MiniJSON.jsonDecode( sText );
		Hashtable enemies = (Hashtable)globalxml[ "Enemies" ];
		ArrayList enemyjson = (ArrayList)enemies[ "Enemy" ];
	
		if( enemyjson.Count != m_aoEnemies.Count ){
			Debug.LogError( "Enemies set in json are not the same of those set in EnemyManager" );
		}

		for( int i = 0; i < enemyjson.Count; ++i ){
			
			Hashtable enemy = (Hashtable)enemyjson[ i ];
			bool bFound = false;
			
			for( int u = 0; u < m_aoEnemies.Count && !bFound; ++u ){
				if( i < m_aoEnemies.Count && m_aoEnemies[ u ].m_iID == int.Parse( enemy[ "-id" ] as string ) ){
					
					// "Stage" is required; its entries replace any previous stage dictionary for
					// this type.
					ArrayList stages = (ArrayList)enemy[ "Stage" ];
					
					m_aoEnemies[ u ].m_aoEnemyStages = new Dictionary<string, EnemyStage>();
				
					for( int j = 0; j < stages.Count; ++j ){
						Hashtable stage = (Hashtable)stages[ j ];
						EnemyStage oStageData = new EnemyStage();
						
						oStageData.m_fLife = float.Parse( stage[ "-lifePoint" ] as string, CultureInfo.InvariantCulture );
						oStageData.m_fSpeed = float.Parse( stage[ "-speed" ] as string, CultureInfo.InvariantCulture );
						oStageData.m_iMoneyEarnOnDie = int.Parse( stage[ "-moneyEarn" ] as string );
						oStageData.m_fLifeMultiplayerForWaves = float.Parse( stage[ "-incForWave" ] as string, CultureInfo.InvariantCulture );
						oStageData.m_iLivesDamageToPlayer = int.Parse( stage[ "-livesDamage" ] as string );
						// A missing "-barrier" gives a barrier of 0.
						if( stage[ "-barrier" ] != null ){
							oStageData.m_fDemageBarrier = float.Parse( stage[ "-barrier" ] as string, CultureInfo.InvariantCulture );
						}else{
							oStageData.m_fDemageBarrier = 0;
						}
						
						if( stage[ "-effect" ] != null ){
							oStageData.m_fEffect = float.Parse( stage[ "-effect" ] as string, CultureInfo.InvariantCulture );
						}
						if( stage[ "-effectDuration" ] != null ){
							oStageData.m_fEffectDuration = float.Parse( stage[ "-effectDuration" ] as string, CultureInfo.InvariantCulture );
						}
						if( stage[ "-effectDistance" ] != null ){
							oStageData.m_fEffectDistance = float.Parse( stage[ "-effectDistance" ] as string, CultureInfo.InvariantCulture );
						}
						if( stage[ "-effectFrequency" ] != null ){
							oStageData.m_fEffectFrequency = float.Parse( stage[ "-effectFrequency" ] as string, CultureInfo.InvariantCulture );
						}
						
						
						m_aoEnemies[ u ].m_aoEnemyStages.Add( stage[ "-id" ] as string, oStageData );
					}
					
					// Reparsing restarts wave scaling and the battlecry countdown for this type.
					m_aoEnemies[ u ].m_iUsedInWaves = 0;
					m_aoEnemies[ u ].m_iLastWaveUsed = 0;
					m_aoEnemies[ u ].m_iSpawnBeforePlay = 0;
					
					ArrayList subenemies = (ArrayList)enemy[ "SubEnemy" ];
					if( subenemies != null ){
						m_aoEnemies[ u ].m_aoSubEnemies = new List<SubEnemy>();
						for( int j = 0; j < subenemies.Count; ++j ){
							Hashtable subenemy = (Hashtable)subenemies[ j ];
							SubEnemy oSubEnemy = new SubEnemy();
							
							oSubEnemy.m_iID = int.Parse( subenemy[ "-id" ] as string );
							oSubEnemy.m_sStage = subenemy[ "-stage" ] as string;
						
							m_aoEnemies[ u ].m_aoSubEnemies.Add( oSubEnemy );
						}
					}
					
					ArrayList appears = (ArrayList)enemy[ "Appear" ];
					if( appears != null ){
						m_aoEnemies[ u ].m_aoAppears = new List<Appear>();
						for( int j = 0; j < appears.Count; ++j ){
							Hashtable appear = (Hashtable)appears[ j ];
							Appear oAppear = new Appear();
							
							oAppear.m_iPoint = int.Parse( appear[ "-point" ] as string );
							oAppear.m_fTime = float.Parse( appear[ "-time" ] as string, CultureInfo.InvariantCulture );
							
							m_aoEnemies[ u ].m_aoAppears.Add( oAppear );
						}
						
						// Ghost damage is read only for types that also have "Appear" entries, and
						// each such type clears and replaces the shared lists, so the last one
						// parsed wins.
						ArrayList demage = (ArrayList)enemy[ "Demage" ];
						if( demage != null && demage.Count > 0 ){
							ReadGhostDamage( demage );
						}
					}
					
					ArrayList vomits = (ArrayList)enemy[ "Vomits" ];
					if( vomits != null ){
						m_aoEnemies[ u ].m_aoVomits = new List<Vomit>();
						for( int j = 0; j < vomits.Count; ++j ){
							Hashtable vomit = (Hashtable)vomits[ j ];
							
							Vomit oVomit = new Vomit();
							
							oVomit.m_fVomitTime = float.Parse( vomit[ "-TimeVomit" ] as string, CultureInfo.InvariantCulture );
							
							// A vomit without a "Vomit" array keeps an empty candidate list, and
							// GetRandomVomitEnemy then always returns null for it.
							ArrayList subvomits = (ArrayList)vomit[ "Vomit" ];
							if( subvomits != null ){
								for( int s = 0; s < subvomits.Count; ++s ){
									Hashtable vomitsub = (Hashtable)subvomits[ s ];
									VomitSubEnemy oSubEnemy = new VomitSubEnemy();
									
									oSubEnemy.m_iID = int.Parse( vomitsub[ "-id" ] as string );
									oSubEnemy.m_sStage = vomitsub[ "-stage" ] as string;
									oSubEnemy.m_iNumber = int.Parse( vomitsub[ "-number" ] as string );
								
									oVomit.m_aoVomitSubEnemies.Add( oSubEnemy );
								}
							}
							
							m_aoEnemies[ u ].m_aoVomits.Add( oVomit );
						}
					}
					
					ArrayList inhibitions = (ArrayList)enemy[ "Inhibition" ];
					if( inhibitions != null ){
						m_aoEnemies[ u ].m_afTimeBeforeInhibition = new List<float>();
						for( int j = 0; j < inhibitions.Count; ++j ){
							Hashtable inhibition = (Hashtable)inhibitions[ j ];
							m_aoEnemies[ u ].m_afTimeBeforeInhibition.Add( float.Parse( inhibition[ "-timeBeforeInhibition" ] as string, CultureInfo.InvariantCulture ) );
						}
					}
					
					m_hashIDtoEnemies.Add( m_aoEnemies[ u ].m_iID, m_aoEnemies[ u ] );
					m_hashEnumtoEnemies.Add( (int)m_aoEnemies[ u ].m_eType, m_aoEnemies[ u ] );
					
					bFound = true;
				}
			}
		}
		
		// Unlock flags are rebuilt after every parse, so each loaded ID has an entry before
		// IsEnemyUnlocked is called.
		CheckEnemyUnlocked();
	}
	
	/// <summary>
	/// Clears and refills both ghost lists in step, so they always have equal length.
	/// </summary>
	private void ReadGhostDamage( ArrayList aoDamage ){
		
		m_aiDemageGhostBackOnPath.Clear();
		m_afDemageGhostBackDistance.Clear();
		
		for( int j = 0; j < aoDamage.Count; ++j ){
			Hashtable demage = (Hashtable)aoDamage[ j ];
			m_aiDemageGhostBackOnPath.Add( int.Parse( demage[ "-lifePoint" ] as string ) );
			m_afDemageGhostBackDistance.Add( float.Parse( demage[ "-backDistance" ] as string, CultureInfo.InvariantCulture ) );
		}
	}
	
	public List<int> GetGhostDamageBack(){
		return m_aiDemageGhostBackOnPath;
	}
	public List<float> GetGhostBackDistance(){
		return m_afDemageGhostBackDistance;
	}
	
	/// <summary>
	/// The effect, stat, sub-enemy, appear and vomit getters below take the enum value, check only
	/// the upper bound, and return 0 or null when the value is at or above COUNT. sStage must be a
	/// stage ID that was read for that type.
	/// </summary>
	public float GetEffect( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fEffect;
		}
		return 0;
	}
	
	/// <summary>
	/// Returns the INHIBITORBOSS list, which stays null if its JSON entry had no "Inhibition"
	/// array.
	/// </summary>
	public List<float> GetTimesBeforeInhibition(){
		Enemy oEnemy = m_hashEnumtoEnemies[ (int)eEnemyType.INHIBITORBOSS ] as Enemy;
		return oEnemy.m_afTimeBeforeInhibition;
	}
	
	public float GetEffectDuration( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fEffectDuration;
		}
		return 0;
	}
	
	public float GetEffectDistance( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fEffectDistance;
		}
		return 0;
	}
	
	public float GetEffectFrequency( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fEffectFrequency;
		}
		return 0;
	}
	
	public int GetLivesDamage( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_iLivesDamageToPlayer;
		}
		return 0;
	}
	
	public int GetEnemyMoneyEarnFromEnum( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_iMoneyEarnOnDie;
		}
		return 0;
	}

	public List<SubEnemy> GetSubEnemies( int iEnemyType ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoSubEnemies;
		}
		return null;
	}
	
	/// <summary>
	/// Before the type has been counted in any wave, the stage's base life is returned. After that,
	/// life = base + base × (multiplier − 1) × waves, so base 100, "-incForWave" 1.1 and 3 counted
	/// waves give 100 + 100 × 0.1 × 3 = 130. A multiplier of 1 keeps life flat, and one below 1
	/// lowers it. iWave itself is not used here.
	/// </summary>
	public float GetEnemyLife( int iEnemyType, string sStage, int iWave ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			if( oEnemy.m_iUsedInWaves < 1 ){
				return oEnemy.m_aoEnemyStages[ sStage ].m_fLife;
			}
			
			return oEnemy.m_aoEnemyStages[ sStage ].m_fLife + ( oEnemy.m_aoEnemyStages[ sStage ].m_fLife * ( ( oEnemy.m_aoEnemyStages[ sStage ].m_fLifeMultiplayerForWaves - 1 ) * oEnemy.m_iUsedInWaves ) );
		}
		return 0;
	}
	
	const float m_kfMaxDamageBarrier = 10;
	public float GetEnemyDemageBarrier( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fDemageBarrier;
		}
		return 0;
	}
	
	/// <summary>
	/// Scales against a maximum barrier of 10, so a barrier of 5 gives 0.5; values above 10 give
	/// results above 1.
	/// </summary>
	public float GetEnemyDemageBarrierNormalized( int iEnemyType, string sStage ){
		return GetEnemyDemageBarrier( iEnemyType, sStage ) / m_kfMaxDamageBarrier;
	}
		
	/// <summary>
	/// Returns the configured ID of the type with this enum value, or 0 when the value is at or
	/// above COUNT.
	/// </summary>
	public int GetEnemyID( int iEnemyType ){
		
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_iID;
		}
		return 0;
	}
	
	const float m_kfMaxSpeed = .42f;
	public float GetEnemySpeed( int iEnemyType, string sStage ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoEnemyStages[ sStage ].m_fSpeed;
		}
		return 0;
	}
	
	/// <summary>
	/// Scales against 0.42, so a speed of 0.21 gives 0.5.
	/// </summary>
	public float GetEnemySpeedNormalized( int iEnemyType, string sStage ){
		return GetEnemySpeed( iEnemyType, sStage ) / m_kfMaxSpeed;
	}

	public List<Appear> GetAppears( int iEnemyType ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoAppears;
		}
		return null;
	}

	public List<Vomit> GetVomits( int iEnemyType ){
		if( iEnemyType < (int)eEnemyType.COUNT ){
			Enemy oEnemy = m_hashEnumtoEnemies[ iEnemyType ] as Enemy;
			return oEnemy.m_aoVomits;
		}
		return null;
	}

	/// <summary>
	/// Number of spawns of one type between two battlecry sounds.
	/// </summary>
	const int mk_iSpawnBetweenBattlecry = 4;
	
	/// <summary>
	/// Reports whether the ID appears among the candidates of any vomit group of the looked-up
	/// enemy.
	/// </summary>
	private bool IsAVomitSubEnemy( int iEnemy ){
		
		Enemy oEnemy = m_hashIDtoEnemies[ (int)eEnemyType.INHIBITORBOSS ] as Enemy;
		
		for( int i = 0; i < oEnemy.m_aoVomits.Count; ++i ){
			for( int u = 0; u < oEnemy.m_aoVomits[ i ].m_aoVomitSubEnemies.Count; ++u ){
				if( iEnemy == oEnemy.m_aoVomits[ i ].m_aoVomitSubEnemies[ u ].m_iID ){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// The spawn list from LevelsManager holds the IDs used by the current level. A type's pool is
	/// built only while its pool is still null, so pools persist across later calls, and a type not
	/// selected on the first call keeps its empty list. The cursor of every type is reset each
	/// call. A type is filled if its ID is in the list, if SPLITBOSS_2 is listed and the ID lies
	/// between SPLITBOSS_2 and GHOSTBOSS inclusive, or if INHIBITORBOSS is listed and the ID is one
	/// of its vomit sub-enemies.
	/// </summary>
	public void InitializeEnemyPools(){
		
		//Get Spawn Type from LevelsManager
		List<int> aiSpawnType = LevelsManager.Instance.GetEnemySpawnType();
		
		for( int i = 0; i < m_aoEnemies.Count; ++i ){
			
			if( m_aoEnemies[ i ].m_aoEnemyPool == null ){
				m_aoEnemies[ i ].m_aoEnemyPool = new List<BaseEnemy>();
				
				if( aiSpawnType.Contains( m_aoEnemies[ i ].m_iID )
				   ||
				   ( aiSpawnType.Contains( (int)eEnemyType.SPLITBOSS_2 ) && m_aoEnemies[ i ].m_iID >= (int)eEnemyType.SPLITBOSS_2 && m_aoEnemies[ i ].m_iID <= (int)eEnemyType.GHOSTBOSS )
				   ||
				   ( aiSpawnType.Contains( (int)eEnemyType.INHIBITORBOSS ) && IsAVomitSubEnemy( m_aoEnemies[ i ].m_iID ) ) ){
					
					// Skips filling this type, leaving its pool empty, when the prefab name is
					// empty.
					if( m_aoEnemies[ i ].m_sEnemyPrefabName == string.Empty ){
						Debug.LogError( "EnemyManager - ERROR: The Enemy prefab name is missing!" );
						continue;
					}
					
					GameObject oLoaded = (GameObject)Resources.Load( "Enemies/" + m_aoEnemies[ i ].m_sEnemyPrefabName );
					
					// Each instance is parented under this manager and starts inactive; being
					// inactive is what marks it free for GetEnemyFromPool.
					for( int u = 0; u < m_aoEnemies[ i ].m_iPoolSize; ++u ){
						GameObject oEnemyObj = (GameObject)Instantiate( oLoaded );
						oEnemyObj.transform.parent = this.transform;
						BaseEnemy oEnemy = oEnemyObj.GetComponent<BaseEnemy>();
						oEnemy.gameObject.SetActive( false );
						
						m_aoEnemies[ i ].m_aoEnemyPool.Add( oEnemy );
					}
					// The battlecry and death sound pickers are sized from the first instance's
					// clip arrays, so all instances of a type are assumed to share the same clips.
					m_aoEnemies[ i ].m_oEnemyBattlecryRndUtils = new RandomUtils();
					m_aoEnemies[ i ].m_oEnemyBattlecryRndUtils.SetRandomArray( m_aoEnemies[ i ].m_aoEnemyPool[ 0 ].ma_sndEnemyBattlecry.Length );
					
					m_aoEnemies[ i ].m_oEnemyDieRndUtils = new RandomUtils();
					m_aoEnemies[ i ].m_oEnemyDieRndUtils.SetRandomArray( m_aoEnemies[ i ].m_aoEnemyPool[ 0 ].ma_sndEnemyDie.Length );
				}
			}

			m_aoEnemies[ i ].m_iNextFreeEnemy = 0;
		}
	}

	/// <summary>
	/// iType is an enemy ID here. Boss types ignore the spawn point's path: GHOSTBOSS follows the
	/// path chosen by SetNextSpawnPointIndex, GENERATORBOSS the one at the current generator index,
	/// and INHIBITORBOSS its single path.
	/// </summary>
	public GameObject SpawnEnemyOnPoint( SpawnPoint oPoint, int iType, string sStage, int iWave ){
		
		BaseEnemy oEnemy = GetEnemyFromPool( iType, sStage, iWave );
		Enemy oEnemyType = m_hashIDtoEnemies[ iType ] as Enemy;
		
		if( oEnemyType.m_eType == eEnemyType.GHOSTBOSS ){
			oEnemy.Spawn( m_aoGhostPathElements[ m_iNextSpawnPoint ].m_aoPathObj, sStage, iWave );
		}else if( oEnemyType.m_eType == eEnemyType.GENERATORBOSS ){
			oEnemy.Spawn( m_aoGeneratorPathElements[ m_iGeneratorIndex ].m_aoPathObj, sStage, iWave );
		}else if( oEnemyType.m_eType == eEnemyType.INHIBITORBOSS ){
			oEnemy.Spawn( m_oInhibitorPathElement.m_aoPathObj, sStage, iWave );
		}else{
			oEnemy.Spawn( oPoint.GetPath(), sStage, iWave );
		}
		
		return oEnemy.gameObject;
	}

	/// <summary>
	/// Spawns an enemy that continues from a saved movement state, taking position, parent, next
	/// path point and path from it instead of starting at a spawn point.
	/// </summary>
	public GameObject SpawnEnemyOnPoint( BaseEnemyMovement.MovementState oMovementState, int iType, string sStage, int iWave ){
		
		BaseEnemy oEnemy = GetEnemyFromPool( iType, sStage, iWave );
		
		oEnemy.Spawn( oMovementState.m_v3Pos, oMovementState.m_trParent, oMovementState.m_iNextPointToReach, oMovementState.m_oPathElement, oMovementState.m_aoPathToFollow, sStage, iWave );
		
		return oEnemy.gameObject;
	}
	
	/// <summary>
	/// Walks the cursor until it finds an inactive instance. Example with a pool of 4 that is fully
	/// active: the first fetch counts as trial 1 and the loop fetches at trials 2, 3 and 4; at 4 a
	/// new inactive instance is appended, the cursor is pointed at it and an error is logged, so
	/// the next fetch returns it and the loop ends. The chosen instance is activated and added to
	/// the live list before the battlecry countdown runs.
	/// </summary>
	private BaseEnemy GetEnemyFromPool( int iType, string sStage, int iWave ){

		BaseEnemy oEnemy = null;
		Enemy oEnemyType = m_hashIDtoEnemies[ iType ] as Enemy;
		oEnemy = oEnemyType.GetNextFreeEnemy( iWave );
		
		int iTrial = 1;
		while( oEnemy.gameObject.activeInHierarchy ){
			oEnemy = oEnemyType.GetNextFreeEnemy( iWave );
			iTrial++;
			if( iTrial >= oEnemyType.m_aoEnemyPool.Count ){

				GameObject oLoaded = (GameObject)Resources.Load( "Enemies/" + oEnemyType.m_sEnemyPrefabName );
				GameObject oEnemyObj = (GameObject)Instantiate( oLoaded );
				oEnemyObj.transform.parent = gameObject.transform;
				BaseEnemy oNewEnemy = oEnemyObj.GetComponent<BaseEnemy>();
				oNewEnemy.gameObject.SetActive( false );
				
				oEnemyType.m_aoEnemyPool.Add( oNewEnemy );
				oEnemyType.m_iNextFreeEnemy = oEnemyType.m_aoEnemyPool.IndexOf( oNewEnemy );
				iTrial = 1;
				Debug.LogError( "Spawn enemy type " + oEnemyType.m_eType.ToString() + " Pool not enough big!!! I'm creating an other one" );
			}
		}
		
		oEnemy.gameObject.SetActive( true );
		
		m_aoActiveEnemies.Add( oEnemy );
		
		ComputeBattleCry( oEnemyType );
		
		return oEnemy;
	}

	/// <summary>
	/// The counter starts at 0, so the first spawn drops it to −1, plays a cry and sets it to 4;
	/// spawns two to five then count it down to 0, and the fifth spawn plays the next cry. With no
	/// battlecry clips it is never reset and keeps decreasing.
	/// </summary>
	private void ComputeBattleCry( Enemy oEnemy ){
		
		oEnemy.m_iSpawnBeforePlay--;
		if( oEnemy.m_iSpawnBeforePlay <= 0 ){
			if( oEnemy.m_aoEnemyPool[ 0 ].ma_sndEnemyBattlecry.Length > 0 ){
				int iRnd = oEnemy.m_oEnemyBattlecryRndUtils.GetNextRandom();
				SoundManager.Instance.PlaySoundOneShot( oEnemy.m_aoEnemyPool[ 0 ].ma_sndEnemyBattlecry[ iRnd ] );
					
				oEnemy.m_iSpawnBeforePlay = mk_iSpawnBetweenBattlecry;
			}
		}
	}
	
	/// <summary>
	/// List.Remove ignores an absent entry, but the empty check still runs, so SpawnManager is
	/// notified every time the live list is found empty here.
	/// </summary>
	public void EnemieNoMoreActive( BaseEnemy oEnemy ){
		
		m_aoActiveEnemies.Remove( oEnemy );
		
		if( m_aoActiveEnemies.Count == 0 ){
			SpawnManager.Instance.NoMoreActiveEnemies();
		}
	}
	
	/// <summary>
	/// Unlocks earned during the match are written to PlayerPrefs only when the player finished
	/// with lives left.
	/// </summary>
	private void MatchFinished(){

		HideAllEnemies();
		
		if( PlayerBase.Instance.CurrentPlayerLives > 0 ){
			UpdateUnlockedEnemies();
		}
	}
	
	/// <summary>
	/// Reloading unlock flags from PlayerPrefs drops any unlocks made in the match being restarted.
	/// The generator index goes back to 0, so the next GetGeneratorPathElement call returns element
	/// 1.
	/// </summary>
	private void RestartMatch(){

		HideAllEnemies();
		CheckEnemyUnlocked();
		m_iGeneratorIndex = 0;
	}
	
	/// <summary>
	/// The live list is cleared before the instances are hidden. Resetting the wave counters makes
	/// GetEnemyLife return base life again, and resetting the countdown makes the next spawn of
	/// each type play a cry. Every type's pool must be non-null, so InitializeEnemyPools must have
	/// run first.
	/// </summary>
	public void HideAllEnemies(){
		m_aoActiveEnemies.Clear();

		for( int i = 0; i < m_aoEnemies.Count; ++i ){
			for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
				if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
					m_aoEnemies[ i ].m_aoEnemyPool[ u ].HideMe();
				}
			}
			m_aoEnemies[ i ].m_iUsedInWaves = 0;
			m_aoEnemies[ i ].m_iLastWaveUsed = 0;
			m_aoEnemies[ i ].m_iSpawnBeforePlay = 0;
		}
	}
	
	/// <summary>
	/// The radius is the starting best distance, so only enemies strictly closer than it can win,
	/// and a later enemy must be strictly closer than the current best to replace it; on a tie the
	/// earlier one in the live list is kept. Returns null when none is in range.
	/// </summary>
	public BaseEnemy GetNearestEnemy( Vector3 vPos, float fMinDistanceForDetect ){
		BaseEnemy oNearestEnemy = null;
		float fMinDistance = fMinDistanceForDetect;
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistance && fDistance < fMinDistanceForDetect ){
				oNearestEnemy = m_aoActiveEnemies[ i ];
				fMinDistance = fDistance;
			}
		}
		
		return oNearestEnemy;
	}
	
	/// <summary>
	/// Same search, limited to the listed types and skipping the excluded enemies.
	/// </summary>
	public BaseEnemy GetNearestEnemy( List<eEnemyType> aeType, Vector3 vPos, float fMinDistanceForDetect, List<BaseEnemy> aoEnemyToExclude ){
		BaseEnemy oNearestEnemy = null;
		float fMinDistance = fMinDistanceForDetect;
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistance && fDistance < fMinDistanceForDetect && aeType.Contains( m_aoActiveEnemies[ i ].m_eEnemyType ) &&
               !aoEnemyToExclude.Contains( m_aoActiveEnemies[ i ] ) ){
				oNearestEnemy = m_aoActiveEnemies[ i ];
				fMinDistance = fDistance;
			}
		}
		
		return oNearestEnemy;
	}
	
	/// <summary>
	/// Same search, skipping the excluded enemies.
	/// </summary>
	public BaseEnemy GetNearestEnemy( Vector3 vPos, float fMinDistanceForDetect, List<BaseEnemy> aoEnemyToExclude ){
		BaseEnemy oNearestEnemy = null;
		float fMinDistance = fMinDistanceForDetect;
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistance && fDistance < fMinDistanceForDetect &&	!aoEnemyToExclude.Contains( m_aoActiveEnemies[ i ] ) ){
				oNearestEnemy = m_aoActiveEnemies[ i ];
				fMinDistance = fDistance;
			}
		}
		
		return oNearestEnemy;
	}
	
	/// <summary>
	/// Turns the direction into a segment 100 times its length. An enemy is kept when
	/// SegmentToPointDistance succeeds, both components of its out vector are below the threshold,
	/// and the enemy reports itself active.
	/// </summary>
	public List<BaseEnemy> GetAllEnemyDistanFromRay( Vector2 vStartPoint, Vector2 vLaserDirection, float fMinDistanceForDetect ){
		List<BaseEnemy> aoEnemiesNearestLaser = new List<BaseEnemy>();
		Vector2 vEndPoint = vStartPoint + vLaserDirection * 100.0f;
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			Vector2 v2Intersection;
			if( !MathUtils.SegmentToPointDistance( vStartPoint, vEndPoint, new Vector2( m_aoActiveEnemies[ i ].transform.position.x, m_aoActiveEnemies[ i ].transform.position.y ),
			                                       out v2Intersection ) ){
				continue;
			}
			if(  v2Intersection.x < fMinDistanceForDetect && v2Intersection.y < fMinDistanceForDetect && m_aoActiveEnemies[ i ].IsActive() ){
				aoEnemiesNearestLaser.Add( m_aoActiveEnemies[ i ] );
			}
		}
		
		return aoEnemiesNearestLaser;
	}

	/// <summary>
	/// Same test as GetAllEnemyDistanFromRay, but over the segment between the two given points.
	/// </summary>
	public List<BaseEnemy> GetAllEnemyInRayRange( Vector2 vStartPoint, Vector2 vEndPoint, float fMinDistanceForDetect ){
		List<BaseEnemy> aoEnemiesNearestLaser = new List<BaseEnemy>();
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			Vector2 v2Intersection;
			if( !MathUtils.SegmentToPointDistance( vStartPoint, vEndPoint,
			                                       new Vector2( m_aoActiveEnemies[ i ].transform.position.x, m_aoActiveEnemies[ i ].transform.position.y ),
			                                       out v2Intersection ) ){
				continue;
			}
			if( v2Intersection.x < fMinDistanceForDetect && v2Intersection.y < fMinDistanceForDetect && m_aoActiveEnemies[ i ].IsActive() ){
				aoEnemiesNearestLaser.Add( m_aoActiveEnemies[ i ] );
			}
		}
		return aoEnemiesNearestLaser;
	}
	
	/// <summary>
	/// Collects every active enemy strictly within the radius, in live-list order.
	/// </summary>
	public List<BaseEnemy> GetAllEnemyInRay( Vector3 vPos, float fMinDistanceForDetect ){
		List<BaseEnemy> aoEnemiesNearestLaser = new List<BaseEnemy>();
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistanceForDetect && m_aoActiveEnemies[ i ].IsActive() ){
				aoEnemiesNearestLaser.Add( m_aoActiveEnemies[ i ] );
			}
		}
		
		return aoEnemiesNearestLaser;
	}
	
	/// <summary>
	/// Collects active enemies within the radius whose type is in the list.
	/// </summary>
	public List<BaseEnemy> GetAllEnemyInRay( List<eEnemyType> eType, Vector3 vPos, float fMinDistanceForDetect ){
		List<BaseEnemy> aoEnemiesNearestLaser = new List<BaseEnemy>();
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistanceForDetect && m_aoActiveEnemies[ i ].IsActive() && eType.Contains( m_aoActiveEnemies[ i ].m_eEnemyType ) ){
				aoEnemiesNearestLaser.Add( m_aoActiveEnemies[ i ] );
			}
		}
		
		return aoEnemiesNearestLaser;
	}
	
	/// <summary>
	/// Collects active enemies within the radius that are not in the excluded list.
	/// </summary>
	public List<BaseEnemy> GetAllEnemyInRay( List<BaseEnemy> excludedEnemyList, Vector3 vPos, float fMinDistanceForDetect ){
		List<BaseEnemy> aoEnemiesNearestLaser = new List<BaseEnemy>();
		
		for( int i = 0; i < m_aoActiveEnemies.Count; ++i ){
			float fDistance = Vector3.Distance( vPos, m_aoActiveEnemies[ i ].transform.position );
			if( fDistance < fMinDistanceForDetect && m_aoActiveEnemies[ i ].IsActive() && !excludedEnemyList.Contains( m_aoActiveEnemies[ i ] ) ){
				aoEnemiesNearestLaser.Add( m_aoActiveEnemies[ i ] );
			}
		}
		
		return aoEnemiesNearestLaser;
	}
	
	/// <summary>
	/// With the global unlock-all flag every type counts as unlocked. Otherwise iType must be an ID
	/// entered by CheckEnemyUnlocked, because the stored value is unboxed to bool.
	/// </summary>
	public bool IsEnemyUnlocked( int iType ){
		
		if( GameManager.m_bUnlockAll ){
			return true;
		}
		
		return (bool)m_hashEnemiesUnlocked[ iType ];
	}
	
	/// <summary>
	/// Changes only the in-memory flag; it reaches PlayerPrefs when UpdateUnlockedEnemies runs at
	/// the end of a won match.
	/// </summary>
	public void UnlockEnemy( int iType ){
		
		if( GameManager.m_bUnlockAll ){
			return;
		}
		
		m_hashEnemiesUnlocked[ iType ] = true;
	}
	
	/// <summary>
	/// Writes 1 or 0 for every configured type and saves, so PlayerPrefs always mirrors the full
	/// in-memory table.
	/// </summary>
	public void UpdateUnlockedEnemies(){
		
		for( int i = 0; i < m_aoEnemies.Count; ++i ){
			if( (bool)m_hashEnemiesUnlocked[ m_aoEnemies[ i ].m_iID ] ){
				PlayerPrefs.SetInt( m_ksEnemy + m_aoEnemies[ i ].m_iID, 1 );
			}else{
				PlayerPrefs.SetInt( m_ksEnemy + m_aoEnemies[ i ].m_iID, 0 );
			}
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The tutorial flag is set before calling Pause so Pause runs even if enemies are already
	/// paused, and it leaves m_bPaused unchanged. During a tactical pause the enemies are already
	/// paused, so no call is made.
	/// </summary>
	public void PauseForTutorial(){
		m_bPausedForTutorial = true;
		if( !GameManager.Instance.IsInTacticalPause() ){
			Pause();
		}
	}
	
	/// <summary>
	/// Clearing the flag first lets UnPause run even when m_bPaused is false.
	/// </summary>
	public void UnPauseForTutorial(){
		m_bPausedForTutorial = false;
		if( !GameManager.Instance.IsInTacticalPause() ){
			UnPause();
		}
	}
	
	/// <summary>
	/// Only instances that report active are affected, and m_bPaused is set so later calls know
	/// enemies are held.
	/// </summary>
	public void PauseForCircleRotation(){
		for( int i =0; i < m_aoEnemies.Count; ++i ){
			for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
				if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
					m_aoEnemies[ i ].m_aoEnemyPool[ u ].PauseCircleRotation();
				}
			}
		}
		m_bPaused = true;
	}
	
	/// <summary>
	/// When no other circle is rotating, enemies resume the normal way if paused and the tutorial
	/// is not in SPECIAL_ELEMENT, or through the tutorial-specific resume whenever it is, whatever
	/// m_bPaused says; both clear the flag. While another circle still rotates, paused enemies only
	/// return to their main animation and m_bPaused stays set.
	/// </summary>
	public void UnPauseAfterCircleRotation( bool bOtherCircleRotating ){
		if( !bOtherCircleRotating ){
			if( m_bPaused && InGameTutorial.Instance.State != InGameTutorial.eTutorialState.SPECIAL_ELEMENT ){
				for( int i =0; i < m_aoEnemies.Count; ++i ){
					for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
						if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
							m_aoEnemies[ i ].m_aoEnemyPool[ u ].UnPauseCircleRotation();
						}
					}
				}
				m_bPaused = false;
			}else if( InGameTutorial.Instance.State == InGameTutorial.eTutorialState.SPECIAL_ELEMENT ){
				for( int i =0; i < m_aoEnemies.Count; ++i ){
					for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
						if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
							m_aoEnemies[ i ].m_aoEnemyPool[ u ].UnPauseCircleRotationDuringTutorial();
						}
					}
				}
				m_bPaused = false;
			}
		}else{
			if( m_bPaused ){
				for( int i =0; i < m_aoEnemies.Count; ++i ){
					for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
						if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
							m_aoEnemies[ i ].m_aoEnemyPool[ u ].BackToMainAnimationAfterCircleRotation();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs when enemies are not yet paused, or whenever a tutorial pause is active, so repeated
	/// calls during a tutorial pause each enemy again. The flag is set only outside the tutorial,
	/// so a tutorial pause alone leaves m_bPaused false.
	/// </summary>
	public void Pause(){
		if( !m_bPaused || m_bPausedForTutorial ){
			for( int i =0; i < m_aoEnemies.Count; ++i ){
				for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
					if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
						m_aoEnemies[ i ].m_aoEnemyPool[ u ].Pause( false );
					}
				}
			}
			if( !m_bPausedForTutorial ){
				m_bPaused = true;
			}
		}
	}
	
	/// <summary>
	/// During a tutorial pause with m_bPaused false, both conditions fail and enemies stay paused
	/// until UnPauseForTutorial clears the tutorial flag. The flag is cleared only outside the
	/// tutorial.
	/// </summary>
	public void UnPause(){
		if( m_bPaused || !m_bPausedForTutorial ){
			for( int i =0; i < m_aoEnemies.Count; ++i ){
				for( int u = 0; u < m_aoEnemies[ i ].m_aoEnemyPool.Count; ++u ){
					if( m_aoEnemies[ i ].m_aoEnemyPool[ u ].IsActive() ){
						m_aoEnemies[ i ].m_aoEnemyPool[ u ].UnPause( false );
					}
				}
			}
			if( !m_bPausedForTutorial ){
				m_bPaused = false;
			}
		}
	}
	
	/// <summary>
	/// Indexed by the current level number; levels beyond the array get 0.
	/// </summary>
	public float GetMaxOffsetOnLevel(){
		int iLevel = LevelsManager.Instance.GetCurrentLevel();
		if( iLevel < m_afLevelMaxOffset.Length ){
			return m_afLevelMaxOffset[ iLevel ];
		}
		return 0;
	}
	
	/// <summary>
	/// An index past the array logs an error and returns null; negative indices are not checked.
	/// </summary>
	public PathElement GetGhostPathElement( int iIndex ){
		if( iIndex < m_aoGhostPathElements.Length ){
			return m_aoGhostPathElements[ iIndex ];
		}
		Debug.LogError( "Requested path ghost element null - iIndex = " + iIndex );
		return null;
	}
	
	/// <summary>
	/// Advances before reading, and wraps to 1 rather than 0 when it reaches the array length. With
	/// 3 elements, calls after a restart return 1, 2, 1, 2, and index 0 is only used by
	/// SpawnEnemyOnPoint before the first call.
	/// </summary>
	public PathElement GetGeneratorPathElement(){
		m_iGeneratorIndex++;
		if( m_iGeneratorIndex == m_aoGeneratorPathElements.Length ){
			m_iGeneratorIndex = 1;
		}
		return m_aoGeneratorPathElements[ m_iGeneratorIndex ];
	}
	
	/// <summary>
	/// Chooses which ghost path the next GHOSTBOSS spawn in SpawnEnemyOnPoint will follow; the
	/// index is not range-checked here.
	/// </summary>
	public void SetNextSpawnPointIndex( int iNext ){
		m_iNextSpawnPoint = iNext;
	}
}
