/*
 * Tracks gameplay statistics and awards achievements from them. OnEnable subscribes handlers to
 * game, enemy, combo, coin, spawn, power-up and level-selection events, and Start adds two
 * TimerUtils components and loads lifetime counters and dates from PlayerPrefs. During a match the
 * handlers update per-match flags and counters; enemy kills, special elements and coins also award
 * or persist progress right away. When the match finishes, FinalLevelStatistics writes the
 * lifetime values back, calls PlayerPrefs.Save and, only if the player still has lives, compares
 * everything with the thresholds set in the inspector. Match start restarts both timers and clears
 * the per-match state, so Start must have run before the first OnMatchStarted.
 */
using UnityEngine;
using System;

/// <summary>
/// Kept on a scene object. Serialized fields are the thresholds; the private members hold per-match
/// state and in-memory copies of lifetime counters.
/// </summary>
public class Statistics : MonoBehaviour
{
    //CONSTANTS
    //Stars
    private const string                        m_ksStars                           = "Stars"; 

    //level finished
    private const string                        m_ksLevelsFinished                  = "LevelsFinished_";          

    //week
    private const string                        m_ksWeekPlayed                      = "WeekPlayed_";

    //Enemies killed
    private const string                        m_ksEnemiesKilled                   = "EnemiesKilled_";
    /// <summary>
    /// Number of enemy kill counters. Each counter has three achievement tiers (next constant), so
    /// the reached, limit and achievement-type arrays hold 14 × 3 = 42 entries laid out tier by
    /// tier: slot = counter + tier × 14.
    /// </summary>
    private const int                           m_kiNumEnemiesKilledAch             = 14;
    private const int                           m_kiVariantsNumEnemiesKilledAch     = 3;

    //Only or no tower for levels
    private const string                        m_ksOnlyOrNoTowerForLevels          = "OnlyOrNoTower_";
    /// <summary>
    /// Five tower categories. Per-match build counts, lifetime counters, limits and achievement
    /// types are all indexed 0..4, and entries at the same position belong together.
    /// </summary>
    private const int                           m_kiNumOnlyOrNoTowerAch             = 5;

    //Many power up
    private const string                        m_ksManyPowerUp                     = "ManyPowerUp_";
    /// <summary>
    /// Five power-up kinds. The Update* handlers index them through enm_ManyPowerUp values.
    /// </summary>
    private const int                           m_kiNumManyPowerUpAch               = 5;

    //Levels without towers
    private const string                        m_ksLevelsWithoutTowers             = "LevelsWithoutTowers";

    //Special elements
    private const string                        m_ksSpecialElements                 = "SpecialElements";

    //Coin touchecd
    private const string                        m_ksCoinTouched                     = "CoinTouched";

    //analytics
    private const string                        m_ksLevel                           = "Level:";
    private const string                        m_ksLevelNum                        = "Level_";
    private const string                        m_ksLevelCompletedEvent             = "LevelCompleted";
    private const string                        m_ksStarEarnedEvent                 = "StarEarned";

    /// <summary>
    /// Levels are grouped four per world for the world-time check, e.g. level 6 falls in world 6 /
    /// 4 = 1.
    /// </summary>
    private const uint                          m_kiLevelPerWorld                   = 4;



    //SERIALIZED FIELDS
    //STARS ACH
    [SerializeField]
    private int                                 m_iStarsOne;
    /// <summary>
    /// Total-star thresholds for STARS1..STARS3, compared with the running total m_iStars in
    /// CheckStars.
    /// </summary>
    [SerializeField]
    private int                                 m_iStarsTwo;
    [SerializeField]
    private int                                 m_iStarsThree;

    //World time ach
    [SerializeField]
    private int                                 m_iWorld1Hours;
    /// <summary>
    /// Hour windows for worlds 0, 1 and 2 in CheckWorldTime. All four levels of the world must have
    /// a first-win time no older than this many hours.
    /// </summary>
    [SerializeField]
    private int                                 m_iWorld3Hours;
    [SerializeField]
    private int                                 m_iWorld6Hours;

    //week ach
    [SerializeField]
    private int                                 m_iWeeks;

    //One level in time
    [SerializeField]
    private int                                 m_iMinutesForFinishOneLevel;

    //Enemies killed
    [SerializeField]
    private int                                 m_iHalfStep_0;
    /// <summary>
    /// Kill thresholds, where suffix _0, _1 or _2 is the tier. InitializeEnemiesKilled packs them
    /// tier by tier, so position k inside each group of 14 must belong to the counter k produced by
    /// m_aiMapFromEnumToEnemiesKilledCounter.
    /// </summary>
    [SerializeField]
    private int                                 m_iHalfStep_1;
    [SerializeField]
    private int                                 m_iHalfStep_2;

    [SerializeField]
    private int                                 m_iShortStep_0;
    [SerializeField]
    private int                                 m_iShortStep_1;
    [SerializeField]
    private int                                 m_iShortStep_2;

    [SerializeField]
    private int                                 m_iBigFoot_0;
    [SerializeField]
    private int                                 m_iBigFoot_1;
    [SerializeField]
    private int                                 m_iBigFoot_2;

    [SerializeField]
    private int                                 m_iHeavyFoot_0;
    [SerializeField]
    private int                                 m_iHeavyFoot_1;
    [SerializeField]
    private int                                 m_iHeavyFoot_2;

    [SerializeField]
    private int                                 m_iPigDog_0;
    [SerializeField]
    private int                                 m_iPigDog_1;
    [SerializeField]
    private int                                 m_iPigDog_2;

    [SerializeField]
    private int                                 m_iBoardog_0;
    [SerializeField]
    private int                                 m_iBoardog_1;
    [SerializeField]
    private int                                 m_iBoardog_2;

    [SerializeField]
    private int                                 m_iYak_0;
    [SerializeField]
    private int                                 m_iYak_1;
    [SerializeField]
    private int                                 m_iYak_2;

    [SerializeField]
    private int                                 m_iBigYak_0;
    [SerializeField]
    private int                                 m_iBigYak_1;
    [SerializeField]
    private int                                 m_iBigYak_2;

    [SerializeField]
    private int                                 m_iTinyWings_0;
    [SerializeField]
    private int                                 m_iTinyWings_1;
    [SerializeField]
    private int                                 m_iTinyWings_2;

    [SerializeField]
    private int                                 m_iAngryBird_0;
    [SerializeField]
    private int                                 m_iAngryBird_1;
    [SerializeField]
    private int                                 m_iAngryBird_2;

    [SerializeField]
    private int                                 m_iMosquito_0;
    [SerializeField]
    private int                                 m_iMosquito_1;
    [SerializeField]
    private int                                 m_iMosquito_2;

    [SerializeField]
    private int                                 m_iTigerMosquito_0;
    [SerializeField]
    private int                                 m_iTigerMosquito_1;
    [SerializeField]
    private int                                 m_iTigerMosquito_2;

    [SerializeField]
    private int                                 m_iIronShell_0;
    [SerializeField]
    private int                                 m_iIronShell_1;
    [SerializeField]
    private int                                 m_iIronShell_2;

    [SerializeField]
    private int                                 m_iShellReactor_0;
    [SerializeField]
    private int                                 m_iShellReactor_1;
    [SerializeField]
    private int                                 m_iShellReactor_2;

