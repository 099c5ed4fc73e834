/*
 * Routes achievement, leaderboard and saved-game requests to AchievementAndroid, lets them through
 * only when it reports authentication, and shows localized popups through AdviceManager. Each Show
 * method checks network reachability first. When offline it shows a no-internet popup; when
 * authenticated it opens the panel at once; otherwise it sets a pending flag and starts
 * authentication. AuthenticationPassed later opens every flagged panel and clears the flags.
 * Finished achievements are cached in PlayerPrefs: AchievementUnlocked writes the entry and
 * IsAchievementDone reads it.
 */
using UnityEngine;

public class AchievementManager
{
	/// <summary>
	/// Integer slot ids laid out in blocks. Each member adds its index to its block's base, and
	/// gaps between blocks leave values with no name, e.g. TOWER_8 is 8 while POWERUP_0 is 36.
	/// </summary>
	public enum eSave
	{
		//tower level maximum level reached
		TOWER_0 				= 0,
		TOWER_1					= TOWER_0 + 1,
		TOWER_2					= TOWER_0 + 2,
		TOWER_3					= TOWER_0 + 3,
		TOWER_4					= TOWER_0 + 4,
		TOWER_5					= TOWER_0 + 5,
		TOWER_6					= TOWER_0 + 6,
		TOWER_7					= TOWER_0 + 7,
		TOWER_8					= TOWER_0 + 8,
		
		//tower power up level maximum level reached
		POWERUP_0				= 36,
		POWERUP_1				= POWERUP_0 + 1,
		POWERUP_2				= POWERUP_0 + 2,
		POWERUP_3				= POWERUP_0 + 3,
		POWERUP_4				= POWERUP_0 + 4,
		POWERUP_5				= POWERUP_0 + 5,
		
		//tower power up number maximum level reached
		POWERUPNUM_0			= 60,
		POWERUPNUM_1			= POWERUPNUM_0 + 1,
		POWERUPNUM_2			= POWERUPNUM_0 + 2,
		POWERUPNUM_3			= POWERUPNUM_0 + 3,
		POWERUPNUM_4			= POWERUPNUM_0 + 4,
		POWERUPNUM_5			= POWERUPNUM_0 + 5,
		
		//enemy times killed
		ENEMY_0					= 84,
		ENEMY_1					= ENEMY_0 + 1,
		ENEMY_2					= ENEMY_0 + 2,
		ENEMY_3					= ENEMY_0 + 3,
		ENEMY_4					= ENEMY_0 + 4,
		ENEMY_5					= ENEMY_0 + 5,
		ENEMY_6					= ENEMY_0 + 6,
		ENEMY_7					= ENEMY_0 + 7,
		ENEMY_8					= ENEMY_0 + 8,
		ENEMY_9					= ENEMY_0 + 9,
		ENEMY_10				= ENEMY_0 + 10,
		ENEMY_11				= ENEMY_0 + 11,
		ENEMY_12				= ENEMY_0 + 12,
		ENEMY_13				= ENEMY_0 + 13,
		ENEMY_14				= ENEMY_0 + 14,
		ENEMY_15				= ENEMY_0 + 15,
		ENEMY_16				= ENEMY_0 + 16,
		ENEMY_17				= ENEMY_0 + 17,
		ENEMY_18				= ENEMY_0 + 18,
		ENEMY_19				= ENEMY_0 + 19,
		ENEMY_20				= ENEMY_0 + 20,
		ENEMY_21				= ENEMY_0 + 21,
		ENEMY_22				= ENEMY_0 + 22,
		ENEMY_23				= ENEMY_0 + 23,
		ENEMY_24				= ENEMY_0 + 24,
		ENEMY_25				= ENEMY_0 + 25,
		
