using UnityEngine;

/// <summary>
/// Hub for button callbacks. Each handler is looked up by name through reflection, as the comment
/// above says. Renaming a handler or changing its single GameObject parameter therefore breaks the
/// button link, and the compiler will not report it.
/// </summary>
public class Actions_Menu : MonoBehaviour
{
	/// <summary>
	/// _Singleton part which defines the instance of the script
	/// </summary>
	private static Actions_Menu s_Instance = null;
	
	/// <summary>
	/// Lazy accessor: a cached component, then a scene search, then a newly created object, in that
	/// order. Every parameterised handler reads through it, so calling one may create this object.
	/// </summary>
	public static Actions_Menu instance
	{
		get
		{
			// Unity's overloaded == also counts a destroyed component as null. An instance lost
			// with its scene is therefore searched for again instead of being returned.
			if(s_Instance == null)
			{
				// Runs only while nothing valid is cached. It returns one active Actions_Menu;
				// when several exist, which one it picks is not defined.
				s_Instance = FindObjectOfType(typeof (Actions_Menu)) as Actions_Menu;
			}

			// With no Actions_Menu in the loaded scenes, the getter creates a new GameObject
			// carrying one, so it never returns null. That new component has every parameter field
			// at 0, so each level and wiki handler would then send index 0.
			if (s_Instance == null)
			{
				var obj = new GameObject("Actions_Menu");
				s_Instance = obj.AddComponent(typeof (Actions_Menu)) as Actions_Menu;
			}

			return s_Instance;
		}
	}
	
	void OnApplicationQuit()
	{
		// Clearing the static reference at quit leaves nothing pointing at the torn-down
		// component. The next access of instance searches the scene again.
		s_Instance = null;
	}
	
	/// <summary>
	/// End singleton part
	/// </summary>
	
	
	
	/// ActionButtons based class. Inside methods you can find all the callback methods to all the buttons in game. The class is an instance and this is very important
	/// because Reflection searchs the methods in the instance of this class when calling it from one of the buttons. If Actions_Menu.cs is not an instance, this will not work
	/// at all. Inside this methods are basically the same: In the parameters you usually find a "GameObject obj" variable, which represents GameObject that holds the button, then we search
	/// in the object for any script we want, store it inside a variable and call directly any method inside the script attached to the GameObejct that holds the button called Callback method.
	/// This is very useful to "group" all buttons callbacks Voids from all the scripts and scenes in our game in one unique script for easy acces. The best thing is that in Inspector there
	/// will be no delay and no setup stuff to make it work. All that we need is to mark with a tick the callback method in the ActionsButton script that created the buttons.
	/// for further info check the ActionsButton script and its guide. 
		
	//**FinalInterface_ReplayButton Mouse Down methods:
	
	/// <summary>
	/// FinalInterface_ReplayButton OnMouseDown() method
	/// </summary>
	public void FinalInterface_ReplayButton_OnMouseDown(GameObject obj)
	{
		
		// Rule for every handler here: obj must carry the named component itself, because
		// GetComponent does not search parents or children. If the component is missing, the
		// as-cast gives null and the call below throws NullReferenceException.
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		// Also reached from PauseInterface_ReplayButton.
		script.RestartMatch();
		
	}
	
	//**Tutorial_SkipButton Mouse Down methods:
	
	/// <summary>
	/// Tutorial_SkipButton OnMouseDown() method
	/// </summary>
	public void Tutorial_SkipButton_OnMouseDown(GameObject obj)
	{
		
		// Needs InGameTutorial on the pressed object itself, or the call throws.
		InGameTutorial script = obj.GetComponent("InGameTutorial") as InGameTutorial;
		
		script.SkipTutorial();
		
	}
	
