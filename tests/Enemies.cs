// The match's special elements, every enemy kind, the first level's tutorial and the first-time advices, played in the player's GameLevel.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class EnemiesTests
{
	/// <summary>
	/// Keys of first-time cards and tips that Level marks as already seen, so they don't interrupt
	/// a match.
	/// </summary>
	static readonly string[] s_asSeen = { "NewTowerAvailable_0", "NewTowerAvailable_1", "NewTowerAvailable_6", "PauseTutorial", "FastTutorial", "ComboAdviceShowed" };

	// From Boot to level iLevel's start menu, on a phone with these first-time cards and tips already seen
	static void Level(int iLevel, params string[] asSeen)
	{
		Play.Level(iLevel, Seen(asSeen));
	}

	/// <summary>
	/// GetField finds no private field of a base class. A missing name gives null, and GetValue
	/// then throws a NullReferenceException.
	/// </summary>
	static object Field(object o, string sField)
	{
		return o.GetType().GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	static int Money { get { return StoreManager.Instance.m_oInMatchStore.Money; } }

	static BaseEnemy[] Active(EnemyManager.eEnemyType e)
	{
		return EnemyManager.Instance.GetActiveEnemies().Where(o => o.m_eEnemyType == e && o.IsActive()).ToArray();
	}

	/// <summary>
	/// Degrees around the world origin in the x-y plane, from -180 to 180. A position of (0, 2)
	/// gives 90.
	/// </summary>
	static float Angle(Component o)
	{
		return Mathf.Atan2(o.transform.position.y, o.transform.position.x) * Mathf.Rad2Deg;
	}

	// The first of kind e to walk, skipping the waves before it as the player may
	static BaseEnemy Await(EnemyManager.eEnemyType e)
	{
		InGameGUI oGUI = GameObject.Find("SGUI_Game").GetComponent<InGameGUI>();
		for (float f = 0f; f < 120f && Active(e).Length == 0; f += Host.Frame)
		{
			if (oGUI.SkipIsActive) Do("tap Ingame_SkipToNextWave");
			else UnityHost.Step(Host.Frame);
		}
		return Active(e).First();
	}

	/// <summary>
	/// The ring button is picked by the tower type's number. Callers first earn 1000 so the price
	/// is covered.
	/// </summary>
	static BaseTower Build(string sSlot, TowerXMLManager.eTowerType eType)
	{
		Do("tap " + sSlot, "wait 0.5");
		Host.Tap(RingButton((int)eType));
		Do("wait 0.5");
		return GameObject.Find(sSlot).GetComponent<Slot>().GetSlotTower();
	}

	[Fact]
	public void SpecialElementsComeAsTheLevelSaysEvenAfterATacticalPauseAndOneCaughtPaysItsMoneyOnce()
	{
		Level(2, s_asSeen);
		// The tactical pause is switched on and off before the spawns, and the spawns must still
		// keep their timing.
		Do("tap StartInt_PlayButton", "wait 4", "tap Ingame_PauseButton", "wait 1", "tap Ingame_PauseButton", "wait 1");
		Assert.False(GameManager.Instance.IsInTacticalPause());

		// Level 2's SE_Spawn: three of type 0 within 10 s, from 15 s after the start; the first one caught pays 10
		SpecialElement[] aoSeen = new SpecialElement[0];
		int iMoney = Money, iTouched = 0;
		float fFirst = 0f, fLast = 0f;
		SEManager.Instance.OnSpecialElementTouched += () => iTouched++;
		for (float f = 0f; f < 30f; f += Host.Frame)
		{
			UnityHost.Step(Host.Frame);
			int iSeen = aoSeen.Length;
			// Union adds each element once and keeps those that have gone inactive, so aoSeen
			// holds every element that has appeared.
			aoSeen = aoSeen.Union(UnityEngine.Object.FindObjectsOfType(typeof(SpecialElement)).Cast<SpecialElement>().Where(o => o.bIsActive)).ToArray();
			// fFirst and fLast are measured from the start of this loop, not from the start of the
			// match.
			if (aoSeen.Length > iSeen && iSeen == 0) fFirst = f;
			if (aoSeen.Length > iSeen) fLast = f;
			// Only the first element is tapped, once it alone has appeared. After that, iTouched >
			// 0 skips the tap.
			if (aoSeen.Length != 1 || iTouched > 0) continue;
			Host.Tap(aoSeen[0].gameObject);
			Assert.Equal(1, iTouched);
			Assert.Equal(iMoney + 10, Money);
			Assert.Equal("+10", GameObject.Find("SE_MoneyLabel").GetComponent<sGUILabel>().text);
			Host.Tap(aoSeen[0].gameObject);	// again as it flies off: paid once
			Assert.Equal(iMoney + 10, Money);
		}
		Assert.Equal(3, aoSeen.Length);
		Assert.True(fFirst > 10f && fLast - fFirst < 10f);
		Assert.All(aoSeen, o => Assert.Equal(SEManager.SEType.SE_0, o.m_eType));
		Assert.All(aoSeen, o => Assert.False(o.gameObject.activeSelf));	// run off
		Assert.Null(GameObject.Find("SE_Coin"));
		Assert.Equal(1, iTouched);
	}

	// The slowdown tower's goo burns an armoured enemy a little every frame, whatever its barrier
	[Fact]
	public void TheSlowdownTowersGooBurnsAnArmouredEnemy()
	{
		Level(3, s_asSeen.Concat(new[] { "TS_SLOWDOWN" }).ToArray());	// the owned slowdown tower goes in level 3's extra slot
		// Single throws unless exactly one start-screen tower entry has element type -1.
		Host.Tap(UnityEngine.Object.FindObjectsOfType(typeof(TowerStartGUI)).Cast<TowerStartGUI>().Single(o => o.GetElementType() == -1).gameObject);
		Do("tap StartInterface_TowerSubSelectionButton", "wait 1", "tap StartInt_PlayButton", "wait 4");
		// With spare lives the match cannot be lost while the test waits.
		PlayerBase.Instance.CurrentPlayerLives = 99;
		StoreManager.Instance.m_oInMatchStore.EarnMoney(1000);
		Build("Circle_2/Slot_0", TowerXMLManager.eTowerType.SLOWDOWN);
		RunUntil(() => EnemyManager.Instance.GetActiveEnemies().Any(v => v.IsSlowDownActive()), 30f);
		BaseEnemy o = EnemyManager.Instance.GetActiveEnemies().First(v => v.IsSlowDownActive());
		// A barrier above zero against "Normale" damage makes it armoured, so any life lost below
		// comes from the goo getting past it.
		Assert.True(EnemyManager.Instance.GetEnemyDemageBarrier((int)o.m_eEnemyType, "Normale") > 0f);
		float fLife = o.GetEnemyLife();
		RunUntil(() => o.GetEnemyLife() < fLife, 1f);
	}

	[Theory]
	[InlineData(EnemyManager.eEnemyType.GHOSTBOSS)]
	[InlineData(EnemyManager.eEnemyType.TINYWINGS)]
	[InlineData(EnemyManager.eEnemyType.LEADERINCREASESPEED)]
	[InlineData(EnemyManager.eEnemyType.LEADERINCREASERESISTANCE)]
	[InlineData(EnemyManager.eEnemyType.SPLITBOSS_1)]
	[InlineData(EnemyManager.eEnemyType.GENERATORBOSS)]
	[InlineData(EnemyManager.eEnemyType.MISSTEP)]
	[InlineData(EnemyManager.eEnemyType.DYNAMO)]
	[InlineData(EnemyManager.eEnemyType.PARASOLSTEP)]
	[InlineData(EnemyManager.eEnemyType.INHIBITORBOSS)]
	[InlineData(EnemyManager.eEnemyType.DESTROYERBOSS)]
	public void EachEnemyKindWalksItsWaveAsItsClassSays(EnemyManager.eEnemyType e)
	{
		Level(3, s_asSeen);
		Do("tap StartInt_PlayButton", "wait 1", "tap Advice_Button_YesOk", "wait 4");	// its extra slot left empty
		PlayerBase.Instance.CurrentPlayerLives = 99;
		StoreManager.Instance.m_oInMatchStore.EarnMoney(1000);
		// This comparison depends on the order of eEnemyType. DESTROYERBOSS uses oTower, so it
		// must be declared at or after INHIBITORBOSS or oTower stays null.
		BaseTower oTower = e == EnemyManager.eEnemyType.PARASOLSTEP ? Build("Circle_2/Slot_0", TowerXMLManager.eTowerType.MISSILE)
			: e >= EnemyManager.eEnemyType.INHIBITORBOSS ? Build("Circle_2/Slot_0", TowerXMLManager.eTowerType.BASE) : null;
		BaseEnemy o = Await(e);
		// Lives are read only after the enemy appears, so earlier losses don't count.
		int iLives = PlayerBase.Instance.CurrentPlayerLives;
		switch (e)
		{
			case EnemyManager.eEnemyType.GHOSTBOSS:	// fades away, to come back further along the other ghost path
				Renderer oBody = o.transform.Find("Body").GetComponent<Renderer>();
				// Alpha is compared exactly, so the fade must end exactly on 0, and later on 1.
				RunUntil(() => oBody.material.color.a == 0f, 10f);
				// It vanishes within a degree of the positive x axis.
				Assert.InRange(Angle(o), -1f, 1f);
				float fDistance = o.transform.position.magnitude;
				RunUntil(() => oBody.material.color.a == 1f, 3f);
				Assert.InRange(Angle(o), 35f, 37f);
				// It comes back nearer the centre than where it vanished.
				Assert.True(o.transform.position.magnitude < fDistance);
				break;
			case EnemyManager.eEnemyType.TINYWINGS:	// flies from its spawn point straight over the rings to the monster
				for (float f = 0f; o.IsActive() && !o.IsDead; f += 1f)
				{
					// The cross product with the unit vector at 108° is the distance from that
					// line through the origin. At 2 units out, the 0.1 limit allows about 2.9°.
					Assert.InRange(Vector3.Cross(o.transform.position, Quaternion.Euler(0f, 0f, 108f) * Vector3.right).magnitude, 0f, 0.1f);
					Do("wait 1");
				}
				Assert.True(PlayerBase.Instance.CurrentPlayerLives < iLives);
				break;
			case EnemyManager.eEnemyType.LEADERINCREASESPEED:	// its followers walk half as fast again for a while
				BaseEnemy oFollower = Await(EnemyManager.eEnemyType.HALFSTEP);
				// The cast unboxes, so the field must be a float. It must hit exactly 1.5 and then
				// exactly 1.
				RunUntil(() => (float)Field(oFollower.EnemyMovement, "m_fLeaderSpeedMultiplier") == 1.5f, 10f);
				RunUntil(() => (float)Field(oFollower.EnemyMovement, "m_fLeaderSpeedMultiplier") == 1f, 4f);
				break;
			case EnemyManager.eEnemyType.LEADERINCREASERESISTANCE:	// its followers take half the damage for a while
				BaseEnemy oShielded = Await(EnemyManager.eEnemyType.SHORTSTEP);
				RunUntil(() => (float)Field(oShielded, "m_fDamageMult") < 1f, 10f);
				float fLife = oShielded.GetEnemyLife();
				// The 10 damage must arrive as 5, the halving and nothing else, compared to 3
				// decimal places.
				oShielded.EnemyHitForDamage(10f, true, false, TowerXMLManager.eTowerType.BASE);
				Assert.Equal(fLife - 5f, oShielded.GetEnemyLife(), 3);
				break;
			case EnemyManager.eEnemyType.SPLITBOSS_1:	// killed, splits in two smaller ones that land on opposite sides of the outer ring
				Do("wait 2");
				// The damage is far above its life, so it dies at once.
				o.EnemyHitForDamage(10000f, true, true, TowerXMLManager.eTowerType.BASE);
				Do("wait 3");
				BaseEnemy[] aoHalves = Active(EnemyManager.eEnemyType.SPLITBOSS_2);
				Assert.Equal(2, aoHalves.Length);
				Assert.All(aoHalves, h => Assert.InRange(h.transform.position.magnitude, 2f, 2.5f));
				// The halves are opposite each other when their positions nearly cancel. For
				// example, (2.2, 0) and (-2.2, 0.3) sum to a length of 0.3.
				Assert.True((aoHalves[0].transform.position + aoHalves[1].transform.position).magnitude < 0.5f);
				break;
			case EnemyManager.eEnemyType.GENERATORBOSS:	// stops on its way to bring out the small ones of its vomits
				// Kinds declared at or before PIGDOG count as the small ones. They must appear
				// within 0.5 of the boss.
				RunUntil(() => EnemyManager.Instance.GetActiveEnemies().Any(v => v.m_eEnemyType <= EnemyManager.eEnemyType.PIGDOG
					&& Vector3.Distance(v.transform.position, o.transform.position) < 0.5f), 40f);
				break;
			case EnemyManager.eEnemyType.MISSTEP:	// reaching the monster gives a life
				bool bLifeGiven = false;
				// iLives moves on at every change, so a single +1 step is caught even among losses
				// from other enemies.
				PlayerBase.Instance.OnLivesChanged += () => { bLifeGiven |= PlayerBase.Instance.CurrentPlayerLives == iLives + 1; iLives = PlayerBase.Instance.CurrentPlayerLives; };
				RunUntil(() => !o.IsActive(), 40f);
				Assert.True(bLifeGiven);
				break;
			case EnemyManager.eEnemyType.DYNAMO:	// a zapper's shock shields it from any damage for a while
				Do("wait 0.5");
				float fBefore = o.GetEnemyLife();
				// The zapper's own hit must do no damage either, since life must still equal
				// fBefore after both hits.
				o.EnemyHitForDamage(10f, true, true, TowerXMLManager.eTowerType.ZAPPER);
				o.EnemyHitForDamage(10f, true, true, TowerXMLManager.eTowerType.BASE);
				Assert.True(o.transform.Find("InvincibilityFX").gameObject.activeSelf);
				Assert.Equal(fBefore, o.GetEnemyLife());
				// The shield must be over after 3.5 s, and the next hit must take the full 10.
				Do("wait 3.5");
				o.EnemyHitForDamage(10f, true, true, TowerXMLManager.eTowerType.BASE);
				Assert.False(o.transform.Find("InvincibilityFX").gameObject.activeSelf);
				Assert.Equal(fBefore - 10f, o.GetEnemyLife());
				break;
			case EnemyManager.eEnemyType.PARASOLSTEP:	// stops under its umbrella while the missile tower's missiles come
				AnimationManager oAnim = o.transform.Find("Body").GetComponent<AnimationManager>();
				RunUntil(() => oAnim.GetCurrentAnimName().StartsWith("Umbrella"), 10f);
				Vector3 v3Stopped = o.transform.position;
				// This checks for up to 60 frames, or until the animation leaves Umbrella. Vector3
				// == allows only a squared difference under 1e-10.
				for (int i = 0; i < 60 && oAnim.GetCurrentAnimName().StartsWith("Umbrella"); i++, UnityHost.Step(Host.Frame))
					Assert.Equal(v3Stopped, o.transform.position);
				break;
			case EnemyManager.eEnemyType.INHIBITORBOSS:	// puts a built tower to sleep under its dome
				RunUntil(() => oTower.transform.Find("InhibitDome").gameObject.activeSelf, 15f);
				break;
			case EnemyManager.eEnemyType.DESTROYERBOSS:	// burrows under a tower in its way and destroys it
				RunUntil(() => !oTower.IsActive(), 40f);
				// The tower went inactive while the boss lives, so the tower was destroyed and the
				// boss was not killed.
				Assert.True(o.IsActive());
				break;
		}
	}

	[Fact]
	public void TheFirstLevelTeachesStepByStepAndFirstTimeCardsAndTipsAnswer()
	{
		// No keys are marked seen, so every first-time card shows.
		Level(0);
		Do("tap StartInt_PlayButton", "wait 4");
		InGameTutorial oTutorial = InGameTutorial.Instance;
		AdviceManager oAdvice = GameObject.Find("SGUI_Common").GetComponent<AdviceManager>();
		Assert.Equal(InGameTutorial.eTutorialState.TOWER_CREATION, oTutorial.State);
		// The label must match the localized text from the tutorial sheet exactly.
		Assert.Equal(Language.Get("TUT_BUILD_TOW", GameManager.sk_sTUTADV_SHEET), GameObject.Find("Tutorial_Label").GetComponent<sGUILabel>().text);

		// The first tower's card: its upgrade tabs show each upgrade's price; OK closes it for good
		Assert.Equal(AdviceManager.AdviceType.NEW_TOWER, oAdvice.GetAdviceType());
		Assert.Equal("70", GameObject.Find("TowerPriceLabel").GetComponent<sGUILabel>().text);
		Do("tap Advice_Tower_UpgradeButton_2", "wait 0.5");
		// Tab 2 shows 90, against the first tab's 70. The prices are compared as label text.
		Assert.Equal("90", GameObject.Find("TowerPriceLabel").GetComponent<sGUILabel>().text);
		Do("tap Advice_Button_Confirm", "wait 1");
		Assert.Null(GameObject.Find("Advice_Base"));
		// OK stores this key, so the card never shows again.
		Assert.Equal(1, PlayerPrefs.GetInt("NewTowerAvailable_0"));

		Do("tap Slot_1", "wait 0.5", "tap Ingame_TowerSelectionButton", "wait 1");
		Assert.Equal(InGameTutorial.eTutorialState.TRANSITION, oTutorial.State);
		Assert.False(oTutorial.IsTutorialInterfaceActive());

		// The first enemy's button: its card pauses the match until OK
		RunUntil(() => GameObject.Find("Ingame_NewEnemy") != null && GameObject.Find("Ingame_NewEnemy").GetComponent<Collider>().enabled, 20f);
		Do("tap Ingame_NewEnemy", "wait 1");
		Assert.Equal(AdviceManager.AdviceType.NEW_ENEMY, oAdvice.GetAdviceType());
		// The match stays paused while the card is open.
		Assert.True(GameManager.Instance.IsPaused());
		Do("tap Advice_NewEnemy_Button_Confirm", "wait 1");
		Assert.Null(GameObject.Find("Advice_Base"));
		Assert.False(GameManager.Instance.IsPaused());

		// Two enemies down, upgrade the tower; some seconds on, turn the ring
		RunUntil(() => oTutorial.State == InGameTutorial.eTutorialState.TOWER_UPGRADE, 60f);
		Do("tap Slot_1", "wait 0.5");
		Host.Tap(RingButton(999));
		Assert.Equal(0, GameObject.Find("Slot_1").GetComponent<Slot>().GetSlotTower().CurrentUpgrade);
		RunUntil(() => oTutorial.State == InGameTutorial.eTutorialState.CIRCLE_ROTATE, 20f);
		Do("drag Circle_1 -62 35", "wait 1");	// a quarter turn
		Assert.Equal(InGameTutorial.eTutorialState.TRANSITION, oTutorial.State);

		// The third wave brings the second tower's step; Skip ends it, and the removal step after it never comes
		RunUntil(() => oTutorial.State == InGameTutorial.eTutorialState.TOWER_SECOND_CREATION, 60f);
		Assert.True(oTutorial.IsTutorialInterfaceActive());
		Do("tap Tutorial_SkipButton", "wait 1");
		Assert.Equal(InGameTutorial.eTutorialState.NONE, oTutorial.State);
		Assert.False(oTutorial.IsTutorialInterfaceActive());
		// The test waits past wave 3 and one more second, so a removal step would have had time to
		// start.
		RunUntil(() => SpawnManager.Instance.GetLastWave() == 3, 60f);
		Do("wait 1");
		Assert.Equal(InGameTutorial.eTutorialState.NONE, oTutorial.State);

		// The first tactical pause (level 1 has the button) explains itself first; OK starts it
		Level(1, "NewTowerAvailable_0");
		Do("tap StartInt_PlayButton", "wait 4", "tap Ingame_PauseButton", "wait 1");
		Assert.Equal(AdviceManager.AdviceType.CONFIRM, GameObject.Find("SGUI_Common").GetComponent<AdviceManager>().GetAdviceType());
		Assert.Equal(Language.Get("TUT_TACTICAL_PAUSE_TITLE", GameManager.sk_sTUTADV_SHEET), GameObject.Find("Advice_Title").GetComponent<sGUILabel>().text);
		Do("tap Advice_Button_Confirm", "wait 1");
		Assert.True(GameManager.Instance.IsInTacticalPause());
		// OK stores this key, so the explanation shows only the first time.
		Assert.Equal(1, PlayerPrefs.GetInt("PauseTutorial"));

		// Level 1's skip step: the hand that points at the skip button lets it take the tap, which calls the next wave
		Do("tap Ingame_PauseButton", "wait 1");
		RunUntil(() => InGameTutorial.Instance.State == InGameTutorial.eTutorialState.SKIP_WAVE, 30f);
		Do("wait 1.5", "tap Ingame_SkipToNextWave", "wait 1");
		Assert.Equal(InGameTutorial.eTutorialState.NONE, InGameTutorial.Instance.State);
		// After the skip, the label shows wave 2 of 3.
		Assert.Equal("2/3", GameObject.Find("Ingame_WaveLabel").GetComponent<sGUILabel>().text);
	}
}