    //Only or no tower for levels
    [SerializeField]
    private int                                 m_iOnlyBasicTowerForLevels;
    /// <summary>
    /// Level-count thresholds for the five tower categories, packed in this order into
    /// m_aiOnlyOrNoTowerForLevelsLimit. Position i is compared with lifetime counter i and awards
    /// entry i of m_aiAchTypesOfOnlyOrNoTower.
    /// </summary>
    [SerializeField]
    private int                                 m_iOnlyPowerTowerForLevels;
    [SerializeField]
    private int                                 m_iOnlyWaveGeneratorTowerForLevels;
    [SerializeField]
    private int                                 m_iNoSlowTowerForLevels;
    [SerializeField]
    private int                                 m_iOnlyLaserTowerForLevels;
    /// <summary>
    /// Kill target for KILLTOTENEMIESINTIME. The following field is its window in minutes,
    /// restarted at every match start.
    /// </summary>
    [SerializeField]
    private int                                 m_iEnemiesDeadInTime;
    [SerializeField]
    private int                                 m_iMinutesOfEnemiesDeadInTime;

    //Many power Up
    [SerializeField]
    private int                                 m_iRewind;
    /// <summary>
    /// Lifetime launch counts needed per power-up kind, packed in this order into
    /// m_aiManyPowerUpLimits.
    /// </summary>
    [SerializeField]
    private int                                 m_iFreezingPower;
    [SerializeField]
    private int                                 m_iGoodNight;
    [SerializeField]
    private int                                 m_iLevelUp;
    [SerializeField]
    private int                                 m_iCentrifuge;

    //Levels without towers
    [SerializeField]
    private int                                 m_iLevelsWithoutTowers;

    //Catch specila elements
    [SerializeField]
    private int                                 m_iSpecialElements;

    //Coin Touched
    [SerializeField]
    private int                                 m_iCoinTouched;

    //Combo in one level
    [SerializeField]
    private int                                 m_iComboInOneLevel;
    /// <summary>
    /// Threshold compared with the largest value ComboWithEnemies has received.
    /// </summary>
    [SerializeField]
    private int                                 m_iComboWithEnemies;

    //Get fuel in one level
    [SerializeField]
    private int                                 m_iFuelInOneLevel;

    //Enemies killed with fire rain
    [SerializeField]
    private int                                 m_iEnemiesKilledWithFireRain_0;
    /// <summary>
    /// Two kill thresholds for kills during a single ePoison activation. Each awards its own
    /// achievement at most once per match.
    /// </summary>
    [SerializeField]
    private int                                 m_iEnemiesKilledWithFireRain_1;

    //MEMBER VARIABLES
    //Stars
    private uint                                m_iStars;

    //level finished
    private DateTime[]                          m_adateLevelsFinished;

    //Week
    private DateTime[]                          m_adateWeekPlayed;

    //Enemy dead counter
    private uint[]                              m_aiEnemiesKilled                     = new uint[m_kiNumEnemiesKilledAch];
    /// <summary>
    /// Built in InitializeEnemiesKilled from the serialized tiers. It has 42 entries indexed
    /// counter + tier × 14.
    /// </summary>
    private uint[]                              m_aiEnemiesKilledLimits;
    /// <summary>
    /// Done state of each of the 42 tiered achievements, loaded from AchievementManager at start
    /// and set true when EnemyDead awards one, so a tier is not awarded twice.
    /// </summary>
    private bool[]                              m_abAchEnemiesKilledReached           = new bool[m_kiNumEnemiesKilledAch * m_kiVariantsNumEnemiesKilledAch];
    /// <summary>
    /// Achievement type per tiered slot, in the same tier-major order as the limits: entries 0..13
    /// are the first tier, 14..27 the _2 types and 28..41 the _3 types.
    /// </summary>
    private uint[]                              m_aiAchTypesOfEnemiesKilled           = new uint[]    { 
                                                                                                        (uint)AchievementType.HALFSTEP_ENEMIES, (uint)AchievementType.SHORTSTEP_ENEMIES, (uint)AchievementType.BIGFOOT_ENEMIES,
                                                                                                        (uint)AchievementType.HEAVYFOOT_ENEMIES,(uint)AchievementType.PIGDOG_ENEMIES,    (uint)AchievementType.BOARDOG_ENEMIES,
                                                                                                        (uint)AchievementType.YAK_ENEMIES,      (uint)AchievementType.BIGYAK_ENEMIES,    (uint)AchievementType.TINY_ENEMIES,
                                                                                                        (uint)AchievementType.BIRD_ENEMIES,     (uint)AchievementType.YAKUZI_ENEMIES,    (uint)AchievementType.ANGEL_ENEMIES,
                                                                                                        (uint)AchievementType.JUMPER_ENEMIES,   (uint)AchievementType.ALIENJUMP_ENEMIES,
                                                                                                        (uint)AchievementType.HALFSTEP_ENEMIES_2, (uint)AchievementType.SHORTSTEP_ENEMIES_2, (uint)AchievementType.BIGFOOT_ENEMIES_2,
                                                                                                        (uint)AchievementType.HEAVYFOOT_ENEMIES_2,(uint)AchievementType.PIGDOG_ENEMIES_2,    (uint)AchievementType.BOARDOG_ENEMIES_2,
                                                                                                        (uint)AchievementType.YAK_ENEMIES_2,      (uint)AchievementType.BIGYAK_ENEMIES_2,    (uint)AchievementType.TINY_ENEMIES_2,
                                                                                                        (uint)AchievementType.BIRD_ENEMIES_2,     (uint)AchievementType.YAKUZI_ENEMIES_2,    (uint)AchievementType.ANGEL_ENEMIES_2,
                                                                                                        (uint)AchievementType.JUMPER_ENEMIES_2,   (uint)AchievementType.ALIENJUMP_ENEMIES_2,
                                                                                                        (uint)AchievementType.HALFSTEP_ENEMIES_3, (uint)AchievementType.SHORTSTEP_ENEMIES_3, (uint)AchievementType.BIGFOOT_ENEMIES_3,
                                                                                                        (uint)AchievementType.HEAVYFOOT_ENEMIES_3,(uint)AchievementType.PIGDOG_ENEMIES_3,    (uint)AchievementType.BOARDOG_ENEMIES_3,
                                                                                                        (uint)AchievementType.YAK_ENEMIES_3,      (uint)AchievementType.BIGYAK_ENEMIES_3,    (uint)AchievementType.TINY_ENEMIES_3,
                                                                                                        (uint)AchievementType.BIRD_ENEMIES_3,     (uint)AchievementType.YAKUZI_ENEMIES_3,    (uint)AchievementType.ANGEL_ENEMIES_3,
                                                                                                        (uint)AchievementType.JUMPER_ENEMIES_3,   (uint)AchievementType.ALIENJUMP_ENEMIES_3
                                                                                                    };

    /// <summary>
    /// Maps the enemy type passed to EnemyDead, used directly as the index (26 entries), to one of
    /// the 14 counters, or to -1 for types that are not counted. E.g. type 3 maps to counter 4 and
    /// type 13 to counter 13.
    /// </summary>
    private int[]                               m_aiMapFromEnumToEnemiesKilledCounter = new int[]     {
                                                                                                        0,  1,  2,  4,  3,  5,  8,  9,
                                                                                                        -1, -1, -1, -1, -1, 13, 12, -1,
                                                                                                        6,  7,  10, 11, -1, -1, -1, -1,
                                                                                                        -1, -1
                                                                                                      };

    //Combo in one level
    private int                                 m_iMaxComboWithEnemies;
    /// <summary>
    /// Combos finished in the current match, cleared in ResetValues.
    /// </summary>
    private uint                                m_iComboInOneLevelCounter;


    //One level in time counter
    private TimerUtils                          m_oOneLevelInTimeTimer;
    /// <summary>
    /// Set by the one-level timer callback once the allowed minutes run out. StartTimer sets it
    /// back to false.
    /// </summary>
    private bool                                m_bOneLevelInTime;