		//save level done
		LEVELSAVE_0				= 188,
		LEVELSAVE_1				= LEVELSAVE_0 + 1,
		LEVELSAVE_2				= LEVELSAVE_0 + 2,
		LEVELSAVE_3				= LEVELSAVE_0 + 3,
		LEVELSAVE_4				= LEVELSAVE_0 + 4,
		LEVELSAVE_5				= LEVELSAVE_0 + 5,
		LEVELSAVE_6				= LEVELSAVE_0 + 6,
		LEVELSAVE_7				= LEVELSAVE_0 + 7,
		LEVELSAVE_8				= LEVELSAVE_0 + 8,
		LEVELSAVE_9				= LEVELSAVE_0 + 9,
		LEVELSAVE_10			= LEVELSAVE_0 + 10,
		LEVELSAVE_11			= LEVELSAVE_0 + 11,
		LEVELSAVE_12			= LEVELSAVE_0 + 12,
		LEVELSAVE_13			= LEVELSAVE_0 + 13,
		LEVELSAVE_14			= LEVELSAVE_0 + 14,
		LEVELSAVE_15			= LEVELSAVE_0 + 15,
		LEVELSAVE_16			= LEVELSAVE_0 + 16,
		LEVELSAVE_17			= LEVELSAVE_0 + 17,
		LEVELSAVE_18			= LEVELSAVE_0 + 18,
		LEVELSAVE_19			= LEVELSAVE_0 + 19,
		LEVELSAVE_20			= LEVELSAVE_0 + 20,
		LEVELSAVE_21			= LEVELSAVE_0 + 21,
		LEVELSAVE_22			= LEVELSAVE_0 + 22,
		LEVELSAVE_23			= LEVELSAVE_0 + 23,
		
		/// <summary>
		/// 188 + 96 = 284, which falls in the gap between LEVELSAVE_23 (211) and LEVELSTARSTITLE_0
		/// (288).
		/// </summary>
		LEVELBUTTONTOFOCUSON	= LEVELSAVE_0 + 96,
		
		//stars
		LEVELSTARSTITLE_0		= 288,
		LEVELSTARSTITLE_1		= LEVELSTARSTITLE_0 + 1,
		LEVELSTARSTITLE_2		= LEVELSTARSTITLE_0 + 2,
		LEVELSTARSTITLE_3		= LEVELSTARSTITLE_0 + 3,
		LEVELSTARSTITLE_4		= LEVELSTARSTITLE_0 + 4,
		LEVELSTARSTITLE_5		= LEVELSTARSTITLE_0 + 5,
		LEVELSTARSTITLE_6		= LEVELSTARSTITLE_0 + 6,
		LEVELSTARSTITLE_7		= LEVELSTARSTITLE_0 + 7,
		LEVELSTARSTITLE_8		= LEVELSTARSTITLE_0 + 8,
		LEVELSTARSTITLE_9		= LEVELSTARSTITLE_0 + 9,
		LEVELSTARSTITLE_10		= LEVELSTARSTITLE_0 + 10,
		LEVELSTARSTITLE_11		= LEVELSTARSTITLE_0 + 11,
		LEVELSTARSTITLE_12		= LEVELSTARSTITLE_0 + 12,
		LEVELSTARSTITLE_13		= LEVELSTARSTITLE_0 + 13,
		LEVELSTARSTITLE_14		= LEVELSTARSTITLE_0 + 14,
		LEVELSTARSTITLE_15		= LEVELSTARSTITLE_0 + 15,
		LEVELSTARSTITLE_16		= LEVELSTARSTITLE_0 + 16,
		LEVELSTARSTITLE_17		= LEVELSTARSTITLE_0 + 17,
		LEVELSTARSTITLE_18		= LEVELSTARSTITLE_0 + 18,
		LEVELSTARSTITLE_19		= LEVELSTARSTITLE_0 + 19,
		LEVELSTARSTITLE_20		= LEVELSTARSTITLE_0 + 20,
		LEVELSTARSTITLE_21		= LEVELSTARSTITLE_0 + 21,
		LEVELSTARSTITLE_22		= LEVELSTARSTITLE_0 + 22,
		LEVELSTARSTITLE_23		= LEVELSTARSTITLE_0 + 23,
		
