using UnityEngine;
using Prime31;
using System.Collections;
using System.Collections.Generic;

public class PlayGameServicesAndroid : Singleton<PlayGameServicesAndroid>
{
	// ciphered leaderboard score id
	const string m_ksLeaderboardScore = "CgkIn6-Km-gMEAIQRw";
	// ciphered achievements id
	const string m_ksAchConfirmed = "AchConfirmed";
	const string m_ksDescSavedGame = "DESC_SAVED_GAME";
	const string m_ksTitleSavedGames = "TITLE_SAVED_GAMES";
	const string m_ksSnapshotLoaded = "SnapshotLoaded";
	/// <summary>
	/// Size of the snapshot buffer. FillSnapshotData and LoadSnapshotData share one fixed layout
	/// that ends exactly here: towers 0-35 (9 ints), PowerUp_ 36-59 (6), PU_ 60-83 (6), enemies
	/// 84-187 (26), LEVEL_ 188-283 (24), focus button 284, level stars 288-383, level scores
	/// 384-479, total score 480, Stars_i 484-579, Stars 580, LevelsFinished_ 584-775 (24 longs),
	/// WeekPlayed_ 776-871 (12 longs), EnemiesKilled_ 872-927 (14), OnlyOrNoTower_ 928-947 (5),
	/// ManyPowerUp_ 948-967 (5), CoinTouched 968, Fuel 972-975. Any added field needs a new offset
	/// in both methods and a larger size here.
	/// </summary>
	const int m_iByteNum = 976;
	// snapshot key
	const string m_ksTower = "TS_";
	const string m_ksPUSave = "PowerUp_";
	const string m_ksPowerUp = "PU_";	
	const string m_ksEnemy = "Enemy_";
	const string m_ksLevelSave = "LEVEL_";
	const string m_ksStars = "Stars";
	const string m_ksLevelsFinished = "LevelsFinished_";
	const string m_ksWeekPlayed = "WeekPlayed_";
	const string m_ksEnemiesKilled = "EnemiesKilled_";
	// Only OR
	const string m_ksOnlyOrNoTowerForLevels = "OnlyOrNoTower_";
	const string m_ksManyPowerUp = "ManyPowerUp_";
	const string m_ksLevelsWithoutTowers = "LevelsWithoutTowers";
	const string m_ksSpecialElements = "SpecialElements";
	const string m_ksCoinTouched = "CoinTouched";
	const string m_ksFuel = "Fuel";
	
