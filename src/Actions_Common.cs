/*
 * Routes UI button events to game components. Each public handler takes a GameObject, looks up one
 * named component on it by string, and calls a single method on that component, sometimes with an
 * int argument. Those int arguments live in hidden public fields of this same class and are always
 * read through the static instance accessor rather than through this, so they come from whichever
 * Actions_Common the accessor finds or creates. The accessor caches that component in a static
 * field: it searches the scene first and otherwise builds a new GameObject to hold one, and
 * OnApplicationQuit clears the cache. Handlers keep no state of their own between calls.
 */
using UnityEngine;

/// <summary>
/// Every handler has the same shape. Adding a button means adding a method and, when it needs an
/// argument, an int field named after that method. Nothing links a field to its handler except the
/// explicit field reference inside the method body, so renaming one side alone leaves the other
/// reading or holding a value no handler uses.
/// </summary>
public class Actions_Common : MonoBehaviour
{
    /// <summary>
    /// Per-button argument fields, each named after its handler and the parameter it feeds.
    /// HideInInspector hides them in the Inspector, but as public fields Unity still serializes
    /// them, so values saved with a scene or prefab persist. A value set on one Actions_Common
    /// reaches the handlers only if that component is the one the instance accessor returns. Unset
    /// fields are 0.
    /// </summary>
    [HideInInspector] public int iLevel_Button_0_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_1_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_2_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_3_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_4_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_5_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_6_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_7_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_8_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_9_OnMouseDown_iLevelButton_par0;
    [HideInInspector] public int iLevel_Button_10_OnMouseDown_iLevelButton_par0;
    /// <summary>
    /// The mouse-up level set is separate from the mouse-down set above, so a numbered button can
    /// carry a different level depending on which event it is wired to. For example,
    /// Level_Button_2_OnMouseDown reads the field declared above, while LevelButton_2_OnMouseUp
    /// reads this group's field.
    /// </summary>
    [HideInInspector] public int iLevelButton_1_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_2_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_3_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_4_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_5_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_6_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_7_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_8_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_9_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_10_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_11_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_12_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_13_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_14_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_15_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_16_OnMouseUp_iLevelButton_par0;
    [HideInInspector] public int iLevelButton_17_OnMouseUp_iLevelButton_par0;
    /// <summary>
    /// The mouse-up field for button 0 is declared after button 17. Its handler sits much further
    /// down the class. Declaration order has no effect; only the field name used in
    /// LevelButton_0_OnMouseUp matters.
    /// </summary>
    [HideInInspector] public int iLevelButton_0_OnMouseUp_iLevelButton_par0;
    /// <summary>
    /// Enemy indices handed to Wiki.SelectedEnemy. Entries 17 to 22 of this set are declared
    /// further down, after the tower-upgrade fields, and each enemy handler reads only its own
    /// field.
    /// </summary>
    [HideInInspector] public int iWikiEnemyButton_0_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_1_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_2_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_3_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_4_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_5_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_6_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_7_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_8_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_9_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_10_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_11_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_12_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_13_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_14_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_15_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_16_OnMouseDown_iEnemyIndex_par0;
    /// <summary>
    /// Tower indices handed to Wiki.SelectedTower by the nine tower buttons, numbered 0 through 8.
    /// </summary>
    [HideInInspector] public int iWikiTowerButton_0_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_1_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_2_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_3_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_4_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_5_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_6_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_7_OnMouseDown_iTowerIndex_par0;
    [HideInInspector] public int iWikiTowerButton_8_OnMouseDown_iTowerIndex_par0;
    /// <summary>
    /// Pack values handed to MainStore.BuyFuelPackPressed. Numbering here starts at 1 rather than
    /// 0. The value passed is whatever the field holds, not the digit in the button name.
    /// </summary>
    [HideInInspector] public int iAdvice_StoreFuelButton_1_OnMouseUp_iPack_par0;
    [HideInInspector] public int iAdvice_StoreFuelButton_2_OnMouseUp_iPack_par0;
    [HideInInspector] public int iAdvice_StoreFuelButton_3_OnMouseUp_iPack_par0;
    /// <summary>
    /// Power-up type values handed to Wiki.SelectedPowerUp, one field per power-up button, numbered
    /// 0 through 5.
    /// </summary>
    [HideInInspector] public int iWiki_PowerUp_0_OnMouseDown_iPowerUpType_par0;
    [HideInInspector] public int iWiki_PowerUp_1_OnMouseDown_iPowerUpType_par0;
    [HideInInspector] public int iWiki_PowerUp_2_OnMouseDown_iPowerUpType_par0;
    [HideInInspector] public int iWiki_PowerUp_3_OnMouseDown_iPowerUpType_par0;
    [HideInInspector] public int iWiki_PowerUp_4_OnMouseDown_iPowerUpType_par0;
    [HideInInspector] public int iWiki_PowerUp_5_OnMouseDown_iPowerUpType_par0;
    /// <summary>
    /// Upgrade values handed to AdviceManager.UpdateTowerInfo by the four upgrade buttons.
    /// </summary>
    [HideInInspector] public int iAdvice_Tower_UpgradeButton_0_OnMouseDown_iTowerUpgrade_par0;
    [HideInInspector] public int iAdvice_Tower_UpgradeButton_1_OnMouseDown_iTowerUpgrade_par0;
    [HideInInspector] public int iAdvice_Tower_UpgradeButton_2_OnMouseDown_iTowerUpgrade_par0;
    [HideInInspector] public int iAdvice_Tower_UpgradeButton_3_OnMouseDown_iTowerUpgrade_par0;
    /// <summary>
    /// Continuation of the enemy index group. These fields pair with WikiEnemyButton_17 through _22
    /// near the end of the class.
    /// </summary>
    [HideInInspector] public int iWikiEnemyButton_17_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_18_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_19_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_20_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_21_OnMouseDown_iEnemyIndex_par0;
    [HideInInspector] public int iWikiEnemyButton_22_OnMouseDown_iEnemyIndex_par0;
    