    //Only or no tower for levels
    private uint[]                              m_aiCountTowerBuild                 = new uint[m_kiNumOnlyOrNoTowerAch]; 

    /// <summary>
    /// Towers of any type built this match, including types the category map sends to -1. Zero at
    /// the end of a won match counts as a level without towers.
    /// </summary>
    private uint                                m_iNoTowerBuiltCounter;
    /// <summary>
    /// Lifetime count of qualifying levels per tower category, loaded from and saved to
    /// PlayerPrefs.
    /// </summary>
    private uint[]                              m_aiOnlyOrNoTower                   = new uint[m_kiNumOnlyOrNoTowerAch];
    private uint[]                              m_aiOnlyOrNoTowerForLevelsLimit;
    /// <summary>
    /// Achievement type for each category position.
    /// </summary>
    private uint[]                              m_aiAchTypesOfOnlyOrNoTower         = new uint[] {
                                                                                                    (uint)AchievementType.LASERTOWERFORLEVEL,      (uint)AchievementType.POWERTOWERFORLEVEL,     (uint)AchievementType.REMOTETOWERFORLEVEL,
                                                                                                    (uint)AchievementType.SELFCHARGETOWERFORLEVEL, (uint)AchievementType.BASICTOWERFORLEVEL
                                                                                                }; 
                                                                                                                                               

    /// <summary>
    /// Maps the tower type from OnTowerBuiltOfType (9 entries) to a category 0..4, or to -1. E.g.
    /// type 2 goes to category 3 and type 7 to category 4; types mapped to -1 still add to
    /// m_iNoTowerBuiltCounter.
    /// </summary>
    private int[]                               m_aiMapFromEnumToOnlyOrNoTowerCounter = new int[]    {
                                                                                                    0, 1, 3, -1, 2, -1, -1, 4, -1
                                                                                                    };

    //Enmies dead in time
    private TimerUtils                          m_oEnemiesDeadInTimeTimer;
    /// <summary>
    /// Latches once KILLTOTENEMIESINTIME is awarded this match, so the check fires only once.
    /// </summary>
    private bool                                m_bEnemiesDeadInTime;
    /// <summary>
    /// Kills since the current match started, counted only until the kill-window timer runs out.
    /// </summary>
    private uint                                m_iEnemiesDeadInTimeCounter;
    /// <summary>
    /// Set by the TimeOut callback. Once it is true, kills no longer count toward the timed goal.
    /// </summary>
    private bool                                m_bEnemiesDeadTimeOut;

    //Many Power up
    private uint[]                              m_aiManyPowerUp                     = new uint[m_kiNumManyPowerUpAch];
    /// <summary>
    /// Built in InitializeManyPowerUp. Position i pairs with lifetime counter i and achievement
    /// type i.
    /// </summary>
    private uint[]                              m_aiManyPowerUpLimits;
    private uint[]                              m_aiAchTypesManyPowerUp             = new uint[]    {
                                                                                                        (uint)AchievementType.REWINDPOWERUSE,
                                                                                                        (uint)AchievementType.FREEZINGPOWERUSE,
                                                                                                        (uint)AchievementType.GOODNIGHTPOWERUSE,
                                                                                                        (uint)AchievementType.LEVELUPPOWERUSE,
                                                                                                        (uint)AchievementType.EARTHQUAKEPOWERUSE
                                                                                                    };
    /// <summary>
    /// Toggled by PowerUpLaunchOrLaunchFinished on each ePoison launch and launch-finished event,
    /// so it is true between them.
    /// </summary>
    private bool                                m_bPowerUpInUse;
    /// <summary>
    /// Per-match latches that keep each fire-rain achievement to one award per match. ResetValues
    /// clears them.
    /// </summary>
    private bool                                m_bEnemiesKilledWithOnePowerUp_0;
    private bool                                m_bEnemiesKilledWithOnePowerUp_1;
    /// <summary>
    /// Kills during the current ePoison activation, reset when the activation finishes.
    /// </summary>
    private uint                                m_iEnemyDeadDuringFireRain; 

    //Combo one level using one tower
    private bool                                m_bComboInOneLevel;

    //Levels without tower
    private uint                                m_iLevelsWithoutTowersCounter;

    /// <summary>
    /// Per-match latch for SKIPALLWAVES.
    /// </summary>
    private bool                                m_bSkipAllWaves;
    /// <summary>
    /// Skip events received from SpawnManager this match.
    /// </summary>
    private uint                                m_iSkipWavesCounter;

    //Catch special elements with enemies
    private uint                                m_iSpecialElementsCounter;

    //Coin touched by enemmies
    private uint                                m_iCoinTouchedCounter;

    /// <summary>
    /// Makes LevelSelected hook the slot managers only once for the object's lifetime; nothing
    /// shown resets it.
    /// </summary>
    private bool                                m_bLevelSelected;

    /// <summary>
    /// Adds the two timers and loads the saved stats. InitializeLevelFinished reads
    /// CirclesManager.Instance, so that manager must already exist here. The timers must exist
    /// before any OnMatchStarted reaches StartTimer.
    /// </summary>
    void Start()
    {
        m_oOneLevelInTimeTimer          = gameObject.AddComponent<TimerUtils>();
        m_oEnemiesDeadInTimeTimer       = gameObject.AddComponent<TimerUtils>();

        InitializeStats();
    }

    /// <summary>
    /// Subscribes every handler. OnMatchStarted gets StartTimer before ResetValues, and C#
    /// multicast delegates invoke in subscription order. Normal and tactical pauses share Pause and
    /// UnPause. ePoison is registered for both launch and launch-finished with the same toggling
    /// handler, while the other kinds count only finished launches. Tower-built events are hooked
    /// later in LevelSelected.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.OnMatchStarted           += StartTimer;
        GameManager.Instance.OnMatchStarted           += ResetValues;
        GameManager.Instance.OnMatchFinished          += FinalLevelStatistics;
        GameManager.Instance.OnPause                  += Pause;
        GameManager.Instance.OnUnpause                += UnPause;
        GameManager.Instance.OnTacticalPause          += Pause;
        GameManager.Instance.OnTacticalUnpause        += UnPause;

        EnemyManager.Instance.OnEnemyDeadOfType           += EnemyDead;

        SEManager.Instance.OnSpecialElementTouched        += SpecialElementTouched;

        InGameCoinsManager.Instance.OnCoinTouched         += CoinTouched;

        SpawnManager.Instance.OnSkipEvent                 += UpdateSkip;

        ComboManager.Instance.OnComboFinished             += ComboFinished;
        ComboManager.Instance.OnComboFinishedOfType       += ComboWithEnemies;