	// component
	AdviceManager m_oAdviceManager;
	// Attributes
	private List<GPGAchievementMetadata> m_aoAchievementMetadata = new List<GPGAchievementMetadata>(); // List of achievement I have on PlayGameServices
	/// <summary>
	/// Every AchievementType that is unlocked or looked up needs an entry here. The lookups cast
	/// the result straight to string with no check.
	/// </summary>
	private Hashtable m_hashEnumToID = new Hashtable { 
		{ AchievementType.STARS1, "CgkIn6-Km-gMEAIQAQ" },
		{ AchievementType.STARS2, "CgkIn6-Km-gMEAIQAg" },
		{ AchievementType.STARS3, "CgkIn6-Km-gMEAIQAw" },
		{ AchievementType.WORLD1INTIME, "CgkIn6-Km-gMEAIQBA" },
		{ AchievementType.WORLD2INTIME, "CgkIn6-Km-gMEAIQBQ" },
		{ AchievementType.WORLD3INTIME, "CgkIn6-Km-gMEAIQBg" },
		{ AchievementType.ONCEWEEK, "CgkIn6-Km-gMEAIQBw" },
		{ AchievementType.ONELEVELINTIME, "CgkIn6-Km-gMEAIQCA" },
		{ AchievementType.KILLHALFSTEPS_0, "CgkIn6-Km-gMEAIQSA" },
		{ AchievementType.KILLSHORTSTEPS_0, "CgkIn6-Km-gMEAIQCw" },
		{ AchievementType.KILLBIGFOOT_0, "CgkIn6-Km-gMEAIQDg" },
		{ AchievementType.KILLHEAVYWALKERS_0, "CgkIn6-Km-gMEAIQEQ" },
		{ AchievementType.KILLPIGDOGS_0, "CgkIn6-Km-gMEAIQFA" },
		{ AchievementType.KILLBOARDOGS_0, "CgkIn6-Km-gMEAIQFw" },
		{ AchievementType.KILLYAKS_0, "CgkIn6-Km-gMEAIQGg" },
		{ AchievementType.KILLBIGYAKS_0, "CgkIn6-Km-gMEAIQHQ" },
		{ AchievementType.KILLTINYWINGS_0, "CgkIn6-Km-gMEAIQIA" },
		{ AchievementType.KILLANGRYBIRDS_0, "CgkIn6-Km-gMEAIQIw" },
		{ AchievementType.KILLMOSQUITOS_0, "CgkIn6-Km-gMEAIQJg" },
		{ AchievementType.KILLTIGERMOSQUITOS_0, "CgkIn6-Km-gMEAIQKQ" },
		{ AchievementType.KILLIRONSHELLS_0, "CgkIn6-Km-gMEAIQLA" },
		{ AchievementType.KILLSHELLREACTORS_0, "CgkIn6-Km-gMEAIQLw" },
		{ AchievementType.ONLYBASICTOWER, "CgkIn6-Km-gMEAIQMg" },
		{ AchievementType.ONLYPOWERTOWER, "CgkIn6-Km-gMEAIQMw" },
		{ AchievementType.ONLYWAVEGENERATOR, "CgkIn6-Km-gMEAIQNA" },
		{ AchievementType.NOSLOWTOWER, "CgkIn6-Km-gMEAIQNQ" },
		{ AchievementType.ONLYLASERTOWER, "CgkIn6-Km-gMEAIQNg" },
		{ AchievementType.KILLTOTENEMIESINTIME, "CgkIn6-Km-gMEAIQNw" },
		{ AchievementType.MANYREWIND, "CgkIn6-Km-gMEAIQOQ" },
		{ AchievementType.MANYFREEZINGPOWER, "CgkIn6-Km-gMEAIQOg" },
		{ AchievementType.MANYGOODNIGHT, "CgkIn6-Km-gMEAIQOw" },
		{ AchievementType.MANYLEVELUP, "CgkIn6-Km-gMEAIQPA" },
		{ AchievementType.MANYCENTRIFUGE, "CgkIn6-Km-gMEAIQPQ" },
		{ AchievementType.NOTOWERS, "CgkIn6-Km-gMEAIQPg" },
		{ AchievementType.CATCHSPECIALELEMENTS, "CgkIn6-Km-gMEAIQPw" },
		{ AchievementType.COINSBYENEMIES, "CgkIn6-Km-gMEAIQQA" },
		{ AchievementType.ONELEVELWITHCOMBOS, "CgkIn6-Km-gMEAIQQQ" },
		{ AchievementType.ONECOMBOWITHENEMIES, "CgkIn6-Km-gMEAIQQg" },
		{ AchievementType.ONELEVELWITHPOINTS, "CgkIn6-Km-gMEAIQQw" },
		{ AchievementType.FIRERAINFORENEMIES_0, "CgkIn6-Km-gMEAIQRA" },
		{ AchievementType.KILLHALFSTEPS_1, "CgkIn6-Km-gMEAIQCQ" },
		{ AchievementType.KILLHALFSTEPS_2, "CgkIn6-Km-gMEAIQCg" },
		{ AchievementType.KILLSHORTSTEPS_1, "CgkIn6-Km-gMEAIQDA" },
		{ AchievementType.KILLSHORTSTEPS_2, "CgkIn6-Km-gMEAIQDQ" },
		{ AchievementType.KILLBIGFOOT_1, "CgkIn6-Km-gMEAIQDw" },
		{ AchievementType.KILLBIGFOOT_2, "CgkIn6-Km-gMEAIQEA" },
		{ AchievementType.KILLHEAVYWALKERS_1, "CgkIn6-Km-gMEAIQEg" },
		{ AchievementType.KILLHEAVYWALKERS_2, "CgkIn6-Km-gMEAIQEw" },
		{ AchievementType.KILLPIGDOGS_1, "CgkIn6-Km-gMEAIQFQ" },
		{ AchievementType.KILLPIGDOGS_2, "CgkIn6-Km-gMEAIQFg" },
		{ AchievementType.KILLBOARDOGS_1, "CgkIn6-Km-gMEAIQGA" },
		{ AchievementType.KILLBOARDOGS_2, "CgkIn6-Km-gMEAIQGQ" },
		{ AchievementType.KILLYAKS_1, "CgkIn6-Km-gMEAIQGw" },
		{ AchievementType.KILLYAKS_2, "CgkIn6-Km-gMEAIQHA" },
		{ AchievementType.KILLBIGYAKS_1, "CgkIn6-Km-gMEAIQHg" },
		{ AchievementType.KILLBIGYAKS_2, "CgkIn6-Km-gMEAIQHw" },
		{ AchievementType.KILLTINYWINGS_1, "CgkIn6-Km-gMEAIQIQ" },
		{ AchievementType.KILLTINYWINGS_2, "CgkIn6-Km-gMEAIQIg" },
		{ AchievementType.KILLANGRYBIRDS_1, "CgkIn6-Km-gMEAIQJA" },
		{ AchievementType.KILLANGRYBIRDS_2, "CgkIn6-Km-gMEAIQJQ" },
		{ AchievementType.KILLMOSQUITOS_1, "CgkIn6-Km-gMEAIQJw" },
		{ AchievementType.KILLMOSQUITOS_2, "CgkIn6-Km-gMEAIQKA" },
		{ AchievementType.KILLTIGERMOSQUITOS_1, "CgkIn6-Km-gMEAIQKg" },
		{ AchievementType.KILLTIGERMOSQUITOS_2, "CgkIn6-Km-gMEAIQKw" },
		{ AchievementType.KILLIRONSHELLS_1, "CgkIn6-Km-gMEAIQLQ" },
		{ AchievementType.KILLIRONSHELLS_2, "CgkIn6-Km-gMEAIQLg" },
		{ AchievementType.KILLSHELLREACTORS_1, "CgkIn6-Km-gMEAIQMA" },
		{ AchievementType.KILLSHELLREACTORS_2, "CgkIn6-Km-gMEAIQMQ" },
		{ AchievementType.FIRERAINFORENEMIES_1, "CgkIn6-Km-gMEAIQRQ" },
		{ AchievementType.SKIPALLWAVES, "CgkIn6-Km-gMEAIQRg" }
	};
		
