/*
 * Turns the Escape key into the back action that fits the screen currently shown. Menu, match,
 * advice, level-loader and zoom events only queue a pending state and clear the current one.
 * Update promotes the pending state once the cached GUI components exist and none is animating,
 * and CheckState then maps the current state to a callback that BackButton fires once per key
 * press. The object survives scene loads, so each load looks up its references again and
 * re-subscribes, while the loader's before-load event first removes every subscription.
 */
using UnityEngine;

public class BackButtonManager : MonoBehaviour
{
    /// <summary>
    /// Screens the back key can act on. INVALID means no screen is settled, and Escape is not
    /// polled then. FUELSTORE and COUNT have no case in CheckState, so Escape does nothing in them
    /// either.
    /// </summary>
    private enum eGameState
    {
        INVALID = -1,
        MAINMENU = 0,
        WIKI = 1,
        CREDITS = 2,
        LEVELMENU = 3,
        STARTMENU = 4,
        MATCH = 5,
        PAUSE = 6,
        TACTICALPAUSE = 7,
        FINALMENU = 8,
        ADVICE = 9,
        FUELSTORE = 10,
        COUNT = 11
    }

    #region Constants

    private const string m_ksMenuLevel = "MenuLevel";
    private const string m_ksGameLevel = "GameLevel";

    private const string m_ksSGUI_Menu = "SGUI_Menu";
    private const string m_ksSGUI_Game = "SGUI_Game";
    private const string m_ksSGUI_Common = "SGUI_Common";

    private const string m_ksMenuManager = "MenuManager";
    private const string m_ksLevelLoader = "LevelLoader";

    #endregion Constants

    #region Members

    /// <summary>
    /// The settled screen that CheckState acts on. Every state callback resets it to INVALID, so
    /// Escape is ignored until Update confirms the next screen.
    /// </summary>
    eGameState m_eGameState = eGameState.INVALID;
    /// <summary>
    /// Pending screen set by the callbacks. Update copies it into m_eGameState and clears it once
    /// the GUI is ready.
    /// </summary>
    eGameState m_eNextGameState = eGameState.INVALID;
    /// <summary>
    /// Set when Escape fires an action and cleared only when BackButton sees the key released.
    /// Holding the key therefore triggers one action, not one per frame, and the press that caused
    /// a screen change cannot fire again on the new screen.
    /// </summary>
    bool m_bBackButtonPressed = false;

    /// <summary>
    /// Each flag records whether its group of subscriptions is in place. A repeated register call
    /// then adds no handler twice, and deregistering removes only what was added.
    /// </summary>
    bool m_bGameManagerEventsRegistered = false;
    bool m_bZoomEventsRegistered = false;
    bool m_bLevelsManagerEventsRegistered = false;
    bool m_bMenuManagerEventsRegistered = false;
    bool m_bAdviceManagerEventsRegistered = false;
    bool m_bLevelLoaderEventsRegistered = false;

    Wiki m_oWiki = null;

    AdviceManager m_oAdviceManager = null;
    LevelLoader m_oLevelLoader = null;
    MenuManager m_oMenuManager = null;

    LevelsMenu m_oLevelsMenu = null;
    InGameGUI m_oInGameGUI = null;
    MainMenu m_oMainMenu = null;
    StartMenu m_oStartMenu = null;
    Zoom m_oZoom = null;

    /// <summary>
    /// Screens to return to when the advice is hidden or the tactical pause ends.
    /// </summary>
    eGameState m_eBeforeAdvice = eGameState.INVALID;
    eGameState m_eBeforeTactPause = eGameState.INVALID;

    #endregion Members

    #region Unity_Methods

    void Start()
    {
        // The object is kept across scene loads, which is why references and subscriptions are
        // refreshed in OnLevelWasLoaded.
        DontDestroyOnLoad(gameObject);
        // Queues the main menu as the first screen. It becomes current on the first Update where
        // the menu GUI is found and idle.
        MainMenu();
    }