        PowerUpManager.Instance.RegisterLaunched(           (int)PowerUpNames.ePoison,          PowerUpLaunchOrLaunchFinished);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.ePoison,          PowerUpLaunchOrLaunchFinished);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.eRewind,          UpdateRewind);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.ePowerUp,         UpdateFreezing);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.eLevelUp,         UpdateLevelUp);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.eGoodNight,       UpdateGoodNight);
        PowerUpManager.Instance.RegisterLaunchFinished(     (int)PowerUpNames.eEarthquake,      UpdateCentrifuge);

        LevelsManager.Instance.OnLevelSelected              += LevelSelected;
    }

    /// <summary>
    /// Removes the same handlers and only touches managers that report IsAvailable. Removing a
    /// delegate that was never added is a no-op in C#.
    /// </summary>
    void OnDisable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnMatchStarted             -= StartTimer;
            GameManager.Instance.OnMatchStarted             -= ResetValues;
            GameManager.Instance.OnMatchFinished            -= FinalLevelStatistics;
            GameManager.Instance.OnPause                    -= Pause;
            GameManager.Instance.OnUnpause                  -= UnPause;
            GameManager.Instance.OnTacticalPause            -= Pause;
            GameManager.Instance.OnTacticalUnpause          -= UnPause;
        }

        if (EnemyManager.IsAvailable)
        {
            EnemyManager.Instance.OnEnemyDeadOfType         -= EnemyDead;
        }

        if (SEManager.IsAvailable)
        {
            SEManager.Instance.OnSpecialElementTouched      -= SpecialElementTouched;
        }

        if (SpawnManager.IsAvailable)
        {
            SpawnManager.Instance.OnSkipEvent               -= UpdateSkip;
        }

        if (ComboManager.IsAvailable)
        {
            ComboManager.Instance.OnComboFinished           -= ComboFinished;
            ComboManager.Instance.OnComboFinishedOfType     -= ComboWithEnemies;
        }

        if (PowerUpManager.IsAvailable)
        {
            PowerUpManager.Instance.DeregisterLaunched      ( (int)PowerUpNames.ePoison,       PowerUpLaunchOrLaunchFinished);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.ePoison,       PowerUpLaunchOrLaunchFinished);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.eRewind,       UpdateRewind);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.ePowerUp,      UpdateFreezing);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.eLevelUp,      UpdateLevelUp);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.eGoodNight,    UpdateGoodNight);
            PowerUpManager.Instance.DeregisterLaunchFinished( (int)PowerUpNames.eEarthquake,   UpdateCentrifuge);
        }

        // Unhooks TowerBuilt from the slot managers of the level LevelsManager currently reports,
        // mirroring the loop in LevelSelected.
        if (LevelsManager.IsAvailable && CirclesManager.IsAvailable)
        {
            LevelsManager.Instance.OnLevelSelected          -= LevelSelected;
            int iLevelSelected                              = LevelsManager.Instance.GetCurrentLevel();
            Circle[] vCircles                               = CirclesManager.Instance.m_aoLevelCircles[iLevelSelected].m_ascpCircles;

            for (uint iCircle = 0; iCircle < vCircles.Length; ++iCircle)
            {
                SlotsManager oSlotsManager                  = vCircles[iCircle].gameObject.GetComponent<SlotsManager>();
                oSlotsManager.OnTowerBuiltOfType            -= TowerBuilt;
            }
        }
    }

    /// <summary>
    /// Pauses both timers. It is called for both normal and tactical pause.
    /// </summary>
    public void Pause()
    {
        m_oOneLevelInTimeTimer.Pause();
        m_oEnemiesDeadInTimeTimer.Pause();
    }

    public void UnPause()
    {
        m_oOneLevelInTimeTimer.UnPause();
        m_oEnemiesDeadInTimeTimer.UnPause();
    }

    /// <summary>
    /// Loads every lifetime statistic. Each step reads only its own PlayerPrefs keys or achievement
    /// states, so the order among them does not matter.
    /// </summary>
    void InitializeStats()
    {
        InitializeStars();
        InitializeLevelFinished();
        InitializeWeekPlayed();
        InitializeEnemiesKilled();
        InitializeOnlyOrNoTower();
        InitializeManyPowerUp();
        InitializeLevelsWithoutTowers();
        InitializeSpecialElements();
        InitializeCoinTouched();
    }

    void InitializeCoinTouched()
    {
        // Lifetime count of coins touched; a missing key reads as 0.
        m_iCoinTouchedCounter = (uint)PlayerPrefs.GetInt(m_ksCoinTouched, 0);
    }

    void InitializeStars()
    {
        // Lifetime star total, the sum of each level's best star count as maintained by
        // CountStars.
        m_iStars                                = (uint)PlayerPrefs.GetInt(m_ksStars);
    }

    void InitializeLevelFinished()
    {
        // One slot per level known to CirclesManager. Ticks of 0, from a stored "0" or a missing
        // key, mean the level was never won; long.Parse throws if a stored value is not a number.
        m_adateLevelsFinished       = new DateTime[CirclesManager.Instance.m_aoLevelCircles.Length];

        for (uint iLevel = 0; iLevel < (int)CirclesManager.Instance.m_aoLevelCircles.Length; ++iLevel)
        {
            m_adateLevelsFinished[iLevel]= new DateTime( long.Parse( PlayerPrefs.GetString(m_ksLevelsFinished + iLevel, "0")));
        }
    }

    void InitializeWeekPlayed()
    {
        // m_iWeeks slots. After loading, slot i holds a play date from i weeks ago as counted by
        // GetDateOfHowManyWeeksAgo.
        m_adateWeekPlayed           = new DateTime[m_iWeeks];

        for (uint iWeek = 0; iWeek < m_iWeeks; ++iWeek)
        {
            DateTime dateDatePlayed = new DateTime( long.Parse( PlayerPrefs.GetString(m_ksWeekPlayed + iWeek, "0")));
            if (dateDatePlayed.Ticks != 0)
            {
                // Dates are re-bucketed by age on every load, e.g. a date stored in slot 0 that is
                // now 2 weeks old moves to slot 2. If two stored dates fall in the same week, the
                // one read later wins.
                uint uiWeek = GetDateOfHowManyWeeksAgo(dateDatePlayed);
                // The date is too old to track, so its stored key is cleared. WeekPlayed later
                // rewrites every slot from the array anyway.
                if (uiWeek >= m_iWeeks)
                {
                    //reset since it is out of the tracked weeks
                    PlayerPrefs.SetString(m_ksWeekPlayed + iWeek, "0");
                    PlayerPrefs.Save();
                }
                else
                {
                    m_adateWeekPlayed[uiWeek]      = dateDatePlayed;
                }
            }
        }
    }

    void InitializeEnemiesKilled()
    {
        // Tier-major order: 14 _0 thresholds, then 14 _1, then 14 _2, matching slot = counter +
        // tier × 14.
        m_aiEnemiesKilledLimits     = new uint[]
        {
            (uint)m_iHalfStep_0, (uint)m_iShortStep_0, (uint)m_iBigFoot_0, (uint)m_iHeavyFoot_0, (uint)m_iPigDog_0,       (uint)m_iBoardog_0,     (uint)m_iYak_0, 
            (uint)m_iBigYak_0,   (uint)m_iTinyWings_0, (uint)m_iAngryBird_0, (uint)m_iMosquito_0, (uint)m_iTigerMosquito_0,(uint)m_iIronShell_0, (uint)m_iShellReactor_0, 
            (uint)m_iHalfStep_1, (uint)m_iShortStep_1, (uint)m_iBigFoot_1, (uint)m_iHeavyFoot_1, (uint)m_iPigDog_1,       (uint)m_iBoardog_1,     (uint)m_iYak_1, 
            (uint)m_iBigYak_1,   (uint)m_iTinyWings_1, (uint)m_iAngryBird_1, (uint)m_iMosquito_1, (uint)m_iTigerMosquito_1,(uint)m_iIronShell_1, (uint)m_iShellReactor_1, 
            (uint)m_iHalfStep_2, (uint)m_iShortStep_2, (uint)m_iBigFoot_2, (uint)m_iHeavyFoot_2, (uint)m_iPigDog_2,       (uint)m_iBoardog_2,     (uint)m_iYak_2, 
            (uint)m_iBigYak_2,   (uint)m_iTinyWings_2, (uint)m_iAngryBird_2, (uint)m_iMosquito_2, (uint)m_iTigerMosquito_2,(uint)m_iIronShell_2, (uint)m_iShellReactor_2
        };

        // Reads done flags for all 42 slots, but only slots 0..13 load counters, because the three
        // tiers share one counter per enemy.
        for (uint iEnemy = 0; iEnemy < (m_kiVariantsNumEnemiesKilledAch * m_kiNumEnemiesKilledAch); ++iEnemy)
        {
            m_abAchEnemiesKilledReached[iEnemy]     = AchievementManager.IsAchievementDone((AchievementType)m_aiAchTypesOfEnemiesKilled[iEnemy]);

            if (iEnemy < m_kiNumEnemiesKilledAch)
            {
                m_aiEnemiesKilled[iEnemy]               = (uint)PlayerPrefs.GetInt(m_ksEnemiesKilled + iEnemy);
            }
        }
    }

    void InitializeOnlyOrNoTower()
    {
        m_aiOnlyOrNoTowerForLevelsLimit = new uint[]    {   
                                                            (uint)m_iOnlyBasicTowerForLevels, (uint)m_iOnlyPowerTowerForLevels, (uint)m_iOnlyWaveGeneratorTowerForLevels,
                                                            (uint)m_iNoSlowTowerForLevels, (uint)m_iOnlyLaserTowerForLevels
                                                        };

        for (uint iTower = 0; iTower < m_kiNumOnlyOrNoTowerAch; ++iTower)
        {
            // Key is "OnlyOrNoTower_" plus the index; a missing key reads as 0.
            m_aiOnlyOrNoTower[iTower] = (uint)PlayerPrefs.GetInt(m_ksOnlyOrNoTowerForLevels + iTower);
        }
    }

    void InitializeManyPowerUp()
    {
        m_aiManyPowerUpLimits = new uint[] {    (uint)m_iRewind,(uint)m_iFreezingPower, (uint)m_iGoodNight,
                                                (uint)m_iLevelUp, (uint)m_iCentrifuge
                                           };
        for (uint iManyPower = 0; iManyPower < m_kiNumManyPowerUpAch; ++iManyPower)
        {
            m_aiManyPowerUp[iManyPower] = (uint)PlayerPrefs.GetInt(m_ksManyPowerUp + iManyPower);
        }
    }

    void InitializeLevelsWithoutTowers()
    {
        m_iLevelsWithoutTowersCounter = (uint)PlayerPrefs.GetInt(m_ksLevelsWithoutTowers, 0);
    }

    void InitializeSpecialElements()
    {
        m_iSpecialElementsCounter = (uint)PlayerPrefs.GetInt(m_ksSpecialElements);
    }

    /// <summary>
    /// Runs on OnMatchFinished. The record steps run after losses too, but CountStars,
    /// LevelTimeFinish and UpdateLevelsWithoutTowers return early when no lives remain. StopTimer
    /// discards the one-level timer before CheckOneLevelInTime reads its flag. Everything is
    /// flushed by PlayerPrefs.Save before achievements are checked, and checks run only when the
    /// player ends with lives left.
    /// </summary>
    void FinalLevelStatistics()
    {
        CountStars();
        LevelTimeFinish();
        WeekPlayed();
        StopTimer();
        UpdateEnemiesKilled();
        UpdateOnlyOrNoTower();
        UpdateManyPoweUp();
        UpdateLevelsWithoutTowers();
        UpdateCoinTouched();

        PlayerPrefs.Save();

        SendAnalyticsInfo();

        if (PlayerBase.Instance.CurrentPlayerLives > 0)
        {
            CheckAch();
        }
    }

    /// <summary>
    /// Writes the full coin count at match end, including counts that CoinTouched skipped because
    /// they were not multiples of three.
    /// </summary>
    void UpdateCoinTouched()
    {
        PlayerPrefs.SetInt(m_ksCoinTouched, (int)m_iCoinTouchedCounter);
    }

    void SendAnalyticsInfo()
    {
    }

    /// <summary>
    /// Keeps the largest value received during play. CheckComboWithEnemies compares it with
    /// m_iComboWithEnemies.
    /// </summary>
    void ComboWithEnemies(int iType)
    {
        if (iType >= m_iMaxComboWithEnemies)
        {
            m_iMaxComboWithEnemies = iType;
        }
    }

    /// <summary>
    /// Counts each finished combo for CheckCombo.
    /// </summary>
    void ComboFinished()
    {
        m_iComboInOneLevelCounter++;
    }

    /// <summary>
    /// Counts a coin touch and writes the count on every third one, e.g. at 3, 6 and 9. It does not
    /// call Save; that happens at match end.
    /// </summary>
    void CoinTouched()
    {
        m_iCoinTouchedCounter++;

        if ((m_iCoinTouchedCounter % 3) == 0)
        {
            PlayerPrefs.SetInt(m_ksCoinTouched, (int)m_iCoinTouchedCounter);
        }
    }

    /// <summary>
    /// Awards 3 stars when all level lives remain, 2 when at least half remain and 1 otherwise, on
    /// a win only.
    /// </summary>
    void CountStars()
    {
        if (PlayerBase.Instance.CurrentPlayerLives == 0)
        {//the player lose the level
            return;
        }

        // Fraction of the level's lives left, e.g. 7 of 10 lives gives 0.7, which earns 2 stars.
        float fLivesAtEnd       = PlayerBase.Instance.CurrentPlayerLives / (float)LevelsManager.Instance.GetLevelLives();

        int iLevelAchieved      = 0;

        if (fLivesAtEnd == 1)
        {
            iLevelAchieved      = 3;
        }
        else if (fLivesAtEnd >= 0.5f)
        {
            iLevelAchieved      = 2; 
        }
        else
        {
            iLevelAchieved      = 1;
        }

        // The per-level key "Stars" plus the level index holds the best result so far, and only an
        // improvement adds to the total. E.g. a level at 1 star won now with 3 adds 2 to m_iStars
        // and stores 3; a replay with fewer stars changes nothing.
        int iLevel              = LevelsManager.Instance.GetCurrentLevel();
        int iStarsLevel         = PlayerPrefs.GetInt(m_ksStars + iLevel, 0);
        if (iLevelAchieved > iStarsLevel)
        {
            m_iStars            += (uint)(iLevelAchieved - iStarsLevel);
            PlayerPrefs.SetInt(m_ksStars + iLevel, iLevelAchieved);
            PlayerPrefs.SetInt(m_ksStars, (int)m_iStars);
        }
    }

    /// <summary>
    /// On a win, keeps the UTC time of this level's first win. Later wins keep that first time, so
    /// CheckWorldTime measures from first completion.
    /// </summary>
    void LevelTimeFinish()
    {
        if (PlayerBase.Instance.CurrentPlayerLives == 0)
        {
            //the player lose the level
            return;
        }

        uint iLevelNum       = (uint) LevelsManager.Instance.GetCurrentLevel();

        if (m_adateLevelsFinished[iLevelNum].Ticks == 0)
        {//first time
            m_adateLevelsFinished[iLevelNum]  = DateTime.UtcNow;
        }

        // Stored as ticks in a decimal string, the format InitializeLevelFinished parses back.
        PlayerPrefs.SetString(m_ksLevelsFinished + iLevelNum, m_adateLevelsFinished[iLevelNum].Ticks.ToString());
    }

    /// <summary>
    /// Marks slot 0 (this week) with the current time if it has no date yet, then writes all slots
    /// back. It runs after losses as well as wins, and an existing slot-0 date is kept.
    /// </summary>
    void WeekPlayed()
    {
        if (m_adateWeekPlayed[0].Ticks == 0)
        {//first time
            m_adateWeekPlayed[0]  = DateTime.UtcNow;
        }

        for (uint iWeek = 0; iWeek < m_iWeeks; ++iWeek)
        {
            PlayerPrefs.SetString(m_ksWeekPlayed + iWeek, m_adateWeekPlayed[iWeek].Ticks.ToString());
        }
    }

    /// <summary>
    /// Discards the one-level timer at match end, so its callback cannot set m_bOneLevelInTime
    /// after the result is decided. The kill-window timer is handled in CheckAch.
    /// </summary>
    void StopTimer()
    {
        m_oOneLevelInTimeTimer.Discard();
    }

    /// <summary>
    /// Counts and stores each special-element touch immediately. CheckSpecialElement only runs at
    /// match end.
    /// </summary>
    void SpecialElementTouched()
    {
        ++m_iSpecialElementsCounter;
        PlayerPrefs.SetInt(m_ksSpecialElements, (int)m_iSpecialElementsCounter);
    }

    /// <summary>
    /// iCountTowersTypesUsed ends up holding how many of the five categories had no builds this
    /// match.
    /// </summary>
    void UpdateOnlyOrNoTower()
    {
        uint iCountTowersTypesUsed  = 0;
        for (uint iType = 0; iType < m_kiNumOnlyOrNoTowerAch; ++iType)
        {
            if (m_aiCountTowerBuild[iType] == 0)
            {
                iCountTowersTypesUsed++;
            }
        }

        // Exactly one category was left unbuilt. If that category is 3 and the level is not level
        // 0, lifetime counter 3 goes up; e.g. builds {2,1,4,0,3} have one zero, at index 3, so
        // counter 3 gains 1.
        if (iCountTowersTypesUsed == 1)
        {//only one tower type was not built
            if (m_aiCountTowerBuild[3] == 0 && LevelsManager.Instance.GetCurrentLevel() != 0)
            {//The no tower was built
                ++m_aiOnlyOrNoTower[3];
            }
        }
        else if (iCountTowersTypesUsed == (m_kiNumOnlyOrNoTowerAch - 1))
        {
            // Four unbuilt categories means exactly one was used. Its counter goes up unless it is
            // category 0 or the level is level 0; e.g. builds {0,0,5,0,0} add 1 to counter 2. With
            // all five unbuilt, neither branch changes anything.
            for (uint iType = 0; iType < m_kiNumOnlyOrNoTowerAch; ++iType)
            {
                if (m_aiCountTowerBuild[iType] != 0 && LevelsManager.Instance.GetCurrentLevel() != 0 && iType != 0)
                {//Only this tower was built
                    ++m_aiOnlyOrNoTower[iType];
                }
            }
        }

        // All five counters are written back after every match, won or lost.
        for (uint iTower = 0; iTower < m_kiNumOnlyOrNoTowerAch; ++iTower)
        {
            PlayerPrefs.SetInt(m_ksOnlyOrNoTowerForLevels + iTower, (int)m_aiOnlyOrNoTower[iTower]);
        }
    }

    /// <summary>
    /// Persists the 14 kill counters. EnemyDead only increments them in memory.
    /// </summary>
    void UpdateEnemiesKilled()
    {
        for (uint iEnemy = 0; iEnemy < m_kiNumEnemiesKilledAch; ++iEnemy)
        {
            PlayerPrefs.SetInt(m_ksEnemiesKilled + iEnemy, (int)m_aiEnemiesKilled[iEnemy]);
        }
    }

    /// <summary>
    /// Counts skip events for CheckSkip.
    /// </summary>
    void UpdateSkip()
    {
        ++m_iSkipWavesCounter;
    }

    /// <summary>
    /// Each launch-finished event adds one to that kind's lifetime counter, at the index given by
    /// enm_ManyPowerUp. UpdateManyPoweUp saves the counters at match end.
    /// </summary>
    void UpdateRewind()
    {
        int iManyPowerUp    = (int)enm_ManyPowerUp.eRewind;
        ++m_aiManyPowerUp[iManyPowerUp];
    }

    /// <summary>
    /// Handler for PowerUpNames.ePowerUp launch-finished events.
    /// </summary>
    void UpdateFreezing()
    {
        int iManyPowerUp    = (int)enm_ManyPowerUp.eFreezing;
        ++m_aiManyPowerUp[iManyPowerUp];
    }

    void UpdateGoodNight()
    {
        int iManyPowerUp    = (int)enm_ManyPowerUp.eGoodNight;
        ++m_aiManyPowerUp[iManyPowerUp];
    }

    void UpdateLevelUp()
    {
        int iManyPowerUp    = (int)enm_ManyPowerUp.eLevelUp;
        ++m_aiManyPowerUp[iManyPowerUp];
    }

    /// <summary>
    /// Handler for PowerUpNames.eEarthquake launch-finished events.
    /// </summary>
    void UpdateCentrifuge()
    {
        int iManyPowerUp    = (int)enm_ManyPowerUp.eCentrifuge;
        ++m_aiManyPowerUp[iManyPowerUp];
    }

    /// <summary>
    /// Saves the five counters under "ManyPowerUp_" plus the index, including counts from lost
    /// matches.
    /// </summary>
    void UpdateManyPoweUp()
    {
        for (uint iManyPowerUp = 0; iManyPowerUp < m_kiNumManyPowerUpAch; ++iManyPowerUp)
        {
            PlayerPrefs.SetInt(m_ksManyPowerUp + iManyPowerUp, (int)m_aiManyPowerUp[iManyPowerUp]);
        }
    }

    /// <summary>
    /// On a win with no tower of any type built this match, adds one to the lifetime count and
    /// stores it.
    /// </summary>
    void UpdateLevelsWithoutTowers()
    {
        if (PlayerBase.Instance.CurrentPlayerLives == 0)
        {
            return;
        }

        if (m_iNoTowerBuiltCounter == 0)
        {
            ++m_iLevelsWithoutTowersCounter;
            PlayerPrefs.SetInt(m_ksLevelsWithoutTowers, (int)m_iLevelsWithoutTowersCounter);
        }
    }

    /// <summary>
    /// Runs every achievement check after a won match. Checks on lifetime totals call
    /// SetAchievementDone again on every later win once their threshold is met.
    /// </summary>
    void CheckAch()
    {
        CheckStars();
        CheckWorldTime();
        CheckWeekPlayed();
        CheckOneLevelInTime();
        CheckOnlyOrNoTower();
        CheckManyPowerUp();
        CheckLevelsWithoutTowers();
        CheckFuelInOneLevel();
        CheckCombo();
        CheckSkip();
        CheckSpecialElement();
        CheckCoinTouched();
        CheckComboWithEnemies();

        // If the kill window is still open, the timer is discarded so TimeOut cannot fire later,
        // and the timed check runs once more with the final count.
        if (!m_bEnemiesDeadTimeOut)
        {
            m_oEnemiesDeadInTimeTimer.Discard();
            CheckEnemiesDeadInTime();
        }
    }

    /// <summary>
    /// Uses the largest value recorded by ComboWithEnemies during play.
    /// </summary>
    void CheckComboWithEnemies()
    {
        if (m_iMaxComboWithEnemies >= m_iComboWithEnemies)
        {
            AchievementManager.SetAchievementDone(AchievementType.ONECOMBOWITHENEMIES);
        }
    }

    /// <summary>
    /// Compares the lifetime coin count, which persists across matches.
    /// </summary>
    void CheckCoinTouched()
    {
        if (m_iCoinTouchedCounter >= m_iCoinTouched)
        {
            AchievementManager.SetAchievementDone(AchievementType.COINSBYENEMIES);
        }
    }

    /// <summary>
    /// Compares the lifetime count of special-element touches.
    /// </summary>
    void CheckSpecialElement()
    {
        if (m_iSpecialElementsCounter >= m_iSpecialElements)
        {
            AchievementManager.SetAchievementDone(AchievementType.CATCHSPECIALELEMENTS);
        }
    }

    /// <summary>
    /// Reads the fuel reward of this match from the GameManager's end-level reward object.
    /// </summary>
    void CheckFuelInOneLevel()
    {
        EndLevelReward oRewardReference = GameManager.Instance.GetEndLevelRewardReference();

        if (oRewardReference.GetFuelReward() >= m_iFuelInOneLevel)
        {
            AchievementManager.SetAchievementDone(AchievementType.ONELEVELWITHPOINTS);
        }
    }

    /// <summary>
    /// The tiers are independent, so a total above all three thresholds awards all three.
    /// </summary>
    void CheckStars()
    {
        if (m_iStars >= m_iStarsOne)
        {
            AchievementManager.SetAchievementDone(AchievementType.STARS1);
        }
        if (m_iStars >= m_iStarsTwo)
        {
            AchievementManager.SetAchievementDone(AchievementType.STARS2);
        }
        if (m_iStars >= m_iStarsThree)
        {
            AchievementManager.SetAchievementDone(AchievementType.STARS3);
        }
    }

    /// <summary>
    /// Finds the world of the current level and counts its levels whose first win is within that
    /// world's hour limit. E.g. level 6 gives world 1, so levels 4..7 are checked against
    /// m_iWorld3Hours, and all four must pass. Worlds past 2 get a limit of 0 and no achievement.
    /// m_adateLevelsFinished must cover all four levels of the world.
    /// </summary>
    void CheckWorldTime()
    {
        uint iLevelNum       = (uint) LevelsManager.Instance.GetCurrentLevel() ;
        uint iWorldNum       = iLevelNum / m_kiLevelPerWorld;
        uint iLimitWorldTime = 0;

        switch(iWorldNum)
        {
        case 0:
            iLimitWorldTime     = (uint)m_iWorld1Hours;
            break;
        case 1:
            iLimitWorldTime     = (uint)m_iWorld3Hours;
            break;
        case 2:
            iLimitWorldTime     = (uint)m_iWorld6Hours;
            break;
        }

        // iHoursPlayed counts levels, not hours: each level inside the window adds one.
        uint iHoursPlayed       = 0;
        for (uint iLevel = (iWorldNum * 4); iLevel < ((iWorldNum + 1) * 4); ++iLevel)
        {
            if (m_adateLevelsFinished[iLevel].Ticks != 0)
            {
                TimeSpan tmTimespan = (DateTime.UtcNow - m_adateLevelsFinished[iLevel]);
                // TotalHours is fractional, so a level first won 2.5 hours ago passes a limit of 3
                // but fails a limit of 2.
                if (tmTimespan.TotalHours <= iLimitWorldTime)
                {
                    iHoursPlayed++;
                }
            }
        }

        if (iHoursPlayed == 4)
        {//Every lvl of the world was complted
            switch(iWorldNum)
            {
            case 0:
                AchievementManager.SetAchievementDone(AchievementType.WORLD1INTIME);
                break;
            case 1:
                AchievementManager.SetAchievementDone(AchievementType.WORLD2INTIME);
                break;
            case 2:
                AchievementManager.SetAchievementDone(AchievementType.WORLD3INTIME);
                break;
            }
        }
    }

    /// <summary>
    /// Needs every tracked week slot to hold a date, which means a recorded play in each of the
    /// last m_iWeeks weeks as bucketed at load.
    /// </summary>
    void CheckWeekPlayed()
    {
        uint iWeeks         = 0;

        for (uint iWeek = 0; iWeek < m_iWeeks; ++iWeek)
        {
            if (m_adateWeekPlayed[iWeek].Ticks != 0)
            {
                ++iWeeks;
            }
        }

        if (iWeeks == m_iWeeks)
        {
            AchievementManager.SetAchievementDone(AchievementType.ONCEWEEK);
        }
    }

    /// <summary>
    /// m_bOneLevelInTime being false means the timer had not run out when the match ended.
    /// </summary>
    void CheckOneLevelInTime()
    {
        if (PlayerBase.Instance.CurrentPlayerLives == 0)
        {
            return;
        }

        if (!m_bOneLevelInTime)
        {
            AchievementManager.SetAchievementDone(AchievementType.ONELEVELINTIME);
        }
    }

    /// <summary>
    /// Compares this match's combo count with the threshold. ResetValues clears the latch for each
    /// match.
    /// </summary>
    void CheckCombo()
    {
        if (m_iComboInOneLevelCounter >= m_iComboInOneLevel && !m_bComboInOneLevel)
        {
            m_bComboInOneLevel      = true;
            AchievementManager.SetAchievementDone(AchievementType.ONELEVELWITHCOMBOS);
        }
    }

    /// <summary>
    /// Awards when this match's skip events reach SpawnManager's wave count, e.g. 10 skips with 10
    /// waves.
    /// </summary>
    void CheckSkip()
    {
        if (m_iSkipWavesCounter >= SpawnManager.Instance.GetWaveCount() && !m_bSkipAllWaves)
        {
            m_bSkipAllWaves      = true;
            AchievementManager.SetAchievementDone(AchievementType.SKIPALLWAVES);
        }
    }

    /// <summary>
    /// Handles each enemy death: fire-rain counting while ePoison is active, the timed kill goal,
    /// and the lifetime kill counters with their three tiers, which are awarded here during play
    /// rather than at match end.
    /// </summary>
    void EnemyDead(int iType)
    {
        if (m_bPowerUpInUse)
        {
            ++m_iEnemyDeadDuringFireRain;

            // The two fire-rain thresholds are checked separately, and each stays latched for the
            // rest of the match.
            if (m_iEnemyDeadDuringFireRain >= m_iEnemiesKilledWithFireRain_0 && !m_bEnemiesKilledWithOnePowerUp_0)
            {
                AchievementManager.SetAchievementDone(AchievementType.FIRERAINFORENEMIES_0);
                m_bEnemiesKilledWithOnePowerUp_0        = true;
            }

            if (m_iEnemyDeadDuringFireRain >= m_iEnemiesKilledWithFireRain_1 && !m_bEnemiesKilledWithOnePowerUp_1)
            {
                AchievementManager.SetAchievementDone(AchievementType.FIRERAINFORENEMIES_1); 
                m_bEnemiesKilledWithOnePowerUp_1        = true;
            }
        }

        // Kills count toward the timed goal only until TimeOut has fired.
        if (!m_bEnemiesDeadTimeOut)
        {
            ++m_iEnemiesDeadInTimeCounter;
            CheckEnemiesDeadInTime();
        }

        // iType indexes the map directly; -1 means this type has no kill counter.
        int iCounter    = m_aiMapFromEnumToEnemiesKilledCounter[iType];

        if (iCounter != -1)
        {
            m_aiEnemiesKilled[iCounter]++;
        }

        // Checks the three tiers of this counter, e.g. counter 4 checks slots 4, 18 and 32. A tier
        // is awarded when the shared count reaches its limit and is then marked reached. For -1
        // the iCounter != -1 test stops the index from being used.
        for (int i = 0; i < m_kiVariantsNumEnemiesKilledAch; ++i)
        {
            int iPos    = iCounter + i * m_kiNumEnemiesKilledAch;
            if (iPos < m_abAchEnemiesKilledReached.Length && iCounter != -1 && !m_abAchEnemiesKilledReached[iPos])
            {
                if (m_aiEnemiesKilled[iCounter] >= m_aiEnemiesKilledLimits[iPos])
                {
                    AchievementManager.SetAchievementDone((AchievementType)m_aiAchTypesOfEnemiesKilled[iPos]);
                    m_abAchEnemiesKilledReached[iPos] = true;
                }
            }
        }
    }

    /// <summary>
    /// Entries at position i of the counter, limit and achievement-type arrays are compared
    /// together.
    /// </summary>
    void CheckOnlyOrNoTower()
    {
        for ( uint iTower = 0; iTower < m_kiNumOnlyOrNoTowerAch; ++iTower)
        {
            if (m_aiOnlyOrNoTower[iTower] >= m_aiOnlyOrNoTowerForLevelsLimit[iTower])
            {
                AchievementManager.SetAchievementDone((AchievementType)m_aiAchTypesOfOnlyOrNoTower[iTower]);
            }
        }
    }

    /// <summary>
    /// Awards at most once per match, and only while the kill window is open.
    /// </summary>
    void CheckEnemiesDeadInTime()
    {
        if (!m_bEnemiesDeadTimeOut && m_iEnemiesDeadInTimeCounter >= m_iEnemiesDeadInTime && !m_bEnemiesDeadInTime)
        {
            m_bEnemiesDeadInTime = true;
            AchievementManager.SetAchievementDone(AchievementType.KILLTOTENEMIESINTIME);
        }
    }

    void CheckManyPowerUp()
    {
        for (uint iPower = 0; iPower < m_kiNumManyPowerUpAch; ++iPower)
        {
            if (m_aiManyPowerUp[iPower] >= m_aiManyPowerUpLimits[iPower])
            {
                AchievementManager.SetAchievementDone((AchievementType)m_aiAchTypesManyPowerUp[iPower]);
            }
        }
    }

    void CheckLevelsWithoutTowers()
    {
        if (m_iLevelsWithoutTowersCounter >= m_iLevelsWithoutTowers)
        {
            AchievementManager.SetAchievementDone(AchievementType.NOTOWERS);
        }
    }

    /// <summary>
    /// Hooks TowerBuilt to the SlotsManager of every circle of the selected level, once. Later
    /// selections do nothing because m_bLevelSelected stays true. Every circle must carry a
    /// SlotsManager component.
    /// </summary>
    private void LevelSelected()
    {
        if (!m_bLevelSelected)
        {
            m_bLevelSelected                            = true;
            int iLevelSelected                          = LevelsManager.Instance.GetCurrentLevel();
            Circle[] vCircles                           = CirclesManager.Instance.m_aoLevelCircles[iLevelSelected].m_ascpCircles;

            for (uint iCircle = 0; iCircle < vCircles.Length; ++iCircle)
            {
                SlotsManager oSlotsManager              = vCircles[iCircle].gameObject.GetComponent<SlotsManager>();
                oSlotsManager.OnTowerBuiltOfType        += TowerBuilt;
            }
        }
    }

    /// <summary>
    /// Returns how many calendar weeks ago oDate was, with weeks starting on Sunday (DayOfWeek 0).
    /// Days already elapsed this week are whole days taken from DayOfWeek, not counted from
    /// midnight. E.g. on a Wednesday (3), a date 10 days old: 10 ≥ 3, 10 − 3 = 7 days, 7 / 7 = 1
    /// with remainder 0, so 1 week ago.
    /// </summary>
    private uint GetDateOfHowManyWeeksAgo(DateTime oDate)
    {
        TimeSpan tmBeginningOfWeek              =  new TimeSpan((int)DateTime.UtcNow.DayOfWeek, 0, 0, 0);
        TimeSpan tmTimeDifference               =  DateTime.UtcNow - oDate;

        // Dates less than DayOfWeek days old count as this week, as do future dates, whose
        // difference is negative.
        if (tmTimeDifference.Ticks == 0 || tmTimeDifference.Ticks < tmBeginningOfWeek.Ticks)
        {//not seen or this week
            return 0;
        }

        tmTimeDifference            =  tmTimeDifference.Subtract(new TimeSpan((int)DateTime.UtcNow.DayOfWeek, 0, 0, 0));

        // The cast truncates TotalDays before dividing, and any leftover whole day rounds up. E.g.
        // a date 5.5 days old on a Wednesday: 5.5 − 3 = 2.5, truncated to 2, which gives 0 weeks
        // with remainder 2, so 1 week ago.
        uint uiWeek                 =  (uint)tmTimeDifference.TotalDays / 7;
        uint uiWeekRemainder        =  (uint)tmTimeDifference.TotalDays % 7;
        if (uiWeekRemainder > 0)
        {
            ++uiWeek;
        }

        return uiWeek;
    }

    /// <summary>
    /// Runs first on OnMatchStarted. It restarts the one-level timer for
    /// m_iMinutesForFinishOneLevel × 60 seconds and the kill-window timer for
    /// m_iMinutesOfEnemiesDeadInTime × 60 seconds (e.g. 5 minutes gives 300), clearing their flags
    /// and the kill count.
    /// </summary>
    void StartTimer()
    {
        m_bOneLevelInTime                       = false;
        m_oOneLevelInTimeTimer.Start((float)m_iMinutesForFinishOneLevel * 60, OneLevelInTimeReached, true, true);

        m_iEnemiesDeadInTimeCounter             = 0;
        m_bEnemiesDeadTimeOut                   = false;
        m_bEnemiesDeadInTime                    = false;
        m_oEnemiesDeadInTimeTimer.Start((float)m_iMinutesOfEnemiesDeadInTime * 60, TimeOut, true, true);
    }

    /// <summary>
    /// Kill-window timer callback.
    /// </summary>
    void TimeOut()
    {
        m_bEnemiesDeadTimeOut = true;
    }

    void OneLevelInTimeReached()
    {
        m_bOneLevelInTime   = true;
    }

    /// <summary>
    /// Clears the per-match tower, combo, skip and power-up state on match start. Lifetime counters
    /// are left as they are.
    /// </summary>
    void ResetValues()
    {
        m_iNoTowerBuiltCounter  =  0;
        for (uint iTower = 0; iTower < m_aiCountTowerBuild.Length; ++iTower)
        {
            m_aiCountTowerBuild[iTower] = 0;
        }

        m_bComboInOneLevel          =   false;
        m_iComboInOneLevelCounter   =   0;

        m_bSkipAllWaves             =   false;
        m_iSkipWavesCounter         =   0;

        m_bPowerUpInUse             =   false;

        m_bEnemiesKilledWithOnePowerUp_0= false;
        m_bEnemiesKilledWithOnePowerUp_1= false;
    }

    /// <summary>
    /// Counts every build in the total and, for mapped types, in the category count. iType indexes
    /// the 9-entry map directly.
    /// </summary>
    void TowerBuilt(int iType)
    {
        m_iNoTowerBuiltCounter++;

        int iCounterPos         = m_aiMapFromEnumToOnlyOrNoTowerCounter[iType];
        if (iCounterPos != -1)
        {
            m_aiCountTowerBuild[iCounterPos]++;
        }
    }

    /// <summary>
    /// Shared by the launched and launch-finished events of ePoison, so it depends on them
    /// alternating: a launch sets the flag, and a finish clears it and resets the kill count for
    /// the next activation.
    /// </summary>
    void PowerUpLaunchOrLaunchFinished()
    {
        m_bPowerUpInUse         = !m_bPowerUpInUse;

        if (!m_bPowerUpInUse)
        {
            m_iEnemyDeadDuringFireRain    = 0;
        }
    }
}