	// User ask for send and Start*Succeeded are not in sync, because SendAchievements and SaveSnapshot are called at same time of Start*Succeeded
	// These are read when the three method listentet calls, to understand if the user have ask for send operation
	private bool m_bUserRequested = false;
	// used for failed detection
	private TimerUtils m_oTimer;
	
	// byte array
	byte[] m_aoData = new byte[m_iByteNum];
	// type number saved
	int[] m_aiEnemiesID = {0,1,2,3,4,5,6,7,9,10,11,12,14,19,20,22,27,28,29,30,31,32,33,34,35,36};
	
	
	
	
	// method								
	void OnEnable()
	{
		GPGManager.authenticationSucceededEvent += OnPlayerAuthenticated;
		GPGManager.authenticationFailedEvent += OnPlayerFailedToAuthenticate;
		GPGManager.unlockAchievementSucceededEvent += OnUnlockAchievementSuccess;
		GPGManager.unlockAchievementFailedEvent += OnUnlockAchievementFailed;
		
		// Snapshots usage
		GPGManager.snapshotListUserSelectedSnapshotEvent += UserSelectedSnapshot; // Player selected a snapshot from the snapshot UI, when reached load
		GPGManager.snapshotListUserRequestedNewSnapshotEvent += UserRequestedNewSnapshot; // Player selected new snapshot request from the snapshot UI, when reached save
		GPGManager.snapshotListCanceledEvent += SnapshotListCanceled;
		
		GPGManager.saveSnapshotSucceededEvent += SaveSnapshotSucceeded;										
		GPGManager.saveSnapshotFailedEvent += SaveSnapshotFailed;
		GPGManager.loadSnapshotSucceededEvent += LoadSnapshotSucceeded;
		GPGManager.loadSnapshotFailedEvent += LoadSnapshotFailed;
	}
	
	/// <summary>
	/// Must unsubscribe exactly the handlers added in OnEnable. Otherwise a disabled or destroyed
	/// instance keeps receiving GPGManager events.
	/// </summary>
	protected override void OnDisable()
	{
		GPGManager.authenticationSucceededEvent -= OnPlayerAuthenticated;
		GPGManager.authenticationFailedEvent -= OnPlayerFailedToAuthenticate;
		GPGManager.unlockAchievementSucceededEvent -= OnUnlockAchievementSuccess;
		GPGManager.unlockAchievementFailedEvent -= OnUnlockAchievementFailed;
		
		GPGManager.snapshotListUserSelectedSnapshotEvent -= UserSelectedSnapshot;
		GPGManager.snapshotListUserRequestedNewSnapshotEvent -= UserRequestedNewSnapshot;
		GPGManager.snapshotListCanceledEvent -= SnapshotListCanceled;
		
		GPGManager.saveSnapshotSucceededEvent -= SaveSnapshotSucceeded;	
		GPGManager.saveSnapshotFailedEvent -= SaveSnapshotFailed;
		GPGManager.loadSnapshotSucceededEvent -= LoadSnapshotSucceeded;
		GPGManager.loadSnapshotFailedEvent -= LoadSnapshotFailed;
	}
	
	void Awake()
	{
		// Created in Awake, so the timer exists before any snapshot handler can call Start or
		// Discard on it.
		m_oTimer = gameObject.AddComponent<TimerUtils>();
	}
	
	public void Init() {
		// persist between scenes
        DontDestroyOnLoad(gameObject);
		
		// enable/disable log messages
		
		// First time authentication
		// Authenticate with the service
		PlayGameServices.enableDebugLog(false);
		PlayGameServices.attemptSilentAuthentication();
	}
	
	/// <summary>
    /// Authentication button was clicked. Just attempt authentication no matter what.
	/// View "You may sign-out reminder" uppon PlayGameServices register in a dialog
    /// </summary>
	public void Authenticate()
	{		
		PlayGameServices.authenticate();
	}
	
	public void ShowAchievement() {
		PlayGameServices.showAchievements();
	}
	
	public void ShowLeaderboard() {
		PlayGameServices.showLeaderboard( m_ksLeaderboardScore );
	}
	
	public void ShowSavedGames() {
		PlayGameServices.showSnapshotList(9, "Sleep Attack TD " + Language.Get(m_ksTitleSavedGames, GameManager.sk_sTUTADV_SHEET), true, true );
	}
	
