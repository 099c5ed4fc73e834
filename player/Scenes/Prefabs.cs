// The prefabs that the game scene loads with Resources.Load, built as the prefab files held them: "Towers/<name>" (towers,
// their projectiles and barriers), "Enemies/<name>", "SpecialElements/<name>", "InGameCoin" and the level backgrounds "Bkg/<name>".
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the game scene's prefabs in code and registers a builder for each with UnityHost
	/// under the resource path it is loaded by. RegisterPrefabs walks the lookup tables and enum
	/// values and hands each entry to a builder: Tower and ProjectilePrefab, Barrier, Enemy (whose
	/// script and extra animations come from EnemyScript), SpecialElementPrefab, InGameCoinPrefab,
	/// and GameLevel's Background. The builders share the helpers at the end: Comp attaches a
	/// script type chosen at runtime and fills its fields, Drawn makes a rendered object, and
	/// FrameAnims adds sprite animations. CoinLayer and SELayer are the layers the coin and special
	/// elements are put on; SEManager's hit mask in GameLevel is built from SELayer.
	/// </summary>
	public const int CoinLayer = 12, SELayer = 14;

	// By TowerXMLManager.eTowerType: the tower's prefab and script, and the projectile it pools (none for radiant, laser and zapper)
	static readonly string[] s_asTowers = { "Tower_Base", "Tower_Power", "Tower_Slowdown", "Tower_Ice", "Tower_Radiant", "Tower_Oil", "Tower_Missile", "Tower_Laser", "Tower_Zapper" };
	/// <summary>
	/// Parallel to s_asTowers and indexed the same way. Base and Power share BaseTower and differ
	/// only in the projectile they pool.
	/// </summary>
	static readonly Type[] s_atTowers = { typeof(BaseTower), typeof(BaseTower), typeof(SlowdownTower), typeof(IceTower), typeof(RadianTower), typeof(OilTower), typeof(MissileTower), typeof(LaserTower), typeof(ZapperTower) };
	/// <summary>
	/// A null entry registers no projectile prefab and leaves the tower's m_sProjectilePrefab
	/// empty.
	/// </summary>
	static readonly Type[] s_atProjectiles = { typeof(Projectile), typeof(PowerProjectile), typeof(SlowdownProjectile), typeof(StopProjectile), null, typeof(ContinuosDamageProjectile), typeof(MissileProjectile), null, null };
	static readonly string[] s_asBarriers = { "Barrier_Laser", "Barrier_Ice" };	// by BarrierManager.eBarrierType

	static void RegisterPrefabs()
	{
		for (int i = 0; i < s_asTowers.Length; i++)
		{
			// Copied into a fresh local so that each lambda keeps its own index; the for variable
			// is shared by all iterations, and every lambda would otherwise see s_asTowers.Length
			// when it runs.
			int t = i;
			UnityHost.RegisterPrefab("Towers/" + s_asTowers[t], () => Tower((TowerXMLManager.eTowerType)t));
			// Registered as "Towers/Proj_<type name>", the same "Proj_<type name>" that Tower
			// writes into m_sProjectilePrefab.
			if (s_atProjectiles[t] != null) UnityHost.RegisterPrefab("Towers/Proj_" + s_atProjectiles[t].Name, () => ProjectilePrefab(s_atProjectiles[t]));
		}
		// The barrier's name comes from s_asBarriers by eBarrierType, and the fourth argument
		// names the field that gets the multiplier array, so the laser and ice barriers differ
		// only in script and field.
		UnityHost.RegisterPrefab("Towers/" + s_asBarriers[0], () => Barrier(typeof(LaserBarrier), BarrierManager.eBarrierType.LASER, "m_afDamageMult"));
		UnityHost.RegisterPrefab("Towers/" + s_asBarriers[1], () => Barrier(typeof(IceBarrier), BarrierManager.eBarrierType.ICE, "m_fIceSlowMultiplier"));
		foreach (EnemyManager.eEnemyType e in Enum.GetValues(typeof(EnemyManager.eEnemyType)))
		{
			// COUNT marks the end of the enum and is not an enemy, so it gets no prefab. Each
			// foreach iteration has its own e, so every lambda builds its own type.
			if (e != EnemyManager.eEnemyType.COUNT) UnityHost.RegisterPrefab("Enemies/Enm_" + e, () => Enemy(e));
		}
		// Stops before COUNT, so every real SEType gets a "SpecialElements/<type>" prefab.
		for (int i = 0; i < (int)SEManager.SEType.COUNT; i++)
		{
			SEManager.SEType e = (SEManager.SEType)i;
			UnityHost.RegisterPrefab("SpecialElements/" + e, () => SpecialElementPrefab(e));
		}
		UnityHost.RegisterPrefab("InGameCoin", InGameCoinPrefab);
		// An asset rather than a prefab, because GameManager is given this path as a string and
		// loads the clip itself.
		UnityHost.RegisterAsset("Sounds/Ubaldo_LastHit", Snd("Ubaldo_LastHit"));	// GameManager's m_sPlayerLastHit
		// Background(n) builds n rings, so entries 0 and 1 of s_asBackgrounds are the one-ring and
		// two-ring backgrounds.
		UnityHost.RegisterPrefab("Bkg/" + s_asBackgrounds[0], () => Background(1));
		UnityHost.RegisterPrefab("Bkg/" + s_asBackgrounds[1], () => Background(2));
	}

	#region Towers

	static GameObject Tower(TowerXMLManager.eTowerType e)
	{
		// The root takes the tower's name from s_asTowers, the same name it is registered under.
		GameObject o = Obj(s_asTowers[(int)e]);
		GameObject oMesh = Obj("Mesh", o);
		Anim(oMesh, "Destroyed");
		Add<AnimationManager>(Obj("Anim", oMesh));
		// The script type comes from s_atTowers. Every tower gets the crack, dome, base and sound
		// fields, and the switch below adds the fields only some kinds have.
		Component c = Comp(o, s_atTowers[(int)e], "eTowerType", e, "m_sProjectilePrefab", s_atProjectiles[(int)e] != null ? "Proj_" + s_atProjectiles[(int)e].Name : "",
			"m_oCrackImage", Drawn("Crack", o), "m_oCrackImageRear", Drawn("CrackRear", o), "m_oInhibitDome", Drawn("InhibitDome", o), "m_oTowerBase", Obj("Base", o),
			"m_aoW2CrackInhibitTexturesFront", Textures("InhibitDome_", 4), "ma_sndTowerShot", new[] { Snd("TowerShot") },
			"m_sndTowerUpgrade", Snd("TowerUpgrade"), "m_sndTowerUpgradeSignal", Snd("TowerUpgradeSignal"));
		switch (e)
		{
			case TowerXMLManager.eTowerType.STOP:
				SetFields(c, "m_eBarrierType", BarrierManager.eBarrierType.ICE);
				break;
			case TowerXMLManager.eTowerType.LASER:
				GameObject oBeam = Drawn("LaserBeam", o);
				Add<LaserBeam>(oBeam);
				SetFields(c, "m_oLaserBeam", oBeam, "m_oLaserTime", 0.3f, "m_eBarrierType", BarrierManager.eBarrierType.LASER, "m_atexLaserBeam", Textures("LaserBeam_", 4));
				break;
			case TowerXMLManager.eTowerType.RADIANT:
				GameObject oRotator = Obj("Rotator", o);
				GameObject oWave = Drawn("RadiantWave", oRotator);
				Add<MeshFilter>(oWave, "sharedMesh", PlaneMesh());
				SetFields(c, "m_oParentRotator", oRotator, "m_oRadianAttackMesh", oWave, "m_fWaveRotSpeed", 90f);
				break;
			case TowerXMLManager.eTowerType.ZAPPER:
				// Six light rays, each with its own AnimationManager, and four start points
				// stacked upward: y = 0.1, 0.15, 0.2, 0.25.
				GameObject[] aoRays = new GameObject[6], aoStarts = new GameObject[4];
				for (int i = 0; i < aoRays.Length; i++) Add<AnimationManager>(aoRays[i] = Drawn("LightRay_" + i, o));
				for (int i = 0; i < aoStarts.Length; i++) aoStarts[i] = Obj("RayStart_" + i, o, 0f, 0.1f + 0.05f * i);
				SetFields(c, "m_aoLightRays", aoRays, "m_aoLightRayStartingPosition", aoStarts, "m_fShockAnimDuration", 0.3f);
				break;
		}
		return o;
	}

	static GameObject ProjectilePrefab(Type t)
	{
		GameObject o = Drawn("Proj_" + t.Name);
		Component c = o.AddComponent(t);
		// The damage ratio curve falls from 1 at key 0 to 0 at key 1.
		if (t == typeof(MissileProjectile)) SetFields(c, "m_oRatioDamage", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)), "m_oMissileHitAudio", Snd("MissileHit"));
		if (t == typeof(ContinuosDamageProjectile)) SetFields(c, "m_fAdvanceDistance", 0.3f);
		return o;
	}

	// A mesh quad stretched between two linked towers; its multipliers by the lower upgrade of the two (+1)
	static GameObject Barrier(Type t, BarrierManager.eBarrierType e, string sMultipliers)
	{
		GameObject o = Drawn(s_asBarriers[(int)e]);
		Add<MeshFilter>(o, "sharedMesh", PlaneMesh());
		// Five multipliers, from 1 in steps of 0.25: 1, 1.25, 1.5, 1.75, 2.
		Comp(o, t, "m_eBarrierType", e, sMultipliers, new[] { 1f, 1.25f, 1.5f, 1.75f, 2f });
		return o;
	}

	#endregion

	#region Enemies

	// The script of each enemy kind (BaseEnemy for the plain walkers) and the frame animations it plays beside Walk, Shake and Death
	static Type EnemyScript(EnemyManager.eEnemyType e, out string[] asAnims)
	{
		// Set to empty first, so the kinds that return without naming animations, the flying ones
		// and the default, add no frame animations beyond the shared ones.
		asAnims = new string[0];
		switch (e)
		{
			case EnemyManager.eEnemyType.TINYWINGS: case EnemyManager.eEnemyType.ANGRYBIRD:
			case EnemyManager.eEnemyType.MOSQUITO: case EnemyManager.eEnemyType.TIGERMOSQUITO: return typeof(FlyingEnemy);
			case EnemyManager.eEnemyType.SPLITBOSS_1: case EnemyManager.eEnemyType.SPLITBOSS_2:
			// All four split sizes share SplitEnemy and the "Split" animation; Enemy gives them
			// the same split fields.
			case EnemyManager.eEnemyType.SPLITBOSS_3: case EnemyManager.eEnemyType.SPLITBOSS_4: asAnims = new[] { "Split" }; return typeof(SplitEnemy);
			case EnemyManager.eEnemyType.GHOSTBOSS: asAnims = new[] { "Appear" }; return typeof(DisappearEnemy);
			case EnemyManager.eEnemyType.LEADERINCREASESPEED: asAnims = new[] { "Effect" }; return typeof(LeaderSpeedEnemy);
			case EnemyManager.eEnemyType.LEADERINCREASERESISTANCE: asAnims = new[] { "Effect" }; return typeof(LeaderResistanceEnemy);
			case EnemyManager.eEnemyType.GENERATORBOSS: asAnims = new[] { "Generate" }; return typeof(ShellGenerator);
			case EnemyManager.eEnemyType.MISSTEP: return typeof(MissStepEnemy);
			case EnemyManager.eEnemyType.DYNAMO: asAnims = new[] { "Special" }; return typeof(Dynamo);
			case EnemyManager.eEnemyType.INHIBITORBOSS: asAnims = new[] { "Inhibit" }; return typeof(InhibitorBoss);
			case EnemyManager.eEnemyType.PARASOLSTEP: asAnims = new[] { "UmbrellaOpen", "UmbrellaLoop", "UmbrellaClose" }; return typeof(ParasolStep);
			case EnemyManager.eEnemyType.DESTROYERBOSS: asAnims = new[] { "MoleDown", "MoleUp" }; return typeof(DestroyerBoss);
		}
		return typeof(BaseEnemy);
	}

	static GameObject Enemy(EnemyManager.eEnemyType e)
	{
		string[] asAnims;
		Type t = EnemyScript(e, out asAnims);
		GameObject o = Obj("Enm_" + e);
		GameObject oBody = Drawn("Body", o);
		// The shared animations come first. The second call finds the MeshFilter already there and
		// only adds the kind's own animations, which may be none.
		FrameAnims(oBody, "Walk", "Walk_F", "Walk_B", "Shake", "Death");
		FrameAnims(oBody, asAnims);
		GameObject oLabel = Drawn("MoneyLabel", o, 0f, 0.3f);
		// Battle cry and death clips are named after the type, for example "Battlecry_GHOSTBOSS".
		Component c = Comp(o, t, "m_eEnemyType", e, "m_oGreenLifeBar", Drawn("LifeBarGreen", o, 0f, 0.2f), "m_oRedLifeBar", Drawn("LifeBarRed", o, 0f, 0.2f),
			"m_oMovementLogicObj", Obj("Movement", o), "m_oProjectileTarget", Obj("ProjectileTarget", o, 0f, 0.1f), "m_oMoneyLabel", Add<sGUILabel>(oLabel),
			"ma_sndEnemyBattlecry", new[] { Snd("Battlecry_" + e) }, "ma_sndEnemyDie", new[] { Snd("Die_" + e) });
		switch (e)
		{
			case EnemyManager.eEnemyType.GHOSTBOSS: SetFields(c, "m_oDisappearNormalAudioEffect", Snd("Disappear"), "m_oDisappearDamageAudioEffect", Snd("DisappearDamage"), "m_oAppearAudioEffect", Snd("Appear")); break;
			case EnemyManager.eEnemyType.LEADERINCREASESPEED: case EnemyManager.eEnemyType.LEADERINCREASERESISTANCE: SetFields(c, "m_oLeaderEffectAudio", Snd("LeaderEffect")); break;
			case EnemyManager.eEnemyType.GENERATORBOSS: SetFields(c, "m_fMinTimeGenerateRange", 1f, "m_fMaxTimeGenerateRange", 2f, "m_fTimeForTheEnd", 20f, "m_oGenerateStart", Snd("GenerateStart"), "m_oGenerateEnd", Snd("GenerateEnd")); break;
			case EnemyManager.eEnemyType.MISSTEP: SetFields(c, "m_sndOneUpSound", Snd("OneUp")); break;
			case EnemyManager.eEnemyType.DYNAMO:
				GameObject oShield = Drawn("InvincibilityFX", o);
				SetFields(c, "m_sndShieldSound", Snd("Shield"), "m_oInvincibilityFX", oShield, "m_oInvincibilityFXAnim", Anim(oShield, "Shield"));
				break;
			case EnemyManager.eEnemyType.INHIBITORBOSS: SetFields(c, "m_fTimeInhibition", 5f, "ma_sndEnemyInhibit", new[] { Snd("Inhibit") }); break;
			case EnemyManager.eEnemyType.PARASOLSTEP: SetFields(c, "m_sndParasolUmbrellaSound", Snd("Umbrella")); break;
			case EnemyManager.eEnemyType.DESTROYERBOSS: SetFields(c, "m_oAttackDistance", Drawn("AttackDistance", o), "m_sndEnemyDestroyTower", Snd("DestroyTower")); break;
			case EnemyManager.eEnemyType.SPLITBOSS_1: case EnemyManager.eEnemyType.SPLITBOSS_2: case EnemyManager.eEnemyType.SPLITBOSS_3: case EnemyManager.eEnemyType.SPLITBOSS_4:
				SetFields(c, "m_fSplitEnemiesFlyingAndFallTime", 1f, "m_oSplit", Snd("Split"), "m_oLandedAfterSplit", Snd("Landed"));
				break;
		}
		return o;
	}

	#endregion

	#region Special elements and coins

	static GameObject SpecialElementPrefab(SEManager.SEType e)
	{
		// Placed at x = 4 in the plane.
		GameObject o = Drawn(e.ToString(), null, 4f, 0f);
		// The layer must stay SELayer, because SEManager's tap mask is built from it.
		o.layer = SELayer;
		// The collider is what a tap hits.
		Add<BoxCollider>(o, "size", new Vector3(0.5f, 0.5f, 0.2f));
		FrameAnims(o, "Move", "Squash");
		Add<SpecialElement>(o, "m_eType", e);
		return o;
	}

	static GameObject InGameCoinPrefab()
	{
		GameObject o = Drawn("InGameCoin");
		o.layer = CoinLayer;
		Add<BoxCollider>(o, "size", new Vector3(0.3f, 0.3f, 0.2f));
		Add<TimerUtils>(o);
		// Blinks three times.
		Add<InGameCoin>(o, "m_iBlinkNum", 3f);
		return o;
	}

	#endregion

	#region Prefab helpers

	// A component of a given script type with its fields set
	static Component Comp(GameObject o, Type t, params object[] aFields)
	{
		// AddComponent with a runtime Type lets the tower, projectile, barrier and enemy builders
		// share one builder per family while choosing the script from a table.
		Component c = o.AddComponent(t);
		SetFields(c, aFields);
		return c;
	}

	// A drawn object: a renderer with its own material
	static GameObject Drawn(string sName, GameObject oParent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject o = Obj(sName, oParent, x, y, z);
		// A new Material for each object, so changes to one object's material do not reach the
		// others.
		Add<MeshRenderer>(o).material = new Material();
		return o;
	}

	static Mesh PlaneMesh()
	{
		// A unit quad centred on the origin in the xy plane. Vertices run top-left, top-right,
		// bottom-left, bottom-right, and each UV matches its corner: (0,1), (1,1), (0,0), (1,0).
		// Each call makes a new Mesh.
		return new Mesh { vertices = new[] { new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) }, uv = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) } };
	}

	// Blank art
	static AudioClip Snd(string sName)
	{
		return new AudioClip { name = sName };
	}

	static Texture[] Textures(string sPrefix, int iCount)
	{
		Texture[] a = new Texture[iCount];
		// Names run from prefix 0 to count minus 1. For example, Textures("LaserBeam_", 4) gives
		// LaserBeam_0 to LaserBeam_3.
		for (int i = 0; i < iCount; i++) a[i] = new Texture { name = sPrefix + i };
		return a;
	}

	// Blank frame animations (8 frames of a sprite sheet, not looping) under the names an AnimationManager plays
	static AnimationManager FrameAnims(GameObject o, params string[] asAnims)
	{
		// The MeshFilter is added only if missing, so calling FrameAnims twice on one object, as
		// Enemy does, keeps a single quad.
		if (o.GetComponent<MeshFilter>() == null) Add<MeshFilter>(o, "sharedMesh", PlaneMesh());
		foreach (string sAnim in asAnims)
		{
			// One row of eight columns, with last frame index 7, plays frames 0 to 7. Each
			// animation is a separate AnimationElement, found by its m_sAnimName.
			SetFields(o.AddComponent<AnimationElement>(), "m_sAnimName", sAnim, "me_AnimType", AnimationElement.TextureAnimType.Frames,
				"m_iNumOfRowForFrames", 1, "m_iNumOfColForFrames", 8, "m_iLastFrameIndex", 7);
		}
		return Add<AnimationManager>(o);
	}

	#endregion
}