    void OnLevelWasLoaded()
    {
        // References are looked up again on every load. A field whose object is not found keeps
        // its previous value.
        CheckReferences();
        bool bRegisterCommonEvents = false;

        // Match, pause, level-selection and zoom events are subscribed only in the game scene.
        // Menu, advice and loader events are subscribed in both scenes, and any other scene
        // subscribes nothing.
        if(Application.loadedLevelName.Equals(m_ksGameLevel))
        {
            RegisterGameLevelEvents();
            bRegisterCommonEvents = true;
        }
        else if(Application.loadedLevelName.Equals(m_ksMenuLevel))
        {
            bRegisterCommonEvents = true;
        }

        if (bRegisterCommonEvents)
            RegisterCommonEvents();
    }

    void OnApplicationQuit()
    {
        DeregisterEvents();
    }

    #endregion Unity_Methods

    #region Events_Callbacks

    /// <summary>
    /// Runs when the level loader is about to change scenes. It drops every subscription and resets
    /// both states, so no back action fires while the scene is replaced and the next
    /// OnLevelWasLoaded subscribes to the new scene's objects.
    /// </summary>
    void BeforeLoadingLevel()
    {
        DeregisterEvents();
        Invalid();
    }

    #endregion Events_Callbacks

    #region Events_Registering

    void RegisterGameLevelEvents()
    {
        if(!m_bGameManagerEventsRegistered)
        {
            GameManager.Instance.OnMatchStarted += Match;
            GameManager.Instance.OnMatchFinished += MatchFinished;
            GameManager.Instance.OnPause += Pause;
            GameManager.Instance.OnUnpause += Match;
            GameManager.Instance.OnTacticalPause += TacticalPause;
            GameManager.Instance.OnTacticalUnpause += TacticalUnpause;
            m_bGameManagerEventsRegistered = true;
        }

        if (!m_bLevelsManagerEventsRegistered)
        {
            Singleton<LevelsManager>.Instance.OnLevelSelected += StartMenu;
            m_bLevelsManagerEventsRegistered = true;
        }

        // Zoom starting clears both states, so Escape is ignored until another event queues a
        // screen.
        if (!m_bZoomEventsRegistered && m_oZoom != null)
        {
            m_oZoom.OnZoomStarted += Invalid;
            m_bZoomEventsRegistered = true;
        }
    }
    
    void RegisterCommonEvents()
    {
        if(!m_bMenuManagerEventsRegistered && m_oMenuManager != null)
        {
            m_oMenuManager.OnWikiEnter += Wiki;
            m_oMenuManager.OnLevelMenuEnter += LevelMenu;
            m_oMenuManager.OnMainMenuEnter += MainMenu;
            m_oMenuManager.OnCreditsEnter += CreditsMenu;
            // Pause is subscribed both here and on GameManager.OnPause, so either source can queue
            // the pause screen.
            m_oMenuManager.OnPauseMenu += Pause;
            m_oMenuManager.OnStartMenu += StartMenu;
            m_bMenuManagerEventsRegistered = true;
        }

        if(!m_bAdviceManagerEventsRegistered && m_oAdviceManager != null)
        {
            m_oAdviceManager.OnAdviceShow += Advice;
            m_oAdviceManager.OnAdviceHide += RestoreStateAfterAdvice;
            m_bAdviceManagerEventsRegistered = true;
        }

        if(!m_bLevelLoaderEventsRegistered && m_oLevelLoader != null)
        {
            m_oLevelLoader.OnBeforeLoadLevel += BeforeLoadingLevel;
            m_bLevelLoaderEventsRegistered = true;
        }
    }

    #endregion Events_Registering

    #region Deregistering