	//**Level_Button_0_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_0_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_0_OnMouseDown() method
	/// </summary>
	public void Level_Button_0_OnMouseDown(GameObject obj)
	{
		
		// The level index passed on comes from the field, not from the number in the method name.
		// Level_Button_N_OnMouseDown and LevelButton_N_OnMouseUp read separate fields, so setting
		// one leaves the other at its own value.
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Reads the field through instance, not this. If several Actions_Menu components exist,
		// the value comes from the one the getter found, whichever component received the call. A
		// field never set sends 0.
		script.LevelButtonPressed(instance.iLevel_Button_0_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_1_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_1_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_1_OnMouseDown() method
	/// </summary>
	public void Level_Button_1_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_1_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_1_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_2_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_2_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_2_OnMouseDown() method
	/// </summary>
	public void Level_Button_2_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_2_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_2_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_3_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_3_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_3_OnMouseDown() method
	/// </summary>
	public void Level_Button_3_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_3_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_3_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_4_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_4_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_4_OnMouseDown() method
	/// </summary>
	public void Level_Button_4_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_4_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_4_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_5_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_5_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_5_OnMouseDown() method
	/// </summary>
	public void Level_Button_5_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_5_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_5_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_6_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_6_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_6_OnMouseDown() method
	/// </summary>
	public void Level_Button_6_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_6_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_6_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_7_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_7_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_7_OnMouseDown() method
	/// </summary>
	public void Level_Button_7_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_7_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_7_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Level_Button_8_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_8_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_8_OnMouseDown() method
	/// </summary>
	public void Level_Button_8_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_8_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_8_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Ingame_PauseButton Mouse Down methods:
	
	/// <summary>
	/// Ingame_PauseButton OnMouseDown() method
	/// </summary>
	public void Ingame_PauseButton_OnMouseDown(GameObject obj)
	{
		
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		// Pause, PauseInterface continue and StartInt play all end in GameManager.Zoom. A change
		// to Zoom changes all three buttons.
		script.Zoom();
		
	}
	
	//**Level_Button_9_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_9_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_9_OnMouseDown() method
	/// </summary>
	public void Level_Button_9_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_9_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_9_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**Ingame_SkipToNextWave Mouse Down methods:
	
	/// <summary>
	/// Ingame_SkipToNextWave OnMouseDown() method
	/// </summary>
	public void Ingame_SkipToNextWave_OnMouseDown(GameObject obj)
	{
		
		// Needs a SpawnManager on the pressed object itself. SkipToNextWave runs on every press,
		// and nothing here limits repeats.
		SpawnManager script = obj.GetComponent("SpawnManager") as SpawnManager;
		
		script.SkipToNextWave();
		
	}
	
	//**StartInterface_TowerSelectionButton Mouse Up methods:
	
	/// <summary>
	/// StartInterface_TowerSelectionButton OnMouseUp() method
	/// </summary>
	public void StartInterface_TowerSelectionButton_OnMouseUp(GameObject obj)
	{
		
		// Needs TowerStore on the pressed object. Fires on mouse up, so a press released off the
		// button does not reach it.
		TowerStore script = obj.GetComponent("TowerStore") as TowerStore;
		
		script.TowerButtonPressed();
		
	}
	
	//**Level_Button_10_OnMouseDown Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevel_Button_10_OnMouseDown_iLevelButton_par0;
	
	
	/// <summary>
	/// Level_Button_10_OnMouseDown() method
	/// </summary>
	public void Level_Button_10_OnMouseDown(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Index from iLevel_Button_10_OnMouseDown_iLevelButton_par0; 0 if never set.
		script.LevelButtonPressed(instance.iLevel_Button_10_OnMouseDown_iLevelButton_par0);
		
	}
	
	//**LevelButton_1_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_1_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_1_OnMouseUp() method
	/// </summary>
	public void LevelButton_1_OnMouseUp(GameObject obj)
	{
		
		// Mouse-up counterpart of Level_Button_1_OnMouseDown. It uses the same LevelsMenu method
		// with its own field.
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_1_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_2_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_2_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_2_OnMouseUp() method
	/// </summary>
	public void LevelButton_2_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_2_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_3_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_3_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_3_OnMouseUp() method
	/// </summary>
	public void LevelButton_3_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_3_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_4_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_4_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_4_OnMouseUp() method
	/// </summary>
	public void LevelButton_4_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_4_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_5_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_5_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_5_OnMouseUp() method
	/// </summary>
	public void LevelButton_5_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_5_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_6_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_6_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_6_OnMouseUp() method
	/// </summary>
	public void LevelButton_6_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_6_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_7_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_7_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_7_OnMouseUp() method
	/// </summary>
	public void LevelButton_7_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_7_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_8_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_8_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_8_OnMouseUp() method
	/// </summary>
	public void LevelButton_8_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_8_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_9_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_9_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_9_OnMouseUp() method
	/// </summary>
	public void LevelButton_9_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_9_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_10_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_10_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_10_OnMouseUp() method
	/// </summary>
	public void LevelButton_10_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_10_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_11_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_11_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_11_OnMouseUp() method
	/// </summary>
	public void LevelButton_11_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_11_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_12_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_12_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_12_OnMouseUp() method
	/// </summary>
	public void LevelButton_12_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_12_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_13_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_13_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_13_OnMouseUp() method
	/// </summary>
	public void LevelButton_13_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_13_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_14_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_14_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_14_OnMouseUp() method
	/// </summary>
	public void LevelButton_14_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_14_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_15_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_15_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_15_OnMouseUp() method
	/// </summary>
	public void LevelButton_15_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_15_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_16_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_16_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_16_OnMouseUp() method
	/// </summary>
	public void LevelButton_16_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_16_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_17_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_17_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_17_OnMouseUp() method
	/// </summary>
	public void LevelButton_17_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_17_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**Advice_Button_Confirm Mouse Down methods:
	
	/// <summary>
	/// Advice_Button_Confirm OnMouseDown() method
	/// </summary>
	public void Advice_Button_Confirm_OnMouseDown(GameObject obj)
	{
		
		// All five advice buttons need AdviceManager on the pressed object. Minus and Plus have
		// their own calls.
		AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
		
		// Same target as Advice_Button_YesOk.
		script.YesOkConfirm_Pressed();
		
	}
	
	//**Advice_Button_NoCancel Mouse Down methods:
	
	/// <summary>
	/// Advice_Button_NoCancel OnMouseDown() method
	/// </summary>
	public void Advice_Button_NoCancel_OnMouseDown(GameObject obj)
	{
		
		AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
		
		script.NoCancel_Pressed();
		
	}
	
	//**Advice_Button_YesOk Mouse Down methods:
	
	/// <summary>
	/// Advice_Button_YesOk OnMouseDown() method
	/// </summary>
	public void Advice_Button_YesOk_OnMouseDown(GameObject obj)
	{
		
		AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
		
		// Confirm and YesOk share YesOkConfirm_Pressed. AdviceManager cannot tell which of the two
		// buttons was used.
		script.YesOkConfirm_Pressed();
		
	}
	
	//**Advice_Button_Minus Mouse Down methods:
	
	/// <summary>
	/// Advice_Button_Minus OnMouseDown() method
	/// </summary>
	public void Advice_Button_Minus_OnMouseDown(GameObject obj)
	{
		
		AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
		
		script.Minus_Pressed();
		
	}
	
	//**Advice_Button_Plus Mouse Down methods:
	
	/// <summary>
	/// Advice_Button_Plus OnMouseDown() method
	/// </summary>
	public void Advice_Button_Plus_OnMouseDown(GameObject obj)
	{
		
		AdviceManager script = obj.GetComponent("AdviceManager") as AdviceManager;
		
		script.Plus_Pressed();
		
	}
	
	//**StartInterface_PowerUpSelectionButton Mouse Up methods:
	
	/// <summary>
	/// StartInterface_PowerUpSelectionButton OnMouseUp() method
	/// </summary>
	public void StartInterface_PowerUpSelectionButton_OnMouseUp(GameObject obj)
	{
		
		// Mouse up, like the tower store button. Needs PowerUpStore on the pressed object.
		PowerUpStore script = obj.GetComponent("PowerUpStore") as PowerUpStore;
		
		script.PowerUpButtonPressed();
		
	}
	
	//**IngameInterface_PowerUpSelectionButton Mouse Up methods:
	
	/// <summary>
	/// IngameInterface_PowerUpSelectionButton OnMouseUp() method
	/// </summary>
	public void IngameInterface_PowerUpSelectionButton_OnMouseUp(GameObject obj)
	{
		
		// Needs PowerUpManager on the pressed object. PowerUpLaunch is called on every release
		// with nothing checked first.
		PowerUpManager script = obj.GetComponent("PowerUpManager") as PowerUpManager;
		
		script.PowerUpLaunch();
		
	}
	
	//**LevelButton_0_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_0_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_0_OnMouseUp() method
	/// </summary>
	public void LevelButton_0_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		// Same LevelButtonPressed path as Level_Button_0_OnMouseDown, but the index comes from
		// iLevelButton_0_OnMouseUp_iLevelButton_par0.
		script.LevelButtonPressed(instance.iLevelButton_0_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**FinalInterface_NextLevelButton Mouse Down methods:
	
	/// <summary>
	/// FinalInterface_NextLevelButton OnMouseDown() method
	/// </summary>
	public void FinalInterface_NextLevelButton_OnMouseDown(GameObject obj)
	{
		
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		script.GoToNextLevel();
		
	}
	
	//**PauseInterface_MenuButton Mouse Down methods:
	
	/// <summary>
	/// PauseInterface_MenuButton OnMouseDown() method
	/// </summary>
	public void PauseInterface_MenuButton_OnMouseDown(GameObject obj)
	{
		
		MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
		
		// Also reached from FinalInterface_MenuButton.
		script.BackToLevelMenuFromGameLevel();
		
	}
	
	//**PauseInterface_ContinueButton Mouse Down methods:
	
	/// <summary>
	/// PauseInterface_ContinueButton OnMouseDown() method
	/// </summary>
	public void PauseInterface_ContinueButton_OnMouseDown(GameObject obj)
	{
		
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		// Same Zoom call as the pause and play buttons. Continue only differs from them by the
		// button wired to it.
		script.Zoom();
		
	}
	
	//**FinalInterface_MenuButton Mouse Down methods:
	
	/// <summary>
	/// FinalInterface_MenuButton OnMouseDown() method
	/// </summary>
	public void FinalInterface_MenuButton_OnMouseDown(GameObject obj)
	{
		
		MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
		
		// Final-screen menu button and pause menu button share BackToLevelMenuFromGameLevel.
		script.BackToLevelMenuFromGameLevel();
		
	}
	
	//**PauseInterface_ReplayButton Mouse Down methods:
	
	/// <summary>
	/// PauseInterface_ReplayButton OnMouseDown() method
	/// </summary>
	public void PauseInterface_ReplayButton_OnMouseDown(GameObject obj)
	{
		
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		// Pause replay and final replay share RestartMatch.
		script.RestartMatch();
		
	}
	
	//**StartInt_PlayButton Mouse Down methods:
	
	/// <summary>
	/// StartInt_PlayButton OnMouseDown() method
	/// </summary>
	public void StartInt_PlayButton_OnMouseDown(GameObject obj)
	{
		
		GameManager script = obj.GetComponent("GameManager") as GameManager;
		
		// Third caller of Zoom, alongside the pause and continue buttons.
		script.Zoom();
		
	}
	
	//**Ingame_TowerSelectionButton Mouse Down methods:
	
	/// <summary>
	/// Ingame_TowerSelectionButton OnMouseDown() method
	/// </summary>
	public void Ingame_TowerSelectionButton_OnMouseDown(GameObject obj)
	{
		
		// Down, up, enter and exit of this button all need TowerNewSelectionGUI on the same
		// object.
		TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
		
		script.TowerSelectedDown();
		
	}
	
	//**Ingame_TowerSelectionButton Mouse Up methods:
	
	/// <summary>
	/// Ingame_TowerSelectionButton OnMouseUp() method
	/// </summary>
	public void Ingame_TowerSelectionButton_OnMouseUp(GameObject obj)
	{
		
		TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
		
		script.TowerSelectedUp();
		
	}
	
	//**Ingame_TowerSelectionButton Mouse On Exit methods:
	
	/// <summary>
	/// Ingame_TowerSelectionButton OnMouseExit() method
	/// </summary>
	public void Ingame_TowerSelectionButton_OnMouseExit(GameObject obj)
	{
		
		TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
		
		script.TowerSelectedExit();
		
	}
	
	//**Ingame_TowerSelectionButton Mouse On Enter methods:
	
	/// <summary>
	/// Ingame_TowerSelectionButton OnMouseEnter() method
	/// </summary>
	public void Ingame_TowerSelectionButton_OnMouseEnter(GameObject obj)
	{
		
		TowerNewSelectionGUI script = obj.GetComponent("TowerNewSelectionGUI") as TowerNewSelectionGUI;
		
		// Entering the button calls the same TowerSelectedDown as pressing it, so hover and press
		// reach one method. Release and exit go to the separate TowerSelectedUp and
		// TowerSelectedExit.
		script.TowerSelectedDown();
		
	}
	
	//**WikiEnemyButton_0 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_0_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_0_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_0_OnMouseDown(GameObject obj)
	{
		
		// Wiki enemy handlers pass their field to SelectedEnemy. The index is the field's value,
		// not the number in the method name, and 0 if never set.
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_0_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_1 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_1_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_1_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_1_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_1_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_2 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_2_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_2_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_2_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_2_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_3 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_3_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_3_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_3_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_3_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_4 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_4_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_4_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_4_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_4_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_5 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_5_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_5_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_5_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_5_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_6 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_6_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_6_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_6_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_6_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_7 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_7_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_7_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_7_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_7_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_8 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_8_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_8_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_8_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_8_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_9 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_9_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_9_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_9_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_9_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_10 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_10_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_10_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_10_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_10_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_11 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_11_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_11_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_11_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_11_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_12 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_12_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_12_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_12_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_12_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_13 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_13_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_13_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_13_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_13_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_14 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_14_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_14_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_14_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_14_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_15 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_15_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_15_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_15_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_15_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiEnemyButton_16 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiEnemyButton_16_OnMouseDown_iEnemyIndex_par0;
	
	
	/// <summary>
	/// WikiEnemyButton_16_OnMouseDown() method
	/// </summary>
	public void WikiEnemyButton_16_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedEnemy(instance.iWikiEnemyButton_16_OnMouseDown_iEnemyIndex_par0);
		
	}
	
	//**WikiTowerButton_0 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_0_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_0_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_0_OnMouseDown(GameObject obj)
	{
		
		// Wiki tower handlers pass their field to SelectedTower. The index is the field's value, 0
		// if never set, and these fields are separate from the enemy ones.
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_0_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_1 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_1_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_1_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_1_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_1_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_2 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_2_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_2_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_2_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_2_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_3 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_3_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_3_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_3_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_3_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_4 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_4_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_4_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_4_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_4_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_5 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_5_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_5_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_5_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_5_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_6 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_6_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_6_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_6_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_6_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_7 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_7_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_7_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_7_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_7_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**WikiTowerButton_8 Mouse Down methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iWikiTowerButton_8_OnMouseDown_iTowerIndex_par0;
	
	
	/// <summary>
	/// WikiTowerButton_8_OnMouseDown() method
	/// </summary>
	public void WikiTowerButton_8_OnMouseDown(GameObject obj)
	{
		
		Wiki script = obj.GetComponent("Wiki") as Wiki;
		
		script.SelectedTower(instance.iWikiTowerButton_8_OnMouseDown_iTowerIndex_par0);
		
	}
	
	//**Ingame_PowerUpSelection_button Mouse Down methods:
	
	/// <summary>
	/// Ingame_PowerUpSelection_button OnMouseDown() method
	/// </summary>
	public void Ingame_PowerUpSelection_button_OnMouseDown(GameObject obj)
	{
		
		// Toggle call: an even number of presses returns PowerUpLaunchGUI to where it began, if
		// ShowAndHide alternates.
		PowerUpLaunchGUI script = obj.GetComponent("PowerUpLaunchGUI") as PowerUpLaunchGUI;
		
		script.ShowAndHide();
		
	}
	
	//**MM_FB_Button Mouse Up methods:
	
	/// <summary>
	/// MM_FB_Button OnMouseUp() method
	/// </summary>
	public void MM_FB_Button_OnMouseUp(GameObject obj)
	{
		
		// Facebook, credits and Twitter buttons need MainMenu on the pressed object.
		MainMenu script = obj.GetComponent("MainMenu") as MainMenu;
		
		script.FBButtonPressed();
		
	}
	
	//**MM_Audio_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Audio_Button OnMouseUp() method
	/// </summary>
	public void MM_Audio_Button_OnMouseUp(GameObject obj)
	{
		
		// Audio, options, achievements, leaderboard, saved games and localization all need
		// OptionGUI on the pressed object.
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		script.AudioOnOff();
		
	}
	
	//**MonsterFace_EyeCenter Mouse Down methods:
	
	/// <summary>
	/// MonsterFace_EyeCenter OnMouseDown() method
	/// </summary>
	public void MonsterFace_EyeCenter_OnMouseDown(GameObject obj)
	{
		
		// Left, right and centre eyes all need MonsterFace on the pressed object. Press goes to
		// EyeDown, and exit goes to EyeUp.
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeDown();
		
	}
	
	//**MonsterFace_EyeCenter Mouse On Exit methods:
	
	/// <summary>
	/// MonsterFace_EyeCenter OnMouseExit() method
	/// </summary>
	public void MonsterFace_EyeCenter_OnMouseExit(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeUp();
		
	}
	
	//**MonsterFace_EyeLeft Mouse Down methods:
	
	/// <summary>
	/// MonsterFace_EyeLeft OnMouseDown() method
	/// </summary>
	public void MonsterFace_EyeLeft_OnMouseDown(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeDown();
		
	}
	
	//**MonsterFace_EyeLeft Mouse Up methods:
	
	/// <summary>
	/// MonsterFace_EyeLeft OnMouseUp() method
	/// </summary>
	public void MonsterFace_EyeLeft_OnMouseUp(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		// For the left eye, releasing and leaving both end in EyeUp.
		script.EyeUp();
		
	}
	
	//**MonsterFace_EyeLeft Mouse On Exit methods:
	
	/// <summary>
	/// MonsterFace_EyeLeft OnMouseExit() method
	/// </summary>
	public void MonsterFace_EyeLeft_OnMouseExit(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeUp();
		
	}
	
	//**MonsterFace_EyeRight Mouse Down methods:
	
	/// <summary>
	/// MonsterFace_EyeRight OnMouseDown() method
	/// </summary>
	public void MonsterFace_EyeRight_OnMouseDown(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeDown();
		
	}
	
	//**MonsterFace_EyeRight Mouse Up methods:
	
	/// <summary>
	/// MonsterFace_EyeRight OnMouseUp() method
	/// </summary>
	public void MonsterFace_EyeRight_OnMouseUp(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		// For the right eye, releasing and leaving both end in EyeUp.
		script.EyeUp();
		
	}
	
	//**MonsterFace_EyeRight Mouse On Exit methods:
	
	/// <summary>
	/// MonsterFace_EyeRight OnMouseExit() method
	/// </summary>
	public void MonsterFace_EyeRight_OnMouseExit(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		script.EyeUp();
		
	}
	
	//**MM_Options_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Options_Button OnMouseUp() method
	/// </summary>
	public void MM_Options_Button_OnMouseUp(GameObject obj)
	{
		
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		// Same ShowAndHide name as on PowerUpLaunchGUI, but this is OptionGUI's method.
		script.ShowAndHide();
		
	}
	
	//**MM_Achievemets_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Achievemets_Button OnMouseUp() method
	/// </summary>
	public void MM_Achievemets_Button_OnMouseUp(GameObject obj)
	{
		
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		script.ShowAchievements();
		
	}
	
	//**MonsterFace_EyeCenter Mouse Up methods:
	
	/// <summary>
	/// MonsterFace_EyeCenter OnMouseUp() method
	/// </summary>
	public void MonsterFace_EyeCenter_OnMouseUp(GameObject obj)
	{
		
		MonsterFace script = obj.GetComponent("MonsterFace") as MonsterFace;
		
		// Releasing the centre eye goes to GoToLevelMenu, not EyeUp as the left and right eyes do.
		// For the centre eye, only leaving it calls EyeUp.
		script.GoToLevelMenu();
		
	}
	
	//**LevelsMenuInterface_BackButton Mouse Up methods:
	
	/// <summary>
	/// LevelsMenuInterface_BackButton OnMouseUp() method
	/// </summary>
	public void LevelsMenuInterface_BackButton_OnMouseUp(GameObject obj)
	{
		
		// Back and wiki buttons on the level menu need LevelsMenu, the same component the level
		// buttons use.
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.GoToMainMenu();
		
	}
	
	//**LevelMenuWikiButton Mouse Up methods:
	
	/// <summary>
	/// LevelMenuWikiButton OnMouseUp() method
	/// </summary>
	public void LevelMenuWikiButton_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.GoToWiki();
		
	}
	
	//**MM_Credits_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Credits_Button OnMouseUp() method
	/// </summary>
	public void MM_Credits_Button_OnMouseUp(GameObject obj)
	{
		
		MainMenu script = obj.GetComponent("MainMenu") as MainMenu;
		
		script.ShowCredits();
		
	}
	
	//**MM_Twitter_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Twitter_Button OnMouseUp() method
	/// </summary>
	public void MM_Twitter_Button_OnMouseUp(GameObject obj)
	{
		
		MainMenu script = obj.GetComponent("MainMenu") as MainMenu;
		
		script.TwitterButtonPressed();
		
	}
	
	//**LevelButton_18_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_18_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_18_OnMouseUp() method
	/// </summary>
	public void LevelButton_18_OnMouseUp(GameObject obj)
	{
		
		// LevelButton_18 to LevelButton_23 have mouse-up handlers only; each sends its own field,
		// which is 0 if never set.
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_18_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_19_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_19_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_19_OnMouseUp() method
	/// </summary>
	public void LevelButton_19_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_19_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_20_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_20_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_20_OnMouseUp() method
	/// </summary>
	public void LevelButton_20_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_20_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_21_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_21_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_21_OnMouseUp() method
	/// </summary>
	public void LevelButton_21_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_21_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_22_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_22_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_22_OnMouseUp() method
	/// </summary>
	public void LevelButton_22_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_22_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**LevelButton_23_OnMouseUp Mouse Up methods:
	
	
	//*Parameter(s) for sending vars in the method:
	
	[HideInInspector]
	public int iLevelButton_23_OnMouseUp_iLevelButton_par0;
	
	
	/// <summary>
	/// LevelButton_23_OnMouseUp() method
	/// </summary>
	public void LevelButton_23_OnMouseUp(GameObject obj)
	{
		
		LevelsMenu script = obj.GetComponent("LevelsMenu") as LevelsMenu;
		
		script.LevelButtonPressed(instance.iLevelButton_23_OnMouseUp_iLevelButton_par0);
		
	}
	
	//**Credits_BackButton Mouse Up methods:
	
	/// <summary>
	/// Credits_BackButton OnMouseUp() method
	/// </summary>
	public void Credits_BackButton_OnMouseUp(GameObject obj)
	{
		
		// Credits back goes through MenuManager.MainMenu, not through MainMenu, the component the
		// main-menu buttons use.
		MenuManager script = obj.GetComponent("MenuManager") as MenuManager;
		
		script.MainMenu();
		
	}
	
	//**MM_Leaderboard_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Leaderboard_Button OnMouseUp() method
	/// </summary>
	public void MM_Leaderboard_Button_OnMouseUp(GameObject obj)
	{
		
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		script.ShowLeaderboard();
		
	}
	
	//**MM_SavedGame_Button Mouse Up methods:
	
	/// <summary>
	/// MM_SavedGame_Button OnMouseUp() method
	/// </summary>
	public void MM_SavedGame_Button_OnMouseUp(GameObject obj)
	{
		
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		script.ShowSavedGames();
		
	}
	
	//**MM_Localization_Button Mouse Up methods:
	
	/// <summary>
	/// MM_Localization_Button OnMouseUp() method
	/// </summary>
	public void MM_Localization_Button_OnMouseUp(GameObject obj)
	{
		
		OptionGUI script = obj.GetComponent("OptionGUI") as OptionGUI;
		
		script.LanguageButtonPressed();
		
	}
	
}