    /// <summary>
    /// Cache behind the instance accessor. Because it is static, it is shared by every
    /// Actions_Common component. It holds a reference across scene loads even after the object it
    /// points at has been destroyed.
    /// </summary>
    private static Actions_Common s_Instance = null;

    /// <summary>
    /// Lazy accessor. It returns the cached component, else the first active Actions_Common found
    /// in the scene, else a newly created one. Each branch assigns s_Instance before the return, so
    /// the result comes from one of these three paths.
    /// </summary>
    public static Actions_Common instance {
        get {
            // Unity's overloaded == reports a destroyed component as null. If a scene change has
            // removed the cached object, this branch therefore searches again instead of returning
            // the dead reference. When several Actions_Common components exist, nothing here
            // chooses among them; the one FindObjectOfType returns wins.
            if(s_Instance == null) {
                s_Instance =  FindObjectOfType(typeof(Actions_Common)) as Actions_Common;
            }
            // Reached only when the scene holds no active Actions_Common. The new component has
            // every argument field at 0. For example, WikiTowerButton_4_OnMouseDown would then
            // pass 0 to SelectedTower, not a configured index, and every level button would send 0
            // to LevelButtonPressed.
            if(s_Instance == null) {
                // The created GameObject is named after the class, so it can be found in the
                // hierarchy. No DontDestroyOnLoad call is made, so it belongs to the current scene
                // like any other runtime object.
                GameObject obj = new GameObject( "Actions_Common"  );
                s_Instance = obj.AddComponent(typeof (Actions_Common)) as Actions_Common;
            }
            
            return s_Instance;
        }
    }