		//Score
		LEVELSCORE_0			= 384,
		LEVELSCORE_1			= LEVELSCORE_0 + 1,
		LEVELSCORE_2			= LEVELSCORE_0 + 2,
		LEVELSCORE_3			= LEVELSCORE_0 + 3,
		LEVELSCORE_4			= LEVELSCORE_0 + 4,
		LEVELSCORE_5			= LEVELSCORE_0 + 5,
		LEVELSCORE_6			= LEVELSCORE_0 + 6,
		LEVELSCORE_7			= LEVELSCORE_0 + 7,
		LEVELSCORE_8			= LEVELSCORE_0 + 8,
		LEVELSCORE_9			= LEVELSCORE_0 + 9,
		LEVELSCORE_10			= LEVELSCORE_0 + 10,
		LEVELSCORE_11			= LEVELSCORE_0 + 11,
		LEVELSCORE_12			= LEVELSCORE_0 + 12,
		LEVELSCORE_13			= LEVELSCORE_0 + 13,
		LEVELSCORE_14			= LEVELSCORE_0 + 14,
		LEVELSCORE_15			= LEVELSCORE_0 + 15,
		LEVELSCORE_16			= LEVELSCORE_0 + 16,
		LEVELSCORE_17			= LEVELSCORE_0 + 17,
		LEVELSCORE_18			= LEVELSCORE_0 + 18,
		LEVELSCORE_19			= LEVELSCORE_0 + 19,
		LEVELSCORE_20			= LEVELSCORE_0 + 20,
		LEVELSCORE_21			= LEVELSCORE_0 + 21,
		LEVELSCORE_22			= LEVELSCORE_0 + 22,
		LEVELSCORE_23			= LEVELSCORE_0 + 23,
		
		//Score Total
		TOTALGAMESCORE			= 480,
		
		//Stars number per level
		STAT_STARS_0			= 484,					//LittleSun
		STAT_STARS_1			= STAT_STARS_0 + 1,		//Dikeldo
		STAT_STARS_2			= STAT_STARS_0 + 2,		//RingOfFire
		STAT_STARS_3			= STAT_STARS_0 + 3,		//DyingStar
		STAT_STARS_4			= STAT_STARS_0 + 4,		//ThirdRock
		STAT_STARS_5			= STAT_STARS_0 + 5,		//Moonery
		STAT_STARS_6			= STAT_STARS_0 + 6,		//AstralConjunction
		STAT_STARS_7			= STAT_STARS_0 + 7,		//RebellionArea
		STAT_STARS_8			= STAT_STARS_0 + 8,		//HighNooza
		STAT_STARS_9			= STAT_STARS_0 + 9,		//ElijasEyrie
		STAT_STARS_10			= STAT_STARS_0 + 10,	//SecretsOfFire
		STAT_STARS_11			= STAT_STARS_0 + 11,	//HooflesRace
		STAT_STARS_12			= STAT_STARS_0 + 12,	//UpMillars
		STAT_STARS_13			= STAT_STARS_0 + 13,	//FuelSilo
		STAT_STARS_14			= STAT_STARS_0 + 14,	//EmptySilo
		STAT_STARS_15			= STAT_STARS_0 + 15,	//DustyGiggles
		STAT_STARS_16			= STAT_STARS_0 + 16,	//DyingStar2
		STAT_STARS_17			= STAT_STARS_0 + 17,	//AreaCosmoDome
		STAT_STARS_18			= STAT_STARS_0 + 18,	//FourReasons
		STAT_STARS_19			= STAT_STARS_0 + 19,	//SwarmOfSwarm
		STAT_STARS_20			= STAT_STARS_0 + 20,	//Flostial
		STAT_STARS_21			= STAT_STARS_0 + 21,	//SaudadeDoMar
		STAT_STARS_22			= STAT_STARS_0 + 22,	//ProwlingPanda
		STAT_STARS_23			= STAT_STARS_0 + 23,	//ReflectingBarnacle
		
		//Stars Number total
		STAT_STARSTOTAL			= 580,
		