	/// <summary>
	/// bNew is only passed by UserRequestedNewSnapshot, which has already checked connectivity.
	/// Plain saves skip silently when offline or when no snapshot has been loaded or created yet.
	/// </summary>
	public void SaveGame( bool bNew = false ) {
		// Not send savegame if no connection
		if(!bNew && Application.internetReachability == NetworkReachability.NotReachable)
			return;
		
		string sSnapID = string.Empty;
		
		// If must send a new snapshot
		if(bNew) {
			// Get a string of numbers and letters
			sSnapID = System.Guid.NewGuid().ToString();
		}
		else {
			sSnapID = PlayerPrefs.GetString( m_ksSnapshotLoaded, string.Empty );
		}
		
		// Send only if exists a not null string ID
		if(string.IsNullOrEmpty( sSnapID ))
			return;
		
		FillSnapshotData();
		
		// Save snapshot
		PlayGameServices.saveSnapshot( sSnapID, true, m_aoData, Language.Get( m_ksDescSavedGame, GameManager.sk_sTUTADV_SHEET ) + " " + GetLastLevelUnlocked(), GPGSnapshotConflictPolicy.MostRecentlyModified );
		
		// The new id is stored right away, so later SaveGame(false) calls overwrite this same
		// snapshot, even before the save callback arrives.
		if(bNew) {
			// Called when loaded, but when save, snapshot is put in saved state. Here and not when invoked listeners, but if
			// LoadGame is called, snapshot is to be overwritten, because is ovewritten when save succeeded listeters trigger
			PlayerPrefs.SetString( m_ksSnapshotLoaded, sSnapID );
			PlayerPrefs.Save();
		}
		
		Debug.Log( sSnapID + " saved" );
	}
	
	// sSnapshotID - ID to load
	public void LoadGame( string sSnapshotID )
	{	
		PlayGameServices.loadSnapshot( sSnapshotID );
		
		Debug.Log(sSnapshotID + " request to load");
	}
	