    /// <summary>
    /// Clears the static cache when the application quits, so the static field no longer references
    /// a component that is being torn down. Any access to instance after this goes back through the
    /// search-or-create path.
    /// </summary>
    void OnApplicationQuit() {
        s_Instance = null;

    }
    
    
    /// <summary>
    /// All handlers below share one contract: obj must carry the named component. GetComponent with
    /// a string returns null when the component is absent, the as cast keeps that null, and the
    /// next call then throws NullReferenceException. The replay buttons on the final screen and on
    /// the pause screen both end in GameManager.RestartMatch.
    /// </summary>
    public void FinalInterface_ReplayButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.RestartMatch();
    }

    /// <summary>
    /// Forwards the tutorial skip press to InGameTutorial.SkipTutorial. The component is looked up
    /// again on every press and never cached here, so passing a different object on a later call
    /// targets a different tutorial.
    /// </summary>
    public void Tutorial_SkipButton_OnMouseDown (GameObject obj)
    {
        InGameTutorial script = obj.GetComponent("InGameTutorial") as InGameTutorial;
        script.SkipTutorial();
    }

    /// <summary>
    /// Level buttons pass a level value read from the shared instance rather than a constant, so
    /// which level a button opens is set by data, not code. With this field holding 4,
    /// LevelsMenu.LevelButtonPressed receives 4.
    /// </summary>
    public void Level_Button_0_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        // The field is read at the moment of the press, so a change made to it at runtime takes
        // effect on the next press.
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_0_OnMouseDown_iLevelButton_par0);
    }

    /// <summary>
    /// Same flow as button 0, reading the field numbered 1 of the mouse-down level set.
    /// </summary>
    public void Level_Button_1_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_1_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_2_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_2_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_3_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_3_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_4_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_4_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_5_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_5_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_6_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_6_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_7_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_7_OnMouseDown_iLevelButton_par0);
    }

    public void Level_Button_8_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_8_OnMouseDown_iLevelButton_par0);
    }

    /// <summary>
    /// Pausing goes to GameManager.Pause. Resuming from the pause screen is handled by
    /// PauseInterface_ContinueButton_OnMouseDown, which calls Zoom rather than a method paired with
    /// Pause.
    /// </summary>
    public void Ingame_PauseButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.Pause();
    }

    /// <summary>
    /// Placement among unrelated handlers does not affect behaviour. This one reads the field
    /// numbered 9 of the mouse-down level set.
    /// </summary>
    public void Level_Button_9_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_9_OnMouseDown_iLevelButton_par0);
    }

    /// <summary>
    /// obj must carry SpawnManager here, not GameManager. The object passed in has to be the one
    /// holding the spawner, or the lookup yields null.
    /// </summary>
    public void Ingame_SkipToNextWave_OnMouseDown (GameObject obj)
    {
        SpawnManager script = obj.GetComponent("SpawnManager") as SpawnManager;
        script.SkipToNextWave();
    }

    /// <summary>
    /// The start-screen tower button acts on mouse up and passes no argument, so which tower is
    /// involved is left entirely to TowerStore.TowerButtonPressed.
    /// </summary>
    public void StartInterface_TowerSelectionButton_OnMouseUp (GameObject obj)
    {
        TowerStore script = obj.GetComponent("TowerStore") as TowerStore;
        script.TowerButtonPressed();
    }

    /// <summary>
    /// Last handler of the mouse-down level set, reading the field numbered 10.
    /// </summary>
    public void Level_Button_10_OnMouseDown (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevel_Button_10_OnMouseDown_iLevelButton_par0);
    }

    /// <summary>
    /// Mouse-up level handlers call the same LevelsMenu.LevelButtonPressed as the mouse-down set
    /// but read their own fields. A button wired to both events would fire the method twice,
    /// possibly with different values.
    /// </summary>
    public void LevelButton_1_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_1_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_2_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_2_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_3_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_3_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_4_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_4_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_5_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_5_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_6_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_6_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_7_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_7_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_8_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_8_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_9_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_9_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_10_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_10_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_11_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_11_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_12_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_12_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_13_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_13_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_14_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_14_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_15_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_15_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_16_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_16_OnMouseUp_iLevelButton_par0);
    }

    public void LevelButton_17_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_17_OnMouseUp_iLevelButton_par0);
    }
    /// <summary>
    /// The start-screen power-up button targets PowerUpStore. The in-game button just below targets
    /// PowerUpManager.PowerUpLaunch instead, so the two need different objects passed in.
    /// </summary>
    public void StartInterface_PowerUpSelectionButton_OnMouseUp (GameObject obj)
    {
        PowerUpStore script = obj.GetComponent("PowerUpStore") as PowerUpStore;
        script.PowerUpButtonPressed();
    }

    public void IngameInterface_PowerUpSelectionButton_OnMouseUp (GameObject obj)
    {
        PowerUpManager script = obj.GetComponent("PowerUpManager") as PowerUpManager;
        script.PowerUpLaunch();
    }

    /// <summary>
    /// Button 0 of the mouse-up level set. Its field is the last one declared in that group, after
    /// button 17.
    /// </summary>
    public void LevelButton_0_OnMouseUp (GameObject obj)
    {
        LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
        script.LevelButtonPressed(Actions_Common.instance.iLevelButton_0_OnMouseUp_iLevelButton_par0);
    }

    /// <summary>
    /// Moves on from the final screen through GameManager.GoToNextLevel. Like the other GameManager
    /// handlers, it passes no level number, so any choice of level happens inside GameManager.
    /// </summary>
    public void FinalInterface_NextLevelButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.GoToNextLevel();
    }

    /// <summary>
    /// Leaving from the pause screen and from the final screen both go to
    /// MenuManager.BackToLevelMenuFromGameLevel. A change to that method affects both buttons.
    /// </summary>
    public void PauseInterface_MenuButton_OnMouseDown (GameObject obj)
    {
        MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
        script.BackToLevelMenuFromGameLevel();
    }

    /// <summary>
    /// Continue calls GameManager.Zoom, the same call the start screen's play button makes, so both
    /// buttons reach gameplay through one path.
    /// </summary>
    public void PauseInterface_ContinueButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.Zoom();
    }

    public void FinalInterface_MenuButton_OnMouseDown (GameObject obj)
    {
        MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
        script.BackToLevelMenuFromGameLevel();
    }

    /// <summary>
    /// Replay from the pause screen shares GameManager.RestartMatch with the final-screen replay
    /// button at the top of the handlers.
    /// </summary>
    public void PauseInterface_ReplayButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.RestartMatch();
    }

    public void StartInt_PlayButton_OnMouseDown (GameObject obj)
    {
        GameManager script = obj.GetComponent("GameManager") as GameManager;
        script.Zoom();
    }

    /// <summary>
    /// In-game tower selection uses four pointer events. Down and enter both call
    /// TowerSelectedDown, so dragging back onto the button acts like pressing it. Up and exit each
    /// call their own method.
    /// </summary>
    public void Ingame_TowerSelectionButton_OnMouseDown (GameObject obj)
    {
        TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
        script.TowerSelectedDown();
    }

    public void Ingame_TowerSelectionButton_OnMouseUp (GameObject obj)
    {
        TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
        script.TowerSelectedUp();
    }

    /// <summary>
    /// Pointer exit calls TowerSelectedExit, letting TowerNewSelectionGUI tell a release off the
    /// button from a release on it.
    /// </summary>
    public void Ingame_TowerSelectionButton_OnMouseExit (GameObject obj)
    {
        TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
        script.TowerSelectedExit();
    }

    public void Ingame_TowerSelectionButton_OnMouseEnter (GameObject obj)
    {
        TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
        script.TowerSelectedDown();
    }

    /// <summary>
    /// The level-menu wiki button and the pause-screen wiki button below both call
    /// MenuManager.WikiButtonPressed.
    /// </summary>
    public void LevelMenuWikiButton_OnMouseDown (GameObject obj)
    {
        MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
        script.WikiButtonPressed();
    }

    /// <summary>
    /// The digit in an enemy button's name and the index it sends are independent: if the field for
    /// button 0 holds 5, Wiki.SelectedEnemy receives 5.
    /// </summary>
    public void WikiEnemyButton_0_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_0_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_1_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_1_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_2_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_2_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_3_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_3_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_4_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_4_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_5_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_5_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_6_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_6_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_7_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_7_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_8_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_8_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_9_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_9_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_10_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_10_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_11_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_11_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_12_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_12_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_13_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_13_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_14_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_14_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_15_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_15_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_16_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_16_OnMouseDown_iEnemyIndex_par0);
    }

    /// <summary>
    /// Tower wiki buttons follow the enemy pattern but call Wiki.SelectedTower with their own index
    /// fields.
    /// </summary>
    public void WikiTowerButton_0_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_0_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_1_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_1_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_2_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_2_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_3_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_3_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_4_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_4_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_5_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_5_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_6_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_6_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_7_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_7_OnMouseDown_iTowerIndex_par0);
    }

    public void WikiTowerButton_8_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedTower(Actions_Common.instance.iWikiTowerButton_8_OnMouseDown_iTowerIndex_par0);
    }

    /// <summary>
    /// Opens the level menu through MenuManager.LevelMenu on mouse up. Most of the in-game buttons
    /// above act on mouse down instead.
    /// </summary>
    public void MainMenuInterface_LevelsButton_OnMouseUp (GameObject obj)
    {
        MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
        script.LevelMenu();
    }

    /// <summary>
    /// A single handler both shows and hides the power-up launch GUI, so the current visibility is
    /// decided inside PowerUpLaunchGUI.ShowAndHide.
    /// </summary>
    public void Ingame_PowerUpSelection_button_OnMouseDown (GameObject obj)
    {
        PowerUpLaunchGUI script = obj.GetComponent("PowerUpLaunchGUI") as PowerUpLaunchGUI;
        script.ShowAndHide();
    }

    public void PauseInterface_WikiButton_OnMouseDown (GameObject obj)
    {
        MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
        script.WikiButtonPressed();
    }

    /// <summary>
    /// The buy-back button closes the store through MainStore.DiscardStore, on the same component
    /// the fuel buttons below use.
    /// </summary>
    public void Advice_BuyBackButton_OnMouseUp (GameObject obj)
    {
        MainStore script = obj.GetComponent("MainStore") as MainStore;
        script.DiscardStore();
    }

    /// <summary>
    /// Confirm, YesOk and the new-enemy confirm further down all call
    /// AdviceManager.YesOkConfirm_Pressed. AdviceManager cannot tell which of the three was
    /// pressed.
    /// </summary>
    public void Advice_Button_Confirm_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.YesOkConfirm_Pressed();
    }

    /// <summary>
    /// Minus and Plus go to separate AdviceManager methods and pass no amount, so any counter they
    /// change is held by AdviceManager.
    /// </summary>
    public void Advice_Button_Minus_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.Minus_Pressed();
    }

    public void Advice_Button_NoCancel_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.NoCancel_Pressed();
    }

    public void Advice_Button_Plus_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.Plus_Pressed();
    }

    public void Advice_Button_YesOk_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.YesOkConfirm_Pressed();
    }

    /// <summary>
    /// Fuel pack buttons send their field's value to BuyFuelPackPressed. With this field at 1,
    /// MainStore receives 1.
    /// </summary>
    public void Advice_StoreFuelButton_1_OnMouseUp (GameObject obj)
    {
        MainStore script = obj.GetComponent("MainStore") as MainStore;
        script.BuyFuelPackPressed(Actions_Common.instance.iAdvice_StoreFuelButton_1_OnMouseUp_iPack_par0);
    }

    public void Advice_StoreFuelButton_2_OnMouseUp (GameObject obj)
    {
        MainStore script = obj.GetComponent("MainStore") as MainStore;
        script.BuyFuelPackPressed(Actions_Common.instance.iAdvice_StoreFuelButton_2_OnMouseUp_iPack_par0);
    }

    public void Advice_StoreFuelButton_3_OnMouseUp (GameObject obj)
    {
        MainStore script = obj.GetComponent("MainStore") as MainStore;
        script.BuyFuelPackPressed(Actions_Common.instance.iAdvice_StoreFuelButton_3_OnMouseUp_iPack_par0);
    }

    /// <summary>
    /// The wiki back button goes to Wiki.BackButtonPressed. Where it returns to is decided inside
    /// Wiki.
    /// </summary>
    public void Wiki_BacKButton_OnMouseUp (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.BackButtonPressed();
    }

    /// <summary>
    /// Power-up buttons send the type value from their own field to Wiki.SelectedPowerUp, reading
    /// it at press time like the other indexed handlers.
    /// </summary>
    public void Wiki_PowerUp_0_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_0_OnMouseDown_iPowerUpType_par0);
    }

    public void Wiki_PowerUp_1_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_1_OnMouseDown_iPowerUpType_par0);
    }

    public void Wiki_PowerUp_2_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_2_OnMouseDown_iPowerUpType_par0);
    }

    public void Wiki_PowerUp_3_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_3_OnMouseDown_iPowerUpType_par0);
    }

    public void Wiki_PowerUp_4_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_4_OnMouseDown_iPowerUpType_par0);
    }

    public void Wiki_PowerUp_5_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedPowerUp(Actions_Common.instance.iWiki_PowerUp_5_OnMouseDown_iPowerUpType_par0);
    }

    /// <summary>
    /// Shares YesOkConfirm_Pressed with the two confirm handlers above, so the new-enemy advice is
    /// dismissed the same way.
    /// </summary>
    public void Advice_NewEnemy_Button_Confirm_OnMouseUp (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.YesOkConfirm_Pressed();
    }

    /// <summary>
    /// Opens the fuel store via MainStore.ShowFuelStore, the same component the fuel pack purchase
    /// handlers expect on obj.
    /// </summary>
    public void StoreInterface_FuelButton_OnMouseUp (GameObject obj)
    {
        MainStore script = obj.GetComponent("MainStore") as MainStore;
        script.ShowFuelStore();
    }

    /// <summary>
    /// Upgrade buttons pass their own field to AdviceManager.UpdateTowerInfo. With this field at 2,
    /// that method receives 2.
    /// </summary>
    public void Advice_Tower_UpgradeButton_0_OnMouseDown (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.UpdateTowerInfo(Actions_Common.instance.iAdvice_Tower_UpgradeButton_0_OnMouseDown_iTowerUpgrade_par0);
    }

    public void Advice_Tower_UpgradeButton_1_OnMouseDown (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.UpdateTowerInfo(Actions_Common.instance.iAdvice_Tower_UpgradeButton_1_OnMouseDown_iTowerUpgrade_par0);
    }

    public void Advice_Tower_UpgradeButton_2_OnMouseDown (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.UpdateTowerInfo(Actions_Common.instance.iAdvice_Tower_UpgradeButton_2_OnMouseDown_iTowerUpgrade_par0);
    }

    public void Advice_Tower_UpgradeButton_3_OnMouseDown (GameObject obj)
    {
        AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
        script.UpdateTowerInfo(Actions_Common.instance.iAdvice_Tower_UpgradeButton_3_OnMouseDown_iTowerUpgrade_par0);
    }

    /// <summary>
    /// Enemy buttons 17 to 22 continue the set above. They read the fields declared after the
    /// tower-upgrade fields.
    /// </summary>
    public void WikiEnemyButton_17_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_17_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_18_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_18_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_19_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_19_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_20_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_20_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_21_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_21_OnMouseDown_iEnemyIndex_par0);
    }

    public void WikiEnemyButton_22_OnMouseDown (GameObject obj)
    {
        Wiki script = obj.GetComponent("Wiki") as Wiki;
        script.SelectedEnemy(Actions_Common.instance.iWikiEnemyButton_22_OnMouseDown_iEnemyIndex_par0);
    }

    /// <summary>
    /// Buying a power-up from the wiki goes through PowerUpStore, not Wiki, so obj must carry
    /// PowerUpStore. That is the same component type the start-screen power-up button uses.
    /// </summary>
    public void Advice_PU_Buy_OnMouseUp (GameObject obj)
    {
        PowerUpStore script = obj.GetComponent("PowerUpStore") as PowerUpStore;
        script.BuyPowerUpFromWiki();
    }
}