    void DeregisterEvents()
    {
        // Each block clears its flag even when the source is gone, so the next load subscribes
        // again. Handlers are only removed while the source still exists.
        if(m_bGameManagerEventsRegistered)
        {
            if(GameManager.IsAvailable)
            {
                GameManager.Instance.OnMatchStarted -= Match;
                GameManager.Instance.OnMatchFinished -= MatchFinished;
                GameManager.Instance.OnPause -= Pause;
                GameManager.Instance.OnUnpause -= Match;
                GameManager.Instance.OnTacticalPause -= TacticalPause;
                GameManager.Instance.OnTacticalUnpause -= TacticalUnpause;
            }
            m_bGameManagerEventsRegistered = false;
        }

        if(m_bLevelsManagerEventsRegistered)
        {
            if(Singleton<LevelsManager>.IsAvailable)
            {
                Singleton<LevelsManager>.Instance.OnLevelSelected -= StartMenu;
            }
            m_bLevelsManagerEventsRegistered = false;
        }

        if(m_bZoomEventsRegistered)
        {
            if (m_oZoom != null)
            {
                m_oZoom.OnZoomStarted -= Invalid;
            }
            m_bZoomEventsRegistered = false;
        }

        if(m_bMenuManagerEventsRegistered)
        {
            if (m_oMenuManager != null)
            {
                m_oMenuManager.OnWikiEnter -= Wiki;
                m_oMenuManager.OnLevelMenuEnter -= LevelMenu;
                m_oMenuManager.OnMainMenuEnter -= MainMenu;
                m_oMenuManager.OnCreditsEnter -= CreditsMenu;
                m_oMenuManager.OnPauseMenu -= Pause;
                m_oMenuManager.OnStartMenu -= StartMenu;
            }
            m_bMenuManagerEventsRegistered = false;
        }

        if(m_bAdviceManagerEventsRegistered)
        {
            if (m_oAdviceManager != null)
            {
                m_oAdviceManager.OnAdviceShow -= Advice;
                m_oAdviceManager.OnAdviceHide -= RestoreStateAfterAdvice;
            }
            m_bAdviceManagerEventsRegistered = false;
        }

        if(m_bLevelLoaderEventsRegistered)
        {
            if (m_oLevelLoader != null)
            {
                m_oLevelLoader.OnBeforeLoadLevel -= BeforeLoadingLevel;
            }
            m_bLevelLoaderEventsRegistered = false;
        }
    }

    #endregion Deregistering

    #region References

    /// <summary>
    /// Finds the scene's GUI roots by name and caches their components. Roots missing from the
    /// current scene leave their fields unchanged.
    /// </summary>
    void CheckReferences()
    {
        GameObject oSGUIGame = GameObject.Find(m_ksSGUI_Game);
        if(oSGUIGame != null)
        {
            m_oZoom = oSGUIGame.GetComponent<Zoom>();
            m_oInGameGUI = oSGUIGame.GetComponent<InGameGUI>();
            m_oStartMenu = oSGUIGame.GetComponent<StartMenu>();
        }

        GameObject oSGUIMenu = GameObject.Find(m_ksSGUI_Menu);
        if(oSGUIMenu != null)
        {
            m_oLevelsMenu = oSGUIMenu.GetComponent<LevelsMenu>();
            m_oMainMenu = oSGUIMenu.GetComponent<MainMenu>();
        }

        GameObject oMenuManager = GameObject.Find(m_ksMenuManager);
        if(oMenuManager != null)
        {
            m_oMenuManager = oMenuManager.GetComponent<MenuManager>();
        }

        GameObject oSGUICommon = GameObject.Find(m_ksSGUI_Common);
        if(oSGUICommon != null)
        {
            m_oAdviceManager = oSGUICommon.GetComponent<AdviceManager>();
            m_oWiki = oSGUICommon.GetComponent<Wiki>();
        }

        GameObject oLevelLoader = GameObject.Find(m_ksLevelLoader);
        if(oLevelLoader != null)
        {
            m_oLevelLoader = oLevelLoader.GetComponent<LevelLoader>();
        }
    }

    #endregion References

    #region State_Callbacks

    /// <summary>
    /// Each state callback follows the same pattern: queue the target screen and drop the current
    /// one to INVALID, so the new screen reacts to Escape only after Update sees the GUI ready.
    /// GameManager's unpause event also lands here.
    /// </summary>
    void Match()
    {
        m_eNextGameState = eGameState.MATCH;
        m_eGameState = eGameState.INVALID;
    }

    void MatchFinished()
    {
        m_eNextGameState = eGameState.FINALMENU;
        m_eGameState = eGameState.INVALID;
    }

    void Invalid()
    {
        m_eNextGameState = eGameState.INVALID;
        m_eGameState = eGameState.INVALID;
    }