		//Times level done
		STAT_LEVELFINISHED_0				= 584,					//LittleSun
		STAT_LEVELFINISHED_1				= STAT_LEVELFINISHED_0 + 1,		//Dikeldo
		STAT_LEVELFINISHED_2				= STAT_LEVELFINISHED_0 + 2,		//RingOfFire
		STAT_LEVELFINISHED_3				= STAT_LEVELFINISHED_0 + 3,		//DyingStar
		STAT_LEVELFINISHED_4				= STAT_LEVELFINISHED_0 + 4,		//ThirdRock
		STAT_LEVELFINISHED_5				= STAT_LEVELFINISHED_0 + 5,		//Moonery
		STAT_LEVELFINISHED_6				= STAT_LEVELFINISHED_0 + 6,		//AstralConjunction
		STAT_LEVELFINISHED_7				= STAT_LEVELFINISHED_0 + 7,		//RebellionArea
		STAT_LEVELFINISHED_8				= STAT_LEVELFINISHED_0 + 8,		//HighNooza
		STAT_LEVELFINISHED_9				= STAT_LEVELFINISHED_0 + 9,		//ElijasEyrie
		STAT_LEVELFINISHED_10				= STAT_LEVELFINISHED_0 + 10,	//SecretsOfFire
		STAT_LEVELFINISHED_11				= STAT_LEVELFINISHED_0 + 11,	//HooflesRace
		STAT_LEVELFINISHED_12				= STAT_LEVELFINISHED_0 + 12,	//UpMillars
		STAT_LEVELFINISHED_13				= STAT_LEVELFINISHED_0 + 13,	//FuelSilo
		STAT_LEVELFINISHED_14				= STAT_LEVELFINISHED_0 + 14,	//EmptySilo
		STAT_LEVELFINISHED_15				= STAT_LEVELFINISHED_0 + 15,	//DustyGiggles
		STAT_LEVELFINISHED_16				= STAT_LEVELFINISHED_0 + 16,	//DyingStar2
		STAT_LEVELFINISHED_17				= STAT_LEVELFINISHED_0 + 17,	//AreaCosmoDome
		STAT_LEVELFINISHED_18				= STAT_LEVELFINISHED_0 + 18,	//FourReasons
		STAT_LEVELFINISHED_19				= STAT_LEVELFINISHED_0 + 19,	//SwarmOfSwarm
		STAT_LEVELFINISHED_20				= STAT_LEVELFINISHED_0 + 20,	//Flostial
		STAT_LEVELFINISHED_21				= STAT_LEVELFINISHED_0 + 21,	//SaudadeDoMar
		STAT_LEVELFINISHED_22				= STAT_LEVELFINISHED_0 + 22,	//ProwlingPanda
		STAT_LEVELFINISHED_23				= STAT_LEVELFINISHED_0 + 23,	//ReflectingBarnacle
		
		// Week Played
		STAT_WEEKPLAYED_0		= STAT_LEVELFINISHED_0 + 23 + 169,
		STAT_WEEKPLAYED_1		= STAT_WEEKPLAYED_0 + 1,
		STAT_WEEKPLAYED_2		= STAT_WEEKPLAYED_0 + 2,
		STAT_WEEKPLAYED_3		= STAT_WEEKPLAYED_0 + 3,
		STAT_WEEKPLAYED_4		= STAT_WEEKPLAYED_0 + 4,
		STAT_WEEKPLAYED_5		= STAT_WEEKPLAYED_0 + 5,
		STAT_WEEKPLAYED_6		= STAT_WEEKPLAYED_0 + 6,
		STAT_WEEKPLAYED_7		= STAT_WEEKPLAYED_0 + 7,
		STAT_WEEKPLAYED_8		= STAT_WEEKPLAYED_0 + 8,
		STAT_WEEKPLAYED_9		= STAT_WEEKPLAYED_0 + 9,
		STAT_WEEKPLAYED_10		= STAT_WEEKPLAYED_0 + 10,
		STAT_WEEKPLAYED_11		= STAT_WEEKPLAYED_0 + 11,
		
