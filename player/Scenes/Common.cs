// The pieces that MenuLevel and GameLevel both hold, one builder each: the GUI camera, LevelLoader, SoundManager, the StoreManager
// with its stores, the PowerUpManager, the MenuManager shell and "SGUI_Common" (the advices and the wiki).
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public const int SliceLayer = 13;	// The layer MenuSliceManager picks its wheels on

	public static Camera GUICamera()
	{
		return Cam("Pfb_GUICamera", "GUICamera", 1 << GUILayer | 1 << SliceLayer, 1f);
	}

	public static LevelLoader Loader()
	{
		return Add<LevelLoader>(Obj("LevelLoader"));
	}

	public static SoundManager Sound()
	{
		GameObject o = Obj("SoundManager");
		return Add<SoundManager>(o, "m_sndGenericAudioPlayer", Add<AudioSource>(o));
	}

	// The stores on "StoreManager"; the fuel counter, hidden until a screen shows it, is a button of SGUI_Common.
	public static StoreManager Store(GameObject oCommon)
	{
		GameObject o = Obj("StoreManager"), oFuel = Btn("StoreInterface_FuelButton", oCommon, 7.5f, 4.2f, "StoreManager");
		Add<MainStore>(o, "m_oFuelButton", oFuel, "m_oFuelLabel", Label("FuelLabel", oFuel));
		oFuel.SetActive(false);
		Add<TowerStore>(o);
		Add<PowerUpStore>(o);
		Add<InMatchStore>(o);
		return Add<StoreManager>(o);
	}

	// The power-ups with their names and fuel prices, indexed by ePowerUpType; without the scene's own power-up scripts, plain BasePowerUps.
	public static PowerUpManager PowerUps(params BasePowerUp[] aoPowerUps)
	{
		GameObject o = Obj("PowerUpManager");
		int[] aiPrices = { 300, 150, 200, 250, 150, 200 };
		PowerUpManager.PowerUp[] aoEntries = new PowerUpManager.PowerUp[aiPrices.Length];
		for (int i = 0; i < aoEntries.Length; i++)
		{
			BasePowerUp oPowerUp = i < aoPowerUps.Length ? aoPowerUps[i] : Obj("PowerUp_" + i, o).AddComponent<BasePowerUp>();
			Set(oPowerUp, "m_ePowerUpType", (PowerUpManager.ePowerUpType)i);
			aoEntries[i] = new PowerUpManager.PowerUp { m_oPowerUp = oPowerUp, m_oNamePU = "PU_NAME_" + i, m_oDescriptionPU = "PU_DESC_" + i, m_iPrice = aiPrices[i] };
		}
		return Add<PowerUpManager>(o, "m_aoPowerUps", aoEntries);
	}

	// The MenuManager with what both scenes give it: the store, the wiki and the advices; each scene adds its own screens.
	public static MenuManager Menu(GameObject oCommon, StoreManager oStore)
	{
		return Add<MenuManager>(Obj("MenuManager"), "m_oStore", oStore, "m_oWikiMenu", oCommon.GetComponent<Wiki>(), "m_oAdviceManager", oCommon.GetComponent<AdviceManager>());
	}

	// SGUI_Common: an sGUIRoot whose Actions_Common gets the taps of the advices and of the wiki, with AdviceManager and Wiki beside it.
	public static GameObject Common()
	{
		GameObject o = Obj("SGUI_Common");
		o.layer = GUILayer;
		Add<sGUIRoot>(o);
		Actions_Common oActions = Add<Actions_Common>(o);
		for (int i = 0; i < 4; i++) Set(oActions, "iAdvice_Tower_UpgradeButton_" + i + "_OnMouseDown_iTowerUpgrade_par0", i);
		for (int i = 1; i <= 3; i++) Set(oActions, "iAdvice_StoreFuelButton_" + i + "_OnMouseUp_iPack_par0", i - 1);
		Advices(o);
		WikiGUI(o);
		return o;
	}

	// AdviceManager: an AdviceInfo for each type, all sharing the title, subtitle, message and picture; each type's own objects beside them.
	static void Advices(GameObject oCommon)
	{
		GameObject oBase = Obj("Advice_Base", oCommon, 0f, 0f, -2f);
		Add<MeshRenderer>(oBase);
		Add<BoxCollider>(oBase, "size", new Vector3(18f, 10f, 0f));	// The whole screen, at the card's plane: behind the fronts of its buttons
		AdviceManager oAdvice = Add<AdviceManager>(oCommon, "m_oAdviceBase", oBase);
		string[,] asBkgs = { { "Bkg", "" }, { "FuelBkg", "" }, { "NewBkg", "" }, { "PowerUpBkg", "_Wiki_PowerUp" }, { "WikiBkg", "_Wiki" } };
		// Their clips last half a second: a service's answer comes 1 s after the request (PlayGameServicesAndroid.WaitBeforeCall), once the wait popup is in
		for (int i = 0; i < asBkgs.GetLength(0); i++)
		{
			Animation oPopUp = Anim(Obj("Advice" + asBkgs[i, 0], oBase), "GUI_AD_PopUp_In" + asBkgs[i, 1], "GUI_AD_PopUp_Out" + asBkgs[i, 1]);
			foreach (AnimationState o in oPopUp) oPopUp.GetClip(o.name).length = 0.5f;
			Set(oAdvice, "m_oAdvice" + asBkgs[i, 0], oPopUp.gameObject);
		}

		sGUILabel oTitle = Label("Advice_Title", oBase), oSubTitle = Label("Advice_SubTitle", oBase), oMessage = Label("Advice_Message", oBase);
		sGUIImage oImage = Add<sGUIImage>(Obj("Advice_Image", oBase));
		Add<TPSprite>(oImage.gameObject);
		GameObject oYes = Btn("Advice_Button_YesOk", oBase, 3f, -4.3f, "SGUI_Common"), oNo = Btn("Advice_Button_NoCancel", oBase, -3f, -4.3f, "SGUI_Common");
		GameObject oOk = Btn("Advice_Button_Confirm", oBase, 0f, -4.4f, "SGUI_Common"), oNewEnemyOk = Btn("Advice_NewEnemy_Button_Confirm", oBase, 0f, -4.4f, "SGUI_Common");
		GameObject oPrice = Group(oAdvice, "Advice_Price", oBase, "m_oPriceLabel");

		GameObject oPlusMinus = Group(oAdvice, "Advice_PlusMinus", oBase, "m_oQuantityLabel");
		Set(oAdvice, "m_oPlusButton", Anim(Btn("Advice_Button_Plus", oPlusMinus, 1.5f, -1f, "SGUI_Common"), "GUI_Button_Up").gameObject);
		Set(oAdvice, "m_oMinusButton", Anim(Btn("Advice_Button_Minus", oPlusMinus, -1.5f, -1f, "SGUI_Common"), "GUI_Button_Up").gameObject);

		GameObject oFuelStore = Group(oAdvice, "Advice_FuelStore", oBase, "m_oStorePack0Label", "m_oStorePack1Label", "m_oStorePack2Label");
		Set(oAdvice, "m_aoAdviceButtons", Enumerable.Range(1, 3).Select(i => Btn("Advice_StoreFuelButton_" + i, oFuelStore, 3f * i - 6f, -1f, "StoreManager")).ToArray());
		GameObject oFuelBack = Anim(Btn("Advice_BuyBackButton", oBase, -7.5f, -4.2f, "StoreManager"), "GUI_Button_In", "GUI_Button_Out").gameObject;
		Set(oAdvice, "m_oAdviceBackButton", oFuelBack);

		GameObject oEnemy = Group(oAdvice, "Advice_Enemy", oBase, "m_oTypeTitleLabel", "m_oEnergyTitleLabel", "m_oBarrierTitleLabel", "m_oSpeedTitleLabel",
			"m_oDamageTitleLabel", "m_oSuggestedTowersLabel", "m_oTypeLabel", "m_oEnergyLabel", "m_oDamageLabel");
		Set(oAdvice, "m_oInfiniteDamage", Add<sGUIImage>(Obj("InfiniteDamage", oEnemy)));
		Set(oAdvice, "m_oBarrier", Obj("Barrier", oEnemy));
		Set(oAdvice, "m_oSpeed", Obj("Speed", oEnemy));

		GameObject oTower = Group(oAdvice, "Advice_Tower", oBase, "m_oTowerDamageTitleLabel", "m_oTowerPriceTitleLabel", "m_oTowerFrequencyTitleLabel",
			"m_oTowerRangeTitleLabel", "m_oTowerPriceLabel", "m_oTowerDamage");
		Set(oAdvice, "m_oSelectionSign", Obj("SelectionSign", oTower));
		Set(oAdvice, "m_oTowerFrequency", Obj("TowerFrequency", oTower));
		Set(oAdvice, "m_oTowerRadius", Obj("TowerRadius", oTower));
		// The upgrade tabs: a button playing Tow_* around the sprite of each upgrade
		Set(oAdvice, "m_oTowerUpgradeButtons", Enumerable.Range(0, 4).Select(i => Add<TPSprite>(Obj("Sprite", Anim(Btn("Advice_Tower_UpgradeButton_" + i,
			oTower, 4.5f + i, -4.3f, "SGUI_Common"), "Tow_Down", "Tow_Up", "Tow_idle").gameObject))).ToArray());

		GameObject oPowerUp = Group(oAdvice, "Advice_PowerUp", oBase, "m_oPUCostTitleLabel", "m_oPUNumLabel");
		Btn("Advice_PU_Buy", oPowerUp, 7.5f, -2.5f, "StoreManager");

		GameObject oSub = oSubTitle.gameObject, oImg = oImage.gameObject;
		AdviceManager.AdviceInfo Info(AdviceManager.AdviceType eType, params GameObject[] aoObjects)
		{
			return new AdviceManager.AdviceInfo { m_eAdviceType = eType, m_aoAdviceObjects = new[] { oTitle.gameObject, oMessage.gameObject }.Concat(aoObjects).ToArray(),
				m_oTitleLabel = oTitle, m_oSubTitleLabel = oSubTitle, m_oMessageLabel = oMessage, m_oCustomImage = oImage };
		}
		Set(oAdvice, "m_aoAdvicesInfo", new[] {
			Info(AdviceManager.AdviceType.YES_NO, oYes, oNo),
			Info(AdviceManager.AdviceType.CONFIRM, oOk),
			Info(AdviceManager.AdviceType.WAIT),
			Info(AdviceManager.AdviceType.PLUS_MINUS, oImg, oPlusMinus, oPrice, oYes, oNo),
			Info(AdviceManager.AdviceType.CONGRATULATION, oSub, oImg, oOk),
			Info(AdviceManager.AdviceType.FUEL_STORE, oFuelStore, oFuelBack),
			Info(AdviceManager.AdviceType.TOWER_STORE, oImg, oPrice, oYes, oNo),
			Info(AdviceManager.AdviceType.NEW_ENEMY, oImg, oEnemy, oNewEnemyOk),
			Info(AdviceManager.AdviceType.NEW_TOWER, oImg, oTower, oOk),
			Info(AdviceManager.AdviceType.POWERUP, oSub, oImg, oPowerUp),
			Info(AdviceManager.AdviceType.COMBO, oImg, oOk),
			Info(AdviceManager.AdviceType.TOWER_WIKI, oImg, oTower),
			Info(AdviceManager.AdviceType.ENEMY_WIKI, oImg, oEnemy) });
	}

	// The wiki: a wheel of tower and power-up buttons (inner ring) and enemy buttons (outer ring), each with its WikiData; its horns and
	// cave background are on SGUI_Common too. The enemies' figures are EnemyData_J's, as the scene copied them.
	static void WikiGUI(GameObject oCommon)
	{
		GameObject oGUI = Obj("WikiGUI", oCommon), oWheel = Obj("WikiWheel", oGUI);
		Anim(oWheel, "GUI_LM_In", "GUI_LM_Out");

		Wiki.TowerWiki[] aoTowers = new Wiki.TowerWiki[(int)TowerXMLManager.eTowerType.COUNT];
		for (int i = 0; i < aoTowers.Length; i++)
		{
			GameObject o = WikiButton("WikiTowerButton_" + i, oWheel, 2f, i / 15f, i, 5 * i);	// frames 5i+2..5i+4: its upgrades
			aoTowers[i] = new Wiki.TowerWiki { m_eTowerType = (TowerXMLManager.eTowerType)i, m_sTowerName = "TOWER_NAME_" + i, m_sTowerDescription = "TOWER_DESC_" + i,
				m_iObloTexture = i, m_oButtonSprite = o.GetComponent<TPSprite>(), m_oButtonWikiData = o.GetComponent<WikiData>(), m_afUpgradeImageScale = new float[0] };
		}

		Wiki.PowerUpWiki[] aoPowerUps = new Wiki.PowerUpWiki[(int)PowerUpManager.ePowerUpType.COUNT];
		for (int i = 0; i < aoPowerUps.Length; i++)
		{
			GameObject o = WikiButton("Wiki_PowerUp_" + i, oWheel, 2f, (aoTowers.Length + i) / 15f, i, 2 * i);
			aoPowerUps[i] = new Wiki.PowerUpWiki { m_sPowerUpName = "PU_NAME_" + i, m_sPowerUpDescription = "PU_DESC_" + i, m_iPowerUpTexture = i,
				m_ePUType = (PowerUpManager.ePowerUpType)i, m_oButtonSprite = o.GetComponent<TPSprite>(), m_oButtonWikiData = o.GetComponent<WikiData>() };
		}

		// One button per eEnemyType (its index k names it), but the split boss's pieces (SPLITBOSS_2..4): 23 buttons
		const string ksKinds = "GGGGGGFFBBBBBLLBGGFFGGBGBB";	// Ground, Flying, Leader or Boss, by eEnemyType
		ArrayList aoData = (ArrayList)((Hashtable)((Hashtable)MiniJSON.jsonDecode(((TextAsset)Resources.Load("EnemyData_J")).text))["Enemies"])["Enemy"];
		Wiki.EnemyWiki[] aoEnemies = new Wiki.EnemyWiki[aoData.Count - 3];
		for (int k = 0, i = 0; k < aoData.Count; k++)
		{
			if (k >= 9 && k <= 11) continue;
			Hashtable hEnemy = (Hashtable)aoData[k], hStage = (Hashtable)((ArrayList)hEnemy["Stage"])[0];
			int iID = int.Parse((string)hEnemy["-id"]);
			GameObject o = WikiButton("WikiEnemyButton_" + i, oWheel, 3.5f, i / 23f, iID, 2 * i);
			aoEnemies[i++] = new Wiki.EnemyWiki { m_iEnemyID = iID, m_sEnemyName = "ENEMY_NAME_" + k, m_sEnemyDescription = "ENEMY_DESC_" + k,
				m_sEnemyType = "ENEMY_TYPE_" + new[] { "GROUND", "FLYING", "LEADER", "BOSS" }["GFLB".IndexOf(ksKinds[k])],
				m_iEnemyEnergy = int.Parse((string)hStage["-lifePoint"]), m_iEnemyDamage = int.Parse((string)hStage["-livesDamage"]),
				m_fEnemyBarrier = float.Parse((string)hStage["-barrier"] ?? "0", CultureInfo.InvariantCulture), m_fEnemySpeed = float.Parse((string)hStage["-speed"], CultureInfo.InvariantCulture),
				m_iEnemyImage = k, m_oButtonSprite = o.GetComponent<TPSprite>(), m_oButtonWikiData = o.GetComponent<WikiData>(), m_aiSuggestedTowersImageID = new int[0] };
		}

		GameObject oIceBeans = Obj("IceBeansBuy", oWheel), oLaserBeans = Obj("LaserBeansBuy", oWheel);
		oIceBeans.SetActive(false);
		oLaserBeans.SetActive(false);
		Wheel(oWheel, 8f);

		GameObject oCaves = Obj("BackgroundCave", oCommon), oCave = Obj("Cave_0", oCaves);
		Add<MeshRenderer>(oCave);
		Anim(oCave, "Cave_Rotation_00");
		Add<Wiki>(oCommon, "m_oSliceManager", Add<WikiMenuSliceManager>(oWheel), "m_aoTowersWiki", aoTowers, "m_oIceBeansBuy", oIceBeans, "m_oLaserBeansBuy", oLaserBeans,
			"m_aoEnemiesWiki", aoEnemies, "m_aoPowerUpWiki", aoPowerUps, "m_oWikiGUI", oGUI, "m_oWikiWheel", oWheel,
			"m_oWikiBack", Btn("Wiki_BacKButton", oGUI, -7.5f, -4.2f, "SGUI_Common"), "m_oBackgroundCave", Add<BackgroundCave>(oCommon, "m_oBackgroundCave", oCaves),
			"m_oHorns", Add<Horns>(oCommon, "m_oHornsImage", Anim(Obj("Horns", oCommon), "Horns_MM_In", "Horns_MM_Out", "Horns_MM_Idle").gameObject));
	}

	static GameObject WikiButton(string sName, GameObject oWheel, float fRadius, float fTurn, int iID, int iFrame)
	{
		GameObject o = Ring(sName, oWheel, fRadius, fTurn, "SGUI_Common");
		Add<TPSprite>(o);
		Add<WikiData>(o, "m_iElemendID", iID, "m_iAvailableTextureID", iFrame, "m_iLockedTextureID", iFrame + 1);
		return o;
	}

	#region Builders' helpers

	// A button whose messages reach the scripts of sTarget.
	static GameObject Btn(string sName, GameObject oParent, float x, float y, string sTarget)
	{
		return Target(Button(sName, oParent, x, y), sTarget).gameObject;
	}

	// A small button on a wheel's ring, fTurn of the way round.
	static GameObject Ring(string sName, GameObject oWheel, float fRadius, float fTurn, string sTarget)
	{
		float fAngle = fTurn * 2f * Mathf.PI;
		GameObject o = Btn(sName, oWheel, fRadius * Mathf.Cos(fAngle), fRadius * Mathf.Sin(fAngle), sTarget);
		o.transform.localScale = Vector3.one * 0.5f;
		return o;
	}

	// What a MenuSliceManager turns: a wide collider on its layer.
	static void Wheel(GameObject oWheel, float fSize)
	{
		oWheel.layer = SliceLayer;
		Add<BoxCollider>(oWheel, "size", new Vector3(fSize, fSize, 1f));
	}

	static sGUILabel Label(string sName, GameObject oParent)
	{
		return Add<sGUILabel>(Obj(sName, oParent));
	}

	// An advice type's own labels, each named after the AdviceManager field it fills.
	static GameObject Group(AdviceManager oAdvice, string sName, GameObject oParent, params string[] asLabels)
	{
		GameObject oGroup = Obj(sName, oParent);
		foreach (string s in asLabels) Set(oAdvice, s, Label(s.Substring(3), oGroup));
		return oGroup;
	}

	#endregion
}