    void StartMenu()
    {
        m_eNextGameState = eGameState.STARTMENU;
        m_eGameState = eGameState.INVALID;
    }

    /// <summary>
    /// The screen under the advice is remembered only when a real screen is settled. A second
    /// advice, or advice shown mid-transition, keeps the earlier value: MAINMENU, then advice, then
    /// another advice still returns to MAINMENU.
    /// </summary>
    void Advice()
    {
        if (m_eGameState != eGameState.ADVICE && m_eGameState != eGameState.INVALID)
            m_eBeforeAdvice = m_eGameState;
        m_eNextGameState = eGameState.ADVICE;
        m_eGameState = eGameState.INVALID;

    }

    /// <summary>
    /// Queues the remembered screen. If none was ever stored, this queues INVALID and Escape stays
    /// inactive until another event.
    /// </summary>
    void RestoreStateAfterAdvice()
    {
        m_eNextGameState = m_eBeforeAdvice;
        m_eGameState = eGameState.INVALID;
    }

    void Wiki()
    {
        m_eNextGameState = eGameState.WIKI;
        m_eGameState = eGameState.INVALID;
    }

    void LevelMenu()
    {
        m_eNextGameState = eGameState.LEVELMENU;
        m_eGameState = eGameState.INVALID;
    }

    void MainMenu()
    {
        m_eNextGameState = eGameState.MAINMENU;
        m_eGameState = eGameState.INVALID;
    }

    void Pause()
    {
        // When the menu manager pauses without changing the GUI, the current screen is kept and
        // Escape keeps its previous meaning.
        if (!m_oMenuManager.PauseWithoutGUIChange)
        {
            m_eNextGameState = eGameState.PAUSE;
            m_eGameState = eGameState.INVALID;
        }
    }

    void TacticalPause()
    {
        // Stored unconditionally, so a tactical pause during a transition remembers INVALID, and
        // TacticalUnpause then queues no screen.
        m_eBeforeTactPause = m_eGameState;
        m_eNextGameState = eGameState.TACTICALPAUSE;
        m_eGameState = eGameState.INVALID;
    }

    void TacticalUnpause()
    {
        m_eNextGameState = m_eBeforeTactPause;
        m_eGameState = eGameState.INVALID;
    }

    void CreditsMenu()
    {
        m_eNextGameState = eGameState.CREDITS;
        m_eGameState = eGameState.INVALID;
    }
    
    #endregion State_Callbacks

    #region Unity_Methods

    void Update()
    {
        // Promotion happens only while no screen is current and the GUI is ready. After
        // LevelMenu(), for example: on frame 1 the levels menu is animating and nothing happens;
        // on frame 2 it is idle, so LEVELMENU becomes current and the pending state is cleared.
        if (m_eGameState == eGameState.INVALID && CheckReferenceAnimating())
        {
            m_eGameState = m_eNextGameState;
            m_eNextGameState = eGameState.INVALID;
        }
        else if (m_eGameState != eGameState.INVALID && !CheckReferenceAnimating())
        {
            // A settled screen whose GUI starts animating is dropped. The pending state was
            // already cleared at promotion, so it stays INVALID until a callback queues another.
            m_eGameState = eGameState.INVALID;
        }

        // Runs every frame. With INVALID no case matches, so Escape is not polled at all.
        CheckState();
    }

    #endregion Unity_Methods

    #region Checking_Functions

    /// <summary>
    /// Returns true only when the GUI is ready: every checked component exists and none is
    /// animating. A found in-game GUI selects the game-scene set, otherwise the menu-scene set is
    /// used. Any missing component in the chosen set keeps the result false.
    /// </summary>
    bool CheckReferenceAnimating()
    {
        // Only game level
        if(m_oInGameGUI != null)
        {
            return m_oWiki != null && !m_oWiki.Animating 
                && m_oInGameGUI != null && !m_oInGameGUI.Animating 
                && m_oStartMenu != null && !m_oStartMenu.Animating;
        }
        // Only GUI level
        else
        {
            return m_oWiki != null && !m_oWiki.Animating 
                && m_oLevelsMenu != null && !m_oLevelsMenu.Animating 
                && m_oMainMenu != null && !m_oMainMenu.Animating;
        }
    }