		//Enemy times killed total
		STAT_ENEMYKILLED_0				= STAT_WEEKPLAYED_0 + 11 + 85,
		STAT_ENEMYKILLED_1				= STAT_ENEMYKILLED_0 + 1,		//FallingRock
		STAT_ENEMYKILLED_2				= STAT_ENEMYKILLED_0 + 2,		//GroundCrawler
		STAT_ENEMYKILLED_3				= STAT_ENEMYKILLED_0 + 3,		//FireSprite
		STAT_ENEMYKILLED_4				= STAT_ENEMYKILLED_0 + 4,		//Starlimpet
		STAT_ENEMYKILLED_5				= STAT_ENEMYKILLED_0 + 5,		//FlyingRock
		STAT_ENEMYKILLED_6				= STAT_ENEMYKILLED_0 + 6,		//TNTCart
		STAT_ENEMYKILLED_7				= STAT_ENEMYKILLED_0 + 7,		//HighFangs
		STAT_ENEMYKILLED_8				= STAT_ENEMYKILLED_0 + 8,		//IceCloud
		STAT_ENEMYKILLED_9				= STAT_ENEMYKILLED_0 + 9,		//AntiAir
		STAT_ENEMYKILLED_10				= STAT_ENEMYKILLED_0 + 10,		//DyingStar
		STAT_ENEMYKILLED_11				= STAT_ENEMYKILLED_0 + 11,		//TricksyMech
		STAT_ENEMYKILLED_12				= STAT_ENEMYKILLED_0 + 12,		//DoomOrb
		STAT_ENEMYKILLED_13				= STAT_ENEMYKILLED_0 + 13,		//ToxicKing
		
		
		//Perfect tower no power up
		STAT_ONLYORNOTOWERFORLEVELS_0	= STAT_ENEMYKILLED_0 + 13 + 43,
		STAT_ONLYORNOTOWERFORLEVELS_1	= STAT_ONLYORNOTOWERFORLEVELS_0 + 1,	//Attack
		STAT_ONLYORNOTOWERFORLEVELS_2	= STAT_ONLYORNOTOWERFORLEVELS_0 + 2,	//Shield
		STAT_ONLYORNOTOWERFORLEVELS_3	= STAT_ONLYORNOTOWERFORLEVELS_0 + 3,	//Mirrormite
		STAT_ONLYORNOTOWERFORLEVELS_4	= STAT_ONLYORNOTOWERFORLEVELS_0 + 4,	//SurfaceTanker
		
		//Perfect tower all power up
		STAT_MANYPOWERUPS_0				= STAT_ONLYORNOTOWERFORLEVELS_0 + 4 + 16,
		STAT_MANYPOWERUPS_1				= STAT_MANYPOWERUPS_0 + 1,				//Attack
		STAT_MANYPOWERUPS_2				= STAT_MANYPOWERUPS_0 + 2,				//Shield
		STAT_MANYPOWERUPS_3				= STAT_MANYPOWERUPS_0 + 3,				//Mirrormite
		STAT_MANYPOWERUPS_4				= STAT_MANYPOWERUPS_0 + 4,				//SurfaceTanker
		
		//Coins
		STAT_COINTOUCHED				= STAT_MANYPOWERUPS_0 + 4 + 16,
		
		/// <summary>
		/// 968 + 4 = 972.
		/// </summary>
		FUEL							= STAT_COINTOUCHED + 4,
		
		/// <summary>
		/// 973, one past FUEL. It bounds the numeric range; it is not the number of named members.
		/// </summary>
		COUNT							= FUEL + 1
	};
	