	// Called when user selected a snapshot from snapshot UI, and request load
	private void UserSelectedSnapshot( GPGSnapshotMetadata oSnapshotMetadata )
	{
		// No operation if no internet connection
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			MessageUtils.ResetGUITouch();
			AdviceManagerFinder.DiscardAdvice();
			AdviceManagerFinder.ShowAdviceConfirm( Language.Get( "ADV_OPS", GameManager.sk_sTUTADV_SHEET ), Language.Get( "ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET ), null );
			return;
		}
		
		// Not possibile to send interface and communicate with server
		Debug.Log( "User selected snapshot " + oSnapshotMetadata.name );
		// Update flag of user asking load
		m_bUserRequested = true;
		// Show advice to user
		MessageUtils.ResetGUITouch();
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceWait(Language.Get("ADV_REQUESTING_TITLE", GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_REQUESTING", GameManager.sk_sTUTADV_SHEET));
		// Load
		LoadGame( oSnapshotMetadata.name );
		// Update snapshot load
		PlayerPrefs.SetString( m_ksSnapshotLoaded, oSnapshotMetadata.name );
		// Stored before the load result arrives, so the chosen snapshot becomes the target of
		// later saves whether the load succeeds or fails.
		PlayerPrefs.Save();
	}
	
	// Called when user asked for sending a new snapshot from UI
	private void UserRequestedNewSnapshot()
	{
		// No operation if no internet connection
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			MessageUtils.ResetGUITouch();
			AdviceManagerFinder.DiscardAdvice();
			AdviceManagerFinder.ShowAdviceConfirm( Language.Get( "ADV_OPS", GameManager.sk_sTUTADV_SHEET ), Language.Get( "ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET ), null );
			return;
		}
		
		// Update flag of user asking load
		m_bUserRequested = true;
		// Show advice to user
		MessageUtils.ResetGUITouch();
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceWait(Language.Get("ADV_SENDING_TITLE", GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_REQUESTING", GameManager.sk_sTUTADV_SHEET));
		
		// Send snapshot, so notify server of new snapshot
		SaveGame( true );
		// Fallback in case no save callback arrives within 10 seconds. Every save and load handler
		// calls Discard, so the timer only fires when neither callback comes.
		m_oTimer.Start(10f, DiscardWaiting, true, true);
	}	
	public void DiscardWaiting() {
		AchievementManager.SavedGamesSavedFailed();
	}
	
	// Called when snapshot UI canceled
	private void SnapshotListCanceled()
	{
		Debug.Log( "Snapshot list canceled" );
	}
	
	
	/// <summary>
	/// Used to space the result messages 1 second after the service callback. The overload below
	/// carries the snapshot through to the delayed call.
	/// </summary>
	private IEnumerator WaitBeforeCall( float fSec, System.Action oCall ) {
		// wait
		yield return new WaitForSeconds( fSec );
		
		// call
		oCall();
	}
	private IEnumerator WaitBeforeCall( float fSec, GPGSnapshot oSnapshot, System.Action<GPGSnapshot> oCall ) {
		// wait
		yield return new WaitForSeconds( fSec );
		
		// call
		oCall(oSnapshot);
	}
	
	// Snapshot save callback
	private void SaveSnapshotSucceeded()
	{		
		m_oTimer.Discard();
		
		// Only saves started from the snapshot UI notify AchievementManager. Background
		// SaveGame(false) calls finish silently.
		if(m_bUserRequested) {
		  // If no waiting, server show message of saved snapshot not confirmed, because too many messages to send
		  StartCoroutine(WaitBeforeCall( 1f, SnapshotSaved ));
		}
	}	
	private void SnapshotSaved() {
		Debug.Log( "Snapshot save succeeded" );
		
		// Reset flag user asking
		m_bUserRequested = false;
		
		// Telling to AchievementsManager that snapshot was saved
		AchievementManager.SavedGamesSavedSucceeded();
	}
	private void SaveSnapshotFailed( string sError )
	{
		m_oTimer.Discard();
		
		Debug.Log( "Snapshot save failed with error " + sError );
		
		if(m_bUserRequested) {
		  // If no waiting, server show message of saved snapshot not confirmed, because too many messages to send
		  StartCoroutine(WaitBeforeCall( 1f, SnapshotNotSaved ));
		}
	}
	private void SnapshotNotSaved() {
		// Reset flag user asking
		m_bUserRequested = false;
		
		// Telling to AchievementsManager that snapshot was not saved
		AchievementManager.SavedGamesSavedFailed();
	}
	
	// Snapshot load callback
	private void LoadSnapshotSucceeded( GPGSnapshot oSnapshot )
	{
		m_oTimer.Discard();
		
		StartCoroutine(WaitBeforeCall( 1f, oSnapshot, SnapshotLoaded ));
	}
	/// <summary>
	/// Snapshot data is applied whether or not the load was started by the user. Only the
	/// notification depends on m_bUserRequested.
	/// </summary>
	private void SnapshotLoaded( GPGSnapshot oSnapshot ) {
		Debug.Log(oSnapshot.metadata.name + " load succeeded");
		
		// If has savegame
		if(oSnapshot.hasDataAvailable)
		   LoadSnapshotData(oSnapshot.snapshotData);
		
		// Reset flag user asking
		if(m_bUserRequested) {
		  // The flag is cleared only in the delayed handlers, so it stays set during the 1 second
		  // wait.
		  m_bUserRequested = false;
		  // Telling to AchievementsManager that snapshot was loaded
		  AchievementManager.SavedGamesLoadedSucceeded();
		}
	}
	private void LoadSnapshotFailed( string sError )
	{
		m_oTimer.Discard();
		
		Debug.Log( "Snapshot load failed with error " + sError );
		
		if(m_bUserRequested) {
		  // If no waiting, server show message of saved snapshot not confirmed, because too many messages to send
		  StartCoroutine(WaitBeforeCall( 1f, SnapshotNotLoaded ));
		}
	}
	private void SnapshotNotLoaded() {
		// Reset flag user asking
		m_bUserRequested = false;
		
		// Telling to AchievementsManager that snapshot was not loaded
		AchievementManager.SavedGamesLoadedFailed();
	}

	public void ReportLeaderboard(int iScore) {
		PlayGameServices.submitScore(m_ksLeaderboardScore, iScore, string.Empty);
	}
	
	public void UnlockAchievement( AchievementType eAchievement ) {
		PlayGameServices.unlockAchievement((string)m_hashEnumToID[eAchievement], true);
	}
	private void OnUnlockAchievementSuccess (string sAchId, bool bIsNew) {
		Debug.Log("Unlock achievement " + sAchId + " has been reported");
		
		// Refreshed before notifying AchievementManager, so name lookups made during that call see
		// current metadata.
		m_aoAchievementMetadata = PlayGameServices.getAllAchievementMetadata(); // update List
		
		// Telling the AchievementManager that a new Achievement is available
		for(int i = 0; i < 70; ++i) {
			// Only enum values 0 to 69 are scanned, which matches the 70 entries in
			// m_hashEnumToID. An achievement whose enum value falls outside that range is never
			// passed on to AchievementManager. A value with no table entry gives a null id and
			// never matches.
			if(sAchId.Equals(((string)m_hashEnumToID[(AchievementType)i]))) {
				AchievementManager.AchievementUnlocked((AchievementType)i, bIsNew);
				break;
			}
		}
	}
	private void OnUnlockAchievementFailed (string sAchId, string sError) {
		Debug.Log("Error on reporting unlock achievement " + sAchId);
	}
	
	private void OnPlayerAuthenticated( string sParam ) {
		Debug.Log("Player authenticated on Play Game Services");
		
		AchievementManager.AuthenticationPassed();
		
		// GetNameAchievement and GetDescriptionAchievement read this list. Until authentication
		// fills it, they return empty strings.
		m_aoAchievementMetadata = PlayGameServices.getAllAchievementMetadata();
		
		// Set to 1 on the first successful authentication and left as is afterwards.
		if(PlayerPrefs.GetInt( m_ksAchConfirmed, 0 ) != 1) {
			PlayerPrefs.SetInt( m_ksAchConfirmed, 1 );
			PlayerPrefs.Save();
		}
		
		// Download player picture profile
		GPGPlayerInfo oLocalPlayerInfo = PlayGameServices.getLocalPlayerInfo();
		if(oLocalPlayerInfo.avatarUrl != null) {
			PlayGameServices.loadProfileImageForUri( oLocalPlayerInfo.avatarUrl );
		}
	}

	public string GetNameAchievement(AchievementType eType) 
	{
		string sId = (string)m_hashEnumToID[eType];
		
		// Linear search by id. The first match wins, and no match gives string.Empty.
		for(int i = 0; i < m_aoAchievementMetadata.Count; ++i) {
			if(m_aoAchievementMetadata[i].achievementId.Equals(sId)) {
				return m_aoAchievementMetadata[i].name;
			}
		}
		
		return string.Empty;
	}
	
	public string GetDescriptionAchievement(AchievementType eType) 
	{
		string sId = (string)m_hashEnumToID[eType];
		
		for(int i = 0; i < m_aoAchievementMetadata.Count; ++i) {
			if(m_aoAchievementMetadata[i].achievementId.Equals(sId)) {
				return m_aoAchievementMetadata[i].achievementDescription;
			}
		}
		
		return string.Empty;
	}
	
	/// If there is any error during authentication, this callback is called.
    void OnPlayerFailedToAuthenticate( string sError ) {
		Debug.Log("Error of player authentication on Play Game Services - " + sError);
		// A "Canceled" error is treated as the player backing out and is not reported as a
		// failure.
		if(!sError.Equals("Canceled"))
			AchievementManager.AuthenticationFailed();
	}
	
	// Give the last unlocked level until now. Otherwise give 24 (over last level 23).
	private int GetLastLevelUnlocked() {
		// Returns the first level from 1 to 23 whose LEVEL_ key is 0. Level 0 is never checked.
		// Example: LEVEL_1 to LEVEL_4 set and LEVEL_5 at 0 gives 5; all set gives 24.
		for(int iLev = 1; iLev < 24; ++iLev) {
			if(PlayerPrefs.GetInt(m_ksLevelSave + iLev, 0) == 0)
				return iLev;
		}
		
		return 24;	
	}
	
	//
	// Helper method to fill My Data with information from PlayerPrefs
	// iStartIndex - where data to fill start
	// iLength - how many elements
	// sKey - PlayerPref key to use to take value
	// isInt - does value are int? If false, string. For both byte are used
	// indexConversion - do not use indexes contigous, or use different structures in PlayerPrefs, or use a converter func
	// ConvertToString - string to add to index in PlayerPrefs for taking value
	// iDefaultValue - value to save if not indexConversion, else index is index
	// Check LoadDataWithLoop
	public delegate string DataEvent(int iIndex);
	/// <summary>
	/// The int path uses 4 bytes per element and the string path 8. Bytes are in the machine's
	/// native order, because BitConverter is used both ways.
	/// </summary>
	void FillDataWithLoop(int iStartIndex, int iLength, string sKey, bool isInt = true, bool indexConversionThroughAction = false, DataEvent ConvertToString = null, int iDefaultValue = 0) {
		// For length, ....
		for(int i = 0; i < iLength; ++i) {
			// If int
			if(isInt) {
				// If call ConvertToString
				if(indexConversionThroughAction) {
					// ConvertToString(i) OR i
					// append sKey + that
					System.BitConverter.GetBytes(PlayerPrefs.GetInt(sKey + ConvertToString(i), iDefaultValue)).CopyTo(m_aoData, iStartIndex + i * 4);
				}
				// Else take normally sKey + i OR i
				else {
					// Without a converter, keys are sKey plus 0 to iLength-1, for example
					// "LEVEL_0" to "LEVEL_23". A missing key is written as iDefaultValue, which is
					// 2 for towers and 0 for every other call.
					System.BitConverter.GetBytes(PlayerPrefs.GetInt(sKey + i, iDefaultValue)).CopyTo(m_aoData, iStartIndex + i * 4);
				}
			}
			// Else is string
			else {
				// If call ConvertToString
				if(indexConversionThroughAction) {
					// ConvertToString(i) OR i
					// append sKey + that
					System.BitConverter.GetBytes(long.Parse(PlayerPrefs.GetString(sKey + ConvertToString(i), iDefaultValue.ToString()))).CopyTo(m_aoData, iStartIndex + i * 8);
				}
				// Else take normally sKey + i OR i
				else {
					// String values must hold whole numbers. long.Parse throws on anything else.
					// Each one takes 8 bytes, so the block spans iLength * 8 bytes, not iLength *
					// 4.
					System.BitConverter.GetBytes(long.Parse(PlayerPrefs.GetString(sKey + i, iDefaultValue.ToString()))).CopyTo(m_aoData, iStartIndex + i * 8);
				}
			}
		}
	}
	//
	// Helper method to load My Data with informatoin from byte array to PlayerPrefs
	// iStartIndex - where data to load start
	// iLength - how many elements
	// sKey - PlayerPref key to use to save value
	// isInt - does value are int? If false, string. For both byte are used
	// indexConversion - do not use indexes contigous, or use different structures in PlayerPrefs, or use a converter func
	// ConvertToString - string to add to index in PlayerPrefs for saving value
	// iDefaultValue - NOT USED
	// Check FillDataWithLoop
	void LoadDataWithLoop(int iStartIndex, int iLength, string sKey, bool isInt = true, bool indexConversionThroughAction = false, DataEvent ConvertToString = null, int iDefaultValue = 0) {
		// For length, ....
		for(int i = 0; i < iLength; ++i) {
			// iDefaultValue is never read here. Every slot overwrites its PlayerPrefs key, so
			// missing data on the cloud side still replaces local values.
			if(isInt) {
				// If call ConvertToString
				if(indexConversionThroughAction) {
					// ConvertToString(i) OR i
					// append sKey + that
					PlayerPrefs.SetInt(sKey + ConvertToString(i), System.BitConverter.ToInt32(m_aoData, iStartIndex + i * 4));
				}
				// Else take normally sKey + i OR i
				else {
					PlayerPrefs.SetInt(sKey + i, System.BitConverter.ToInt32(m_aoData, iStartIndex + i * 4));
				}
			}
			// Else is string
			else {
				// If call ConvertToString
				if(indexConversionThroughAction) {
					// ConvertToString(i) OR i
					// append sKey + that
                    PlayerPrefs.SetString(sKey + ConvertToString(i), System.BitConverter.ToInt64(m_aoData, iStartIndex + i * 8).ToString());
				}
				// Else take normally sKey + i OR i
				else {
					PlayerPrefs.SetString(sKey + i, System.BitConverter.ToInt64(m_aoData, iStartIndex + i * 8).ToString());
				}
			}
		}
	}

	// Convert int to string. Is used in FillDataWithLoop/LoadDataWithLoop
	private string ConvertToTowerType(int i) 
	{
		// The enum member name becomes part of the PlayerPrefs key, for example "TS_" plus the
		// tower type name. Renaming a member changes the key, and values saved under the old name
		// are no longer read or restored.
		return string.Empty + (TowerXMLManager.eTowerType)i;
	}
	
	// Convert int to string. Is used in FillDataWithLoop/LoadDataWithLoop
	private string ConvertToPowerUpType(int i) 
	{
		return string.Empty + (PowerUpManager.ePowerUpType)i;
	}
	
	// Convert int to string. Is used in FillDataWithLoop/LoadDataWithLoop
	private string ConvertToEnemyID(int i) 
	{
		// i runs from 0 to 25. m_aiEnemiesID must keep exactly 26 entries, to match the length of
		// the enemy block.
		return string.Empty + m_aiEnemiesID[i];
	}
	
	// Fill array of byte with data from PlayerPrefs
	private void FillSnapshotData() {
		
		// Take data from PlayerPrefs and save in CloudSave structure. Get data from PlayerPrefs, when save
		// is request
		// Tower to Index - ConvertToTowerType
		FillDataWithLoop(0, 9, m_ksTower, true, true, ConvertToTowerType, 2);
		// PowerUpSave to Index - Directly
		FillDataWithLoop(36, 6, m_ksPUSave);
		// PowerUp to Index - ConvertToPowerUpType
		FillDataWithLoop(60, 6, m_ksPowerUp, true, true, ConvertToPowerUpType);
		// EnemyValueSaveEnemy to Index - ConvertToEnemyID
		FillDataWithLoop(84, 26, m_ksEnemy, true, true, ConvertToEnemyID);
		// LevelUnlock with Index - Directly
		FillDataWithLoop(188, 24, m_ksLevelSave);
		// Level Button to Focus with Index - Directly
		System.BitConverter.GetBytes(PlayerPrefs.GetInt(LevelMenuSliceManager.s_ksLevelButtonToFocusOn, 0)).CopyTo(m_aoData, 284);
		// LevelStar with Index - Directly
		FillDataWithLoop(288, 24, FinalMenu.m_ksLevelStarsTitle);
		// LevelScore with Index - Directly
		FillDataWithLoop(384, 24, FinalMenu.m_ksLevelScore);
		// Total Star
		System.BitConverter.GetBytes(PlayerPrefs.GetInt(FinalMenu.m_ksTotalGameScore, 0)).CopyTo(m_aoData, 480);
		// Star
		FillDataWithLoop(484, 24, m_ksStars);
		// Stars
		System.BitConverter.GetBytes(PlayerPrefs.GetInt(m_ksStars, 0)).CopyTo(m_aoData, 580);
		// Level Finish
		FillDataWithLoop(584, 24, m_ksLevelsFinished, false);
		// Week played
		FillDataWithLoop(776, 12, m_ksWeekPlayed, false);
		// Enemies killed
        FillDataWithLoop(872, 14, m_ksEnemiesKilled);
		// OnlyOR no tower
		FillDataWithLoop(928, 5, m_ksOnlyOrNoTowerForLevels);
		// Many Power Up
		FillDataWithLoop(948, 5, m_ksManyPowerUp);
		// Coin touched
		System.BitConverter.GetBytes(PlayerPrefs.GetInt(m_ksCoinTouched, 0)).CopyTo(m_aoData, 968);
		// Fuel
		System.BitConverter.GetBytes(System.Convert.ToInt32(Unibiller.GetCurrencyBalance(m_ksFuel))).CopyTo(m_aoData, 972);
	}
	
	// Load array of byte with data from CloudSave
	private void LoadSnapshotData(byte[] aoData) {
		// From here on the buffer is the downloaded array, and later saves write into it. It must
		// be at least 976 bytes in the layout FillSnapshotData writes. The reads below use the
		// same offsets and lengths as the writes there, so the two methods must change together.
		m_aoData = aoData;
		
		// Take data
		// Tower - ConvertToTowerType
		LoadDataWithLoop(0, 9, m_ksTower, true, true, ConvertToTowerType, 2);
		// PowerUpSave to Index - Directly
		LoadDataWithLoop(36, 6, m_ksPUSave);
		// PowerUp to Index - ConvertToPowerUpType
		LoadDataWithLoop(60, 6, m_ksPowerUp, true, true, ConvertToPowerUpType);
		// Enemy - ConvertToEnemyID
		LoadDataWithLoop(84, 26, m_ksEnemy, true, true, ConvertToEnemyID);
		// LevelUnlock - mixed
		LoadDataWithLoop(188, 24, m_ksLevelSave);
		// Level Button to Focus
		PlayerPrefs.SetInt(LevelMenuSliceManager.s_ksLevelButtonToFocusOn, System.BitConverter.ToInt32(m_aoData, 284));
		// LevelStar - mixed
		LoadDataWithLoop(288, 24, FinalMenu.m_ksLevelStarsTitle);
		// LevelScore - mixed
		LoadDataWithLoop(384, 24, FinalMenu.m_ksLevelScore);
		// Total stars
		PlayerPrefs.SetInt(FinalMenu.m_ksTotalGameScore, System.BitConverter.ToInt32(m_aoData, 480));
		// Stars
		LoadDataWithLoop(484, 24, m_ksStars);
		// Stars
		PlayerPrefs.SetInt(m_ksStars, System.BitConverter.ToInt32(m_aoData, 580));
		// Level finish
		LoadDataWithLoop(584, 24, m_ksLevelsFinished, false);
		// Week played
		LoadDataWithLoop(776, 12, m_ksWeekPlayed, false);
		// Enemies killed
		LoadDataWithLoop(872, 14, m_ksEnemiesKilled);
		// OnlyOR no tower
		LoadDataWithLoop(928, 5, m_ksOnlyOrNoTowerForLevels);
		// Many power up
		LoadDataWithLoop(948, 5, m_ksManyPowerUp);
		// Coin touched
		PlayerPrefs.SetInt(m_ksCoinTouched, System.BitConverter.ToInt32(m_aoData, 968));
		// Fuel
		int iFuelLoaded = System.BitConverter.ToInt32(m_aoData, 972);
		// Moves the store balance by the difference so that it ends equal to the saved value.
		// Example: balance 30, loaded 50 calls AddFuel(20); balance 50, loaded 30 calls
		// SubtractFuel(20). When the two are equal, SubtractFuel(0) is called.
		if(iFuelLoaded > Singleton<StoreManager>.Instance.m_oMainStore.Fuel) {
			Singleton<StoreManager>.Instance.m_oMainStore.AddFuel(iFuelLoaded - Singleton<StoreManager>.Instance.m_oMainStore.Fuel);
		}
		else {
			Singleton<StoreManager>.Instance.m_oMainStore.SubtractFuel(Singleton<StoreManager>.Instance.m_oMainStore.Fuel - iFuelLoaded);
		}
	}
	
	public bool IsAuthenticated() {
		return PlayGameServices.isSignedIn();
	}
	
	//
	// Component on "SGUI_Common" prefab
	private AdviceManager AdviceManagerFinder
	{
		get
		{
			if (m_oAdviceManager == null)
			{
				// The lookup is by object name and is cached after the first success. It is
				// repeated on each access only while no AdviceManager has been found.
				m_oAdviceManager = GameObject.Find( "SGUI_Common" ).GetComponent<AdviceManager>();
				// Check
				if (m_oAdviceManager == null)
					Debug.LogError( "PlayGameServicesAndroid: could not find AdviceManager" );
			}
			
			return m_oAdviceManager;
		}
	}
}