    void CheckState()
    {
        switch(m_eGameState)
        {
            // Escape during a match or a tactical pause pauses the game.
            case eGameState.TACTICALPAUSE:
            case eGameState.MATCH:
                BackButton(GameManager.Instance.Pause);
                break;
            case eGameState.PAUSE:
                BackButton(m_oInGameGUI.Continue);
                break;
            case eGameState.ADVICE:
                BackButton(CheckAdvice);
                break;
            case eGameState.LEVELMENU:
                BackButton(m_oLevelsMenu.GoToMainMenuWithoutCheckingMouseDown);
                break;
            case eGameState.CREDITS:
                BackButton(MenuManager.Instance.MainMenu);
                break;
            case eGameState.MAINMENU:
                BackButton(CheckExit);
                break;
            case eGameState.WIKI:
                BackButton(m_oWiki.RealBackButtonPressed);
                break;
            case eGameState.STARTMENU:
            case eGameState.FINALMENU:
                // Both the start menu and the end-of-match menu go back to the level menu.
                BackButton(MenuManager.Instance.BackToLevelMenuFromGameLevel);
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation with a yes/no advice. Yes quits the application; no runs the empty
    /// handler and leaves everything as it is.
    /// </summary>
    void CheckExit()
    {
        m_oAdviceManager.ShowAdviceYN(Language.Get("ADV_OPS", GameManager.sk_sTUTADV_SHEET),
                                      Language.Get("ADV_QUIT_THE_GAME", GameManager.sk_sTUTADV_SHEET),
                                      Quit, QuitAdviceDenied);
    }

    void Quit()
    {
        Application.Quit();
    }

    void QuitAdviceDenied()
    {
    }

    /// <summary>
    /// Picks the dismissal that fits the advice on screen. Confirmation and informational types are
    /// accepted, choice types are cancelled, the fuel store is discarded through the store manager,
    /// and wiki or power-up panels are discarded. COUNT is treated as no advice, and any other type
    /// is left alone.
    /// </summary>
    void CheckAdvice()
    {
        AdviceManager.AdviceType eType = m_oAdviceManager.GetAdviceType();
        if(eType != AdviceManager.AdviceType.COUNT)
        {
            if(eType == AdviceManager.AdviceType.CONFIRM ||
               eType == AdviceManager.AdviceType.CONGRATULATION ||
               eType == AdviceManager.AdviceType.NEW_ENEMY ||
               eType == AdviceManager.AdviceType.NEW_TOWER ||
               eType == AdviceManager.AdviceType.COMBO)
            {
                m_oAdviceManager.YesOkConfirm_Pressed();
            }
            else if(eType == AdviceManager.AdviceType.PLUS_MINUS ||
                   eType == AdviceManager.AdviceType.YES_NO ||
                   eType == AdviceManager.AdviceType.TOWER_STORE)
            {
                m_oAdviceManager.NoCancel_Pressed();
            }
            else if(eType == AdviceManager.AdviceType.FUEL_STORE)
            {
                Singleton<StoreManager>.Instance.m_oMainStore.DiscardStore();
            }
            else if (eType == AdviceManager.AdviceType.ENEMY_WIKI ||
                     eType == AdviceManager.AdviceType.TOWER_WIKI ||
                     eType == AdviceManager.AdviceType.POWERUP)
            {
                m_oAdviceManager.DiscardAdvice();
            }
        }
    }

    /// <summary>
    /// Edge-triggered on Escape: the action runs on the first frame the key is seen down, then
    /// nothing runs until a frame sees it up. The flag is set after the action, so it holds even
    /// when the action changes the state.
    /// </summary>
    void BackButton(System.Action actBackButton)
    {
        if (!m_bBackButtonPressed)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                actBackButton();
                m_bBackButtonPressed = true;
            }
        }
        else
        {
            if (!Input.GetKey(KeyCode.Escape))
            {
                m_bBackButtonPressed = false;
            }
        }
    }

    #endregion Checking_Functions
}