	/// <summary>
	/// Keys looked up with Language.Get in the GameManager.sk_sTUTADV_SHEET sheet to build popup
	/// titles and bodies.
	/// </summary>
	private const string m_ksOops			= "ADV_OPS";
	private const string m_ksErrorProcess	= "ADV_ERROR_PROCESS";
	private const string m_ksLoadedGame		= "ADV_LOADED_GAME";
	private const string m_ksSavedGame		= "ADV_SAVED_GAME";
	private const string m_ksTitleSavedGame	= "TITLE_SAVED_GAMES";
	
	
	/// <summary>
	/// PlayerPrefs key prefix; the achievement's integer value is appended, e.g. value 3 gives
	/// "AchievementDone_3".
	/// </summary>
	private static string	mk_AchievementDone		= "AchievementDone_";
	
	
	/// <summary>
	/// Filled lazily by AdviceManagerFinder; stays null until the first popup is needed.
	/// </summary>
	private static AdviceManager	m_oAdviceManager				= null;
	/// <summary>
	/// Pending-panel flags. A Show call sets one when it has to authenticate first, and
	/// AuthenticationPassed reads and clears all three.
	/// </summary>
	private static bool				m_bExplicitAchievementAuthentication	= false;
	private static bool				m_bExplicitLeaderboardAuthentication	= false;
	private static bool				m_bExplicitSaveGamesAuthentication		= false;
	
	
	/// <summary>
	/// Looks up the "SGUI_Common" object and its AdviceManager on first access and caches the
	/// result. While the cache is still null, every access repeats the lookup and logs an error.
	/// </summary>
	private static AdviceManager AdviceManagerFinder
	{
		get
		{
			if (m_oAdviceManager == null)
			{
				m_oAdviceManager	= GameObject.Find("SGUI_Common").GetComponent<AdviceManager>();
				if (m_oAdviceManager == null)
					Debug.LogError("AchievementManager: could not find AdviceManager");
			}
			
			return m_oAdviceManager;
		}
	}
	
	
	/// <summary>
	/// Forwards to AchievementAndroid.Init.
	/// </summary>
	public static void Init()
	{
		AchievementAndroid.Init();
	}
	
	
	/// <summary>
	/// DiscardAdvice runs before the no-internet popup so it replaces any popup already shown. When
	/// not yet authenticated, the panel opens later from AuthenticationPassed, not from this call.
	/// </summary>
	public static void ShowAchievement()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AdviceManagerFinder.DiscardAdvice();
			AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET));
		}
		else
		{
			if (IsAuthenticted())
				AchievementAndroid.ShowAchievement();
			else
			{
				m_bExplicitAchievementAuthentication = true;
				AchievementAndroid.Authenticate();
			}
		}
	}
	
	
	/// <summary>
	/// Same flow as ShowAchievement, using the leaderboard flag and panel.
	/// </summary>
	public static void ShowLeaderboard()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AdviceManagerFinder.DiscardAdvice();
			AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET));
		}
		else
		{
			if (IsAuthenticted())
				AchievementAndroid.ShowLeaderboard();
			else
			{
				m_bExplicitLeaderboardAuthentication = true;
				AchievementAndroid.Authenticate();
			}
		}
	}
	
	
	/// <summary>
	/// Same flow as ShowAchievement, using the saved-games flag and panel.
	/// </summary>
	public static void ShowSavedGames()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AdviceManagerFinder.DiscardAdvice();
			AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get("ADV_NO_INTERNET", GameManager.sk_sTUTADV_SHEET));
		}
		else
		{
			if (IsAuthenticted())
				AchievementAndroid.ShowSavedGames();
			else
			{
				m_bExplicitSaveGamesAuthentication = true;
				AchievementAndroid.Authenticate();
			}
		}
	}
	
	/// <summary>
	/// Without authentication this does nothing: no popup, no pending flag, no authentication
	/// attempt.
	/// </summary>
	public static void SaveGame()
	{
		if (IsAuthenticted())
			AchievementAndroid.SaveGame();
	}
	
	
	/// <summary>
	/// Returns true only when authenticated and the local cache does not yet mark the achievement
	/// done. The cache is written by AchievementUnlocked, not here, so until that runs each call
	/// reaches AchievementAndroid again. The Debug.Log lines show which check was passed.
	/// </summary>
	public static bool SetAchievementDone(AchievementType eAchievementType)
	{
		Debug.Log("SetAchievementDone 0");
		if (IsAuthenticted() == false)
			return false;

		Debug.Log("SetAchievementDone 1");
		if (IsAchievementDone(eAchievementType) == false)
		{
			Debug.Log("SetAchievementDone 2");
			AchievementAndroid.SetAchievementDone(eAchievementType);
			
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// PlayerPrefs defaults to 0, so an achievement never recorded reads as false, and so does any
	/// stored value other than 1.
	/// </summary>
	public static bool IsAchievementDone(AchievementType eAchievementType)
	{
		int iAchievementTypeInt = (int)eAchievementType;
		
		return (PlayerPrefs.GetInt(mk_AchievementDone + iAchievementTypeInt, 0) == 1);
	}
	
	
	/// <summary>
	/// Every authentication check in this class goes through this method.
	/// </summary>
	public static bool IsAuthenticted()
	{
		return AchievementAndroid.IsAuthenticated();
	}
	
	
	/// <summary>
	/// The score is dropped, not queued, when not authenticated.
	/// </summary>
	public static void ReportScoreOnLeaderboard(int iScore)
	{
		if (IsAuthenticted())
			AchievementAndroid.ReportLeaderboardScore(iScore);
	}
	
	
	/// <summary>
	/// Each saved-game result handler resets GUI touch state, clears any current popup, then shows
	/// a titled confirm popup; the failure handlers use the generic oops and error texts.
	/// </summary>
	public static void SavedGamesLoadedSucceeded()
	{
		MessageUtils.ResetGUITouch();
		
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksTitleSavedGame, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksLoadedGame, GameManager.sk_sTUTADV_SHEET));
	}
	
	public static void SavedGamesLoadedFailed()
	{
		MessageUtils.ResetGUITouch();
		
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksErrorProcess, GameManager.sk_sTUTADV_SHEET));
	}
	
	public static void SavedGamesSavedSucceeded()
	{
		MessageUtils.ResetGUITouch();
		
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksTitleSavedGame, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksSavedGame, GameManager.sk_sTUTADV_SHEET));
	}
	
	public static void SavedGamesSavedFailed()
	{
		MessageUtils.ResetGUITouch();
		
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksErrorProcess, GameManager.sk_sTUTADV_SHEET));
	}
	
	
	/// <summary>
	/// The pending flags are left set, so a later AuthenticationPassed still opens the panels
	/// requested before this failure.
	/// </summary>
	public static void AuthenticationFailed()
	{
		MessageUtils.ResetGUITouch();
		
		AdviceManagerFinder.DiscardAdvice();
		AdviceManagerFinder.ShowAdviceConfirm(Language.Get(m_ksOops, GameManager.sk_sTUTADV_SHEET), Language.Get(m_ksErrorProcess, GameManager.sk_sTUTADV_SHEET));
	}
	
	
	/// <summary>
	/// Opens each flagged panel in this order: achievements, leaderboard, saved games. Several can
	/// open if several were requested. If no Show call requested authentication, nothing opens. All
	/// flags are cleared afterwards.
	/// </summary>
	public static void AuthenticationPassed()
	{
		if (m_bExplicitAchievementAuthentication)
			AchievementAndroid.ShowAchievement();

		if (m_bExplicitLeaderboardAuthentication)
			AchievementAndroid.ShowLeaderboard();
		
		if (m_bExplicitSaveGamesAuthentication)
			AchievementAndroid.ShowSavedGames();
		
		m_bExplicitLeaderboardAuthentication	= false;
		m_bExplicitAchievementAuthentication	= false;
		m_bExplicitSaveGamesAuthentication		= false;
	}
	
	
	/// <summary>
	/// Publishing to Facebook and Twitter happens only when bNew is true. The local done flag is
	/// written either way.
	/// </summary>
	public static void AchievementUnlocked(AchievementType eAchievementType, bool bNew)
	{
		if (bNew)
		{
			FacebookCalls.PublishAchievement(eAchievementType);
			Singleton<Twitter>.Instance.TweetAchievement(eAchievementType);
		}
		
		int iAchievementTypeInt = (int)eAchievementType;

		PlayerPrefs.SetInt(mk_AchievementDone + iAchievementTypeInt, 1);
		// Writes preferences to disk right away so the unlock persists even if the app quits
		// before the next save.
		PlayerPrefs.Save();
	}
}
