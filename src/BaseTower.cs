/*
 * Runs one tower placed in a slot of a circle. Awake builds the projectile pool and caches
 * transforms. Activate configures the tower from TowerManager data, and Update then scans for
 * enemies in range once per shot interval and fires at the one with the smallest
 * GetDistanceFromCenter. Upgrade and ForceUpgrade advance an upgrade index that selects textures,
 * animation names and scale factors, and the money they record sets the refund. Pause flags,
 * power-up events and a timed inhibition sequence can each stop firing. Destroy plays a
 * destruction clip, after which FinishDestroyAnim frees the slot and Deactivate returns the
 * object, disabled, under TowerManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTower : MonoBehaviour
{
	/// <summary>
	/// GetMoneyRefund multiplies the money spent by this ratio and truncates, so 133 spent gives
	/// 99.75, returned as 99.
	/// </summary>
	private const		float						mk_fTowerRefundRatio		= 0.75f;	//This is the refund percentage you get for the towers sold!!!
	
	public TowerXMLManager.eTowerType			eTowerType;						//Automatically added

	//Specific
	protected int								m_iCurrentUpgrade			=  -1;
	/// <summary>
	/// Shots per second: ComputeTargetAttack waits 1 / m_fShootFrequency seconds, so the default 3
	/// gives about 0.333 s; Activate replaces it with TowerManager data.
	/// </summary>
	protected float								m_fShootFrequency			=   3;
	
	public string								m_sProjectilePrefab;
	/// <summary>
	/// Number of projectiles FillProjectilesList instantiates; Shoot cycles through them by index,
	/// so the oldest is relaunched once all have been used.
	/// </summary>
	protected const int							m_ciProjPoolSize			= 15;
	protected List<Projectile>					m_aoProjectiles				= new List<Projectile>();
	/// <summary>
	/// Projectiles fired and not yet stopped: Shoot adds, ProjectileStopped removes, Activate
	/// clears.
	/// </summary>
	protected List<Projectile>					m_aoActiveProjectiles		= new List<Projectile>();
	protected int								m_iCurrentProjectile;
	protected BaseEnemy							m_oCurrentTarget;
	/// <summary>
	/// Time accumulated toward the next shot; the interval is subtracted rather than zeroed, so
	/// leftover time carries into the next shot.
	/// </summary>
	protected float								m_fTimeSinceLastShoot;
	
	/// <summary>
	/// Picks which shot clip plays; Awake sizes it to the ma_sndTowerShot length.
	/// </summary>
	protected RandomUtils						m_oTowerShotRndUtils		= new RandomUtils();	
	
	private Slot								m_oMySlot;
	
	//Graphics
	[SerializeField]
	private GameObject							m_oCrackImage				= null;			//!< Model of the crack's painting
	[SerializeField]
	private GameObject							m_oCrackImageRear			= null;			//!< Model of the crack's painting on opposite side
	/// <summary>
	/// Assigned by Activate and nulled in OnDisable and OnDestroy; read at m_iCurrentUpgrade + 1,
	/// so it needs an entry for the base plus each upgrade level.
	/// </summary>
	private Texture[]							m_aoCrackTexturesFront		= null;			//!< texture of the tower
	[SerializeField]
	private Texture[]							m_aoW2CrackInhibitTexturesFront		= null;			//!< Inhibit domes texture
	/// <summary>
	/// May be shorter than the front array: every read is guarded by a length check, and an empty
	/// array keeps the rear crack image hidden.
	/// </summary>
	private Texture[]							m_aoCrackTexturesRear		= null;			//!< texture of the towers rear
	
	[SerializeField]
	private GameObject							m_oInhibitDome				= null;			//!< Inhibit dome for enemies that don't fall
	
	[SerializeField]	
	private GameObject							m_oTowerMesh				= null;			//!< Sened by the tower manager, tower upgrading mesh
	
	[SerializeField]
	private float[]								m_afUpgradeTowerScale;										//!< Multipliers in Z axis for upgrade towers (They need to be added in the z axis)
	
	//store
	private float								m_fMoneySpentOnTower;
	private InMatchStore						m_oInMatchStore;
	
	//Properties
	protected float 							m_fDefenceDistance;
	protected float								m_fProjectileSpeed;												
	
	//Inhibition parameters
	bool   										m_bInhibited;
	/// <summary>
	/// The shrink, wait, pulse and restore phases are sized so they add up to this time.
	/// </summary>
	float  										m_fInhibitTime;
	[SerializeField]
	private float  								m_fInhibitAnimTime 			= 0.5f;	
	/// <summary>
	/// PI radians, so UpdatePulseColor's sine covers half a period over one pulse.
	/// </summary>
	private const float							m_kfDegreeSinPulse			= Mathf.PI;	
	[SerializeField]
	private float  								m_fScalePercInhibition 		= 0.75f;
	[SerializeField]
	private int	   								m_iPulseBeforeInhibitionEnd = 3;
	[SerializeField]
	private float  								m_fTimePercOfPulse 			= 0.3f;
	private float  								m_fTimeBetweenPulse;
	private int	   								m_iNumPulse;
	private Vector3								m_v3LocalOriginalScale;
	/// <summary>
	/// Drives the inhibition phases in sequence, each restart naming the next callback.
	/// </summary>
	private TimerUtils							m_oInhibitTimer;

	//Graphics
	private GameObject							m_oMesh;
	
	//Towers get only active when the circle is created
	protected bool								m_bIsPaused					= false;		//!< True if the tower has been paused but was previously active
	protected bool								m_bIsActive					= false;		//!< True if the fakeDestroyed towers have been created to measure the distance
	/// <summary>
	/// Set by FIRERAIN and FREEZING launches, and by CENTRIFUGE only on circle index 2; the finish
	/// of any of the three clears it.
	/// </summary>
	protected bool								m_bIsPausedForPowerUp		= false;
	
	//Upgrade
	private bool								m_bTemporaryUpgraded		= false;
	public int									CurrentUpgrade 				
	{
		get { return  m_iCurrentUpgrade; }
	}
	
	//Animations
	protected Vector3							m_vBaseScale;
	protected Vector3							m_vMeshBaseScale;
	protected Quaternion						m_qBaseRotation;
	protected AnimationManager					m_oAnimManager;
	
	[SerializeField]
	protected string							m_sShotAnimName				= string.Empty;
	
	private TowerNewSelectionGUI				m_oTowerSelection;
	private TimerUtils							m_oTowerDestroyTimer;
	
	//Different Audio Clips
	[SerializeField]
	private AudioSource 						m_oTowerAudioSource;
	[SerializeField]
	protected AudioClip[]						ma_sndTowerShot;
	[SerializeField]
	protected AudioClip							m_sndTowerUpgrade;
	[SerializeField]
	protected AudioClip							m_sndTowerUpgradeSignal;

	const string								m_ksTowerDestroyed			= "Destroyed";

	const string								m_ksBlood					= "CFXM_Blood";
	const string								m_ksCircles					= "Circles";
	const string								m_ksFoam					= "Foam";
	
	[SerializeField]
	private GameObject							m_oTowerBase;

	private int									m_iSFXDestroyed				= -1;
	
	#region mono
	/// <summary>
	/// FillProjectilesList runs first and needs eTowerType and m_sProjectilePrefab already set on
	/// the prefab. The animated mesh is taken as the parent of the child AnimationManager. The
	/// selection GUI is found by object name and left null if absent.
	/// </summary>
	public virtual void Awake()
	{		
		FillProjectilesList();
		
		m_oAnimManager          = gameObject.GetComponentInChildren<AnimationManager>();		
		m_oMesh					= m_oAnimManager.gameObject.transform.parent.gameObject;
		
		m_oTowerShotRndUtils.SetRandomArray(ma_sndTowerShot.Length);
		
		m_iCurrentUpgrade       = -1;
		m_vBaseScale            = transform.localScale;
		m_qBaseRotation         = transform.rotation;
		m_vMeshBaseScale        = m_oMesh.transform.localScale;
		m_oInhibitTimer			= gameObject.AddComponent<TimerUtils>();	
		m_oTowerDestroyTimer	= gameObject.AddComponent<TimerUtils>();	
		
		GameObject goTowerSelectionGUI = GameObject.Find("SGUI_Game");
		
		if(goTowerSelectionGUI!=null)
		{
			m_oTowerSelection	= goTowerSelectionGUI.GetComponent<TowerNewSelectionGUI>();
		}
	}
	
	/// <summary>
	/// FIRERAIN and FREEZING launches pause firing outright, CENTRIFUGE goes through the circle
	/// check in PauseForPowerUpCentrifuge, and each finish event clears the flag.
	/// </summary>
	public void OnEnable()
	{
		Singleton<PowerUpManager>.Instance.RegisterLaunched((int)PowerUpManager.ePowerUpType.FIRERAIN, 		   new BasePowerUp.PowerUpEvents(PauseForPowerUp));
		Singleton<PowerUpManager>.Instance.RegisterLaunched((int)PowerUpManager.ePowerUpType.FREEZING,    new BasePowerUp.PowerUpEvents(PauseForPowerUp));
		Singleton<PowerUpManager>.Instance.RegisterLaunched((int)PowerUpManager.ePowerUpType.CENTRIFUGE,    new BasePowerUp.PowerUpEvents(PauseForPowerUpCentrifuge));
		Singleton<PowerUpManager>.Instance.RegisterLaunchFinished((int)PowerUpManager.ePowerUpType.FIRERAIN, 		   new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
		Singleton<PowerUpManager>.Instance.RegisterLaunchFinished((int)PowerUpManager.ePowerUpType.CENTRIFUGE,    new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
		Singleton<PowerUpManager>.Instance.RegisterLaunchFinished((int)PowerUpManager.ePowerUpType.FREEZING,    new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
	}
	
	public void OnDisable()
	{		
		// Deregistration happens only while the PowerUpManager singleton reports itself available.
		if(Singleton<PowerUpManager>.IsAvailable)
		{			
			Singleton<PowerUpManager>.Instance.DeregisterLaunched((int)PowerUpManager.ePowerUpType.FIRERAIN, 		   new BasePowerUp.PowerUpEvents(PauseForPowerUp));
			Singleton<PowerUpManager>.Instance.DeregisterLaunched((int)PowerUpManager.ePowerUpType.CENTRIFUGE,    new BasePowerUp.PowerUpEvents(PauseForPowerUpCentrifuge));
			Singleton<PowerUpManager>.Instance.DeregisterLaunched((int)PowerUpManager.ePowerUpType.FREEZING,    new BasePowerUp.PowerUpEvents(PauseForPowerUp));
			Singleton<PowerUpManager>.Instance.DeregisterLaunchFinished((int)PowerUpManager.ePowerUpType.FIRERAIN, 		   new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
			Singleton<PowerUpManager>.Instance.DeregisterLaunchFinished((int)PowerUpManager.ePowerUpType.CENTRIFUGE,    new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
			Singleton<PowerUpManager>.Instance.DeregisterLaunchFinished((int)PowerUpManager.ePowerUpType.FREEZING,    new BasePowerUp.PowerUpEvents(UnpauseForPowerUp));
		}

		
		// The next Activate must supply the texture arrays again.
		m_aoCrackTexturesFront   = null;
		m_aoCrackTexturesRear    = null;
	}
	
	public void OnDestroy()
	{
		m_aoCrackTexturesFront  = null;
		m_aoCrackTexturesRear   = null;
	}
	
	public virtual void Update()
	{
		// Targeting needs the tower active and free of tactical pause, power-up pause and
		// inhibition.
		if(m_bIsActive && !m_bIsPaused && !m_bIsPausedForPowerUp && !m_bInhibited)
		{
			ComputeTargetAttack();
		}
		
		//ALWAYS UPDATE ROTATION
		if(m_bIsActive)
		{		
			// Rotation is reset every active frame, even while paused, so the tower keeps its
			// Awake world orientation whatever its parents do.
			transform.rotation = m_qBaseRotation;
		}
	}
	#endregion
	
	#region destroying_helpers
	/// <summary>
	/// Does nothing when the mesh has no Animation component. Otherwise it closes the selection GUI
	/// if that GUI targets this slot, blocks creation and upgrades in TowerManager, and starts a
	/// timer of the clip's length whose callback, FinishDestroyAnim, lifts the block.
	/// </summary>
	public void							Destroy						()
	{
		if(m_oMesh.GetComponent<Animation>()!=null)
		{
			if(	m_oTowerSelection.IsActive() && m_oTowerSelection.IsCurrentHitSlot(m_oMySlot) )
				m_oTowerSelection.DiscardTowerSelection();
			
			m_iSFXDestroyed	=	Singleton<SFXManager>.Instance.Play(SFXEnum.DESTROYERBOSS_TOWERDESTROYED, gameObject.transform.position, false);

			Singleton<TowerManager>.Instance.DeactivateCreationAndUpgradeTower();			
		
			m_oMesh.GetComponent<Animation>().Play(m_ksTowerDestroyed);
			m_oTowerDestroyTimer.Start(m_oMesh.GetComponent<Animation>().GetClip(m_ksTowerDestroyed).length, FinishDestroyAnim, true, false);
		}
	}

	/// <summary>
	/// Depth-first: the object itself is checked before its children, the first exact name match is
	/// returned or null, and the loop stops once a subtree yields a match.
	/// </summary>
	private GameObject					FindChildCalled				(string sChildName,	GameObject obj)
	{
		GameObject	goRes	=	null;
		if(obj.name.Equals(sChildName))
		{
			goRes	=	obj;
		}
		else if(obj.transform.childCount>0)
		{
			for(int i=0; i<obj.transform.childCount && goRes==null; ++i)
				goRes	=	FindChildCalled(sChildName, obj.transform.GetChild(i).gameObject);
			
		}
		return goRes;
	}
	/// <summary>
	/// Ends the Destroy sequence: re-enables creation and upgrades, resets and shows the slot, then
	/// deactivates with projectiles stopped.
	/// </summary>
	private void						FinishDestroyAnim			()
	{
		Singleton<TowerManager>.Instance.ActivateCreationAndUpgradeTower();
		m_oMySlot.Reset();
		m_oMySlot.Show();
		this.Deactivate();
	}
	#endregion
	
	public virtual void Deactivate()
	{
		Deactivate(true);
	}
	
	/// <summary>
	/// Puts the tower back to an idle, hidden state under the TowerManager object; with
	/// bStopProjectile false Stop is not called on the pool.
	/// </summary>
	public virtual void Deactivate(bool bStopProjectile)
	{
		m_bIsPaused 				= false;
		m_bIsActive 				= false;
		m_bIsPausedForPowerUp		= false;
		m_bTemporaryUpgraded		= false;
		
		if(bStopProjectile)
		{
			for(int i = 0; i < m_aoProjectiles.Count; ++i)
			{
				m_aoProjectiles[i].Stop();
			}		
		}
		
		// Pairs with the subscription in Activate.
		oInMatchStore.OnMoneyEarned -= OnMoneyEarned;
		
		transform.parent			 = Singleton<TowerManager>.Instance.gameObject.transform;
		transform.localPosition		 = Vector3.zero;

		m_oInhibitTimer.Discard();
		m_oTowerDestroyTimer.Discard();
		iTween.Stop(m_oMesh);
		
		Singleton<TowerManager>.Instance.TowerDeleted(this);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Projectiles not in the active list are ignored.
	/// </summary>
	public void ProjectileStopped(Projectile oProj)
	{
		if(m_aoActiveProjectiles.Contains(oProj))
		{
			m_aoActiveProjectiles.Remove(oProj);
		}
	}
	
	/// <summary>
	/// The flag stops targeting in Update; only projectiles active in the hierarchy are paused,
	/// along with both timers, the shot animation, the audio and the mesh tweens.
	/// </summary>
	public virtual void Pause()
	{
		m_bIsPaused = true;
		for(int i = 0; i < m_aoProjectiles.Count; ++i)
		{
			if(m_aoProjectiles[i].gameObject.activeInHierarchy) 
				m_aoProjectiles[i].Pause();
		}
		m_oInhibitTimer.Pause();
		m_oTowerDestroyTimer.Pause();
		
		if(m_sShotAnimName!=string.Empty && m_oAnimManager!=null)
			m_oAnimManager.PauseAnim();
		
		if(oTowerAudioSource.isPlaying)
			oTowerAudioSource.Pause();
		
		iTween.Pause(m_oMesh);		
	}
	
	public virtual void UnPause()
	{
		m_bIsPaused = false;	
		for(int i = 0; i < m_aoProjectiles.Count; ++i)
		{
			if(m_aoProjectiles[i].gameObject.activeInHierarchy) 
				m_aoProjectiles[i].UnPause();
		}
		m_oInhibitTimer.UnPause();
		m_oTowerDestroyTimer.UnPause();
		
		if(m_sShotAnimName!=string.Empty && m_oAnimManager!=null)
			m_oAnimManager.UnPauseAnim();
		
		if(oTowerAudioSource.isPlaying)
		{
			// Play restarts the clip, so the saved time is written back to continue from the
			// earlier position.
			float time = oTowerAudioSource.time;
			oTowerAudioSource.Play();
			oTowerAudioSource.time = time;
		}
		
		iTween.Resume(m_oMesh);
	}
	
	/// <summary>
	/// Same freeze as Pause but with the projectiles' circle-rotation variant; both set the same
	/// m_bIsPaused, so either unpause clears it.
	/// </summary>
	public virtual void PauseForCircleRot()
	{
		m_bIsPaused = true;	
		for(int i = 0; i < m_aoProjectiles.Count; ++i)
		{
			if(m_aoProjectiles[i].gameObject.activeInHierarchy) 
				m_aoProjectiles[i].PauseForCircleRot();
		}
		m_oInhibitTimer.Pause();
		m_oTowerDestroyTimer.Pause();
		
		if(m_sShotAnimName!=string.Empty && m_oAnimManager!=null)
			m_oAnimManager.PauseAnim();
		
		if(oTowerAudioSource.isPlaying)
			oTowerAudioSource.Pause();
		
		iTween.Pause(m_oMesh);		
	}
		
	public virtual void UnPauseForCircleRot()
	{
		m_bIsPaused = false;
		for(int i = 0; i < m_aoProjectiles.Count; ++i)
		{
			if(m_aoProjectiles[i].gameObject.activeInHierarchy) 
				m_aoProjectiles[i].UnPauseForCircleRot();
		}
		
		m_oInhibitTimer.UnPause();
		m_oTowerDestroyTimer.UnPause();
		
		if(m_sShotAnimName!=string.Empty && m_oAnimManager!=null)
			m_oAnimManager.UnPauseAnim();
		
		if(oTowerAudioSource.isPlaying)
		{
			float time = oTowerAudioSource.time;
			oTowerAudioSource.Play();
			oTowerAudioSource.time = time;
		}
		
		iTween.Resume(m_oMesh);		
	}
	
	public bool IsActive()
	{
		return m_bIsActive;
	}
	
	/// <summary>
	/// Resets flags, inhibition and level, records the creation cost as money spent, loads range,
	/// frequency and speed for level -1, and restores the Awake transforms. The rear array is read
	/// for its length and the front array at index 0, so both must be non-null and the front one
	/// non-empty.
	/// </summary>
	public virtual void Activate(Texture[] aoCrackTexturesFront, Texture[] aoCrackTexturesRear)
	{
		//Activation
		m_bIsActive					    = true;
		m_bTemporaryUpgraded			= false;
		
		//Inhibition
		m_bInhibited					= false;
		m_oInhibitDome.SetActive(false);
		
		//Upgrade
		m_iCurrentUpgrade               = -1;
		
		//Store
		m_fMoneySpentOnTower			= Singleton<TowerManager>.Instance.GetCreationTowerCost((int)eTowerType);
		
		m_aoActiveProjectiles.Clear();
		
		m_aoCrackTexturesFront  		= aoCrackTexturesFront;
		m_aoCrackTexturesRear   		= aoCrackTexturesRear;
		m_oCrackImageRear.SetActive(m_aoCrackTexturesRear.Length > 0);
		
		m_fDefenceDistance      		= Singleton<TowerManager>.Instance.GetDefenceDistance((int)eTowerType, m_iCurrentUpgrade);
		m_fShootFrequency				= Singleton<TowerManager>.Instance.GetShotFrquency((int)eTowerType);		
		m_fProjectileSpeed				= Singleton<TowerManager>.Instance.GetProjectileSpeed((int)eTowerType);
		
		transform.localScale			= m_vBaseScale;
		transform.rotation				= m_qBaseRotation;
		m_oMesh.transform.localScale	= m_vMeshBaseScale;
		
		//prevent scalation efects from lifting tower from ground
		Transform bu					= this.transform.parent;
		this.transform.parent			= null;
		Vector3 relative					= this.transform.position - m_oTowerBase.transform.position;
		Vector3 pos						= this.transform.position;
		pos.z							+= relative.z/2.0f;
		this.transform.position			= pos;
		this.transform.parent			= bu;
		
		//Store Menu
		InternalMoneyEarned(bPlaySignalSound: false);
		oInMatchStore.OnMoneyEarned += OnMoneyEarned;
		
		//Animation
		if(m_oAnimManager!=null)
			m_oAnimManager.PlayAnimationOnPoseFrame(m_sShotAnimName + (CurrentUpgrade + 1));
		
		//Attribute the cracked texture
		m_oCrackImage.GetComponent<Renderer>().material.mainTexture = m_aoCrackTexturesFront[m_iCurrentUpgrade + 1];
		if(m_iCurrentUpgrade + 1 < m_aoCrackTexturesRear.Length)
		{
			m_oCrackImageRear.GetComponent<Renderer>().material.mainTexture = m_aoCrackTexturesRear[m_iCurrentUpgrade + 1];
		}

		if(GameManager.Instance.IsInTacticalPause())
		{
			Pause();
		}
	}
	
	/// <summary>
	/// The cost is added after InternalUpgrade applies the new level, then OnMoneyEarned checks
	/// whether the following level is affordable.
	/// </summary>
	public virtual void Upgrade(int iCost)
	{
		m_iCurrentUpgrade++;
		InternalUpgrade();
		m_fMoneySpentOnTower += iCost;
		OnMoneyEarned();
	}
	
	/// <summary>
	/// The dome texture is swapped only while the dome is showing, and the SlotsManager is notified
	/// last, so the tower must sit under a Circle whose object carries one.
	/// </summary>
	protected virtual void InternalUpgrade()
	{
		m_fDefenceDistance              = Singleton<TowerManager>.Instance.GetDefenceDistance((int)eTowerType, m_iCurrentUpgrade);
		
		//Animation
		m_oAnimManager.PlayAnimationOnPoseFrame((m_sShotAnimName + (CurrentUpgrade + 1)));
		
		//Update inhibit dome image if this tower is inhibited
		if(m_oInhibitDome.activeInHierarchy)
		{
			m_oInhibitDome.GetComponent<Renderer>().material.mainTexture = m_aoW2CrackInhibitTexturesFront[m_iCurrentUpgrade + 1];
		}
		
		//Attribute the cracked texture
		m_oCrackImage.GetComponent<Renderer>().material.mainTexture = m_aoCrackTexturesFront[m_iCurrentUpgrade + 1];
		if(m_iCurrentUpgrade + 1 < m_aoCrackTexturesRear.Length)
		{
			m_oCrackImageRear.GetComponent<Renderer>().material.mainTexture = m_aoCrackTexturesRear[m_iCurrentUpgrade + 1];
		}
		
		// Example: at level 1 the factor at index 2 is applied; level 0 never scales here.
		if(m_iCurrentUpgrade > 0 && m_iCurrentUpgrade + 1 < m_afUpgradeTowerScale.Length)
		{//Extend the Z axis by adding the tip of the cannon in new animation.
			Vector3 NewTowerScale = transform.localScale * m_afUpgradeTowerScale[m_iCurrentUpgrade + 1];
			transform.localScale = NewTowerScale;
		}
		
		//Play Audio
		Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndTowerUpgrade);		
		GetParentCircle().gameObject.GetComponent<SlotsManager>().TowerHasUpgraded();
	}
	#region inhibition
	/// <summary>
	/// Example with defaults and fTime 10: the pulse gap is 0.3 × 10 / 3 = 1 s, giving 0.5 s
	/// shrink, 6 s wait, three 1 s pulses and 0.5 s restore, 10 s in all. An error is logged when
	/// the two m_fInhibitAnimTime animations take up the whole time.
	/// </summary>
	public void Inhibit(float fTime)
	{
		m_fInhibitTime = fTime;
		if(m_fInhibitTime - 2f * m_fInhibitAnimTime <= 0f)
		{
			Debug.LogError("Double of inhibit anim time for fade in/out and scale is greater than inhibit time!!!");
		}
		
		m_bInhibited     =  true;
		
		//Scale down
		m_oInhibitTimer.Start(m_fInhibitAnimTime, FinishInhibitionAnim, true, false);
		m_v3LocalOriginalScale = m_oMesh.transform.localScale;
		m_fTimeBetweenPulse = m_fTimePercOfPulse * m_fInhibitTime / m_iPulseBeforeInhibitionEnd;
		m_iNumPulse = 0;
		
		// Stopping first keeps an earlier scale or fade tween on the mesh from competing with the
		// new one.
		iTween.Stop(m_oMesh);
		iTween.ScaleTo(m_oMesh, iTween.Hash("scale", m_v3LocalOriginalScale * m_fScalePercInhibition, "time", m_fInhibitAnimTime, "easetype", iTween.EaseType.easeOutBounce));
		
		//Activate and fade in
		m_oInhibitDome.SetActive(true);
		m_oInhibitDome.GetComponent<Renderer>().material.mainTexture = m_aoW2CrackInhibitTexturesFront[CurrentUpgrade + 1];
		// The dome starts fully transparent, and the tween feeds alpha 0 to 1 into UpdateColor on
		// this object.
		m_oInhibitDome.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
		iTween.ValueTo(m_oMesh, iTween.Hash("from", 0f, "to", 1f, "time", m_fInhibitAnimTime, "onupdate", "UpdateColor", "onupdatetarget", gameObject));
	}
	
   /******
	* After animation is finished wait until there to pulse
    ******/
	private void FinishInhibitionAnim()
	{
		// The wait is whatever remains after both animations and all pulses, so the sequence ends
		// at the full inhibit time.
		m_oInhibitTimer.Start(m_fInhibitTime - 2f * m_fInhibitAnimTime - m_fTimeBetweenPulse * m_iPulseBeforeInhibitionEnd, Pulse, true, false);
	}
	
	/******
	* Pulse the dome of the inhibition m_iPulseBeforeInhibitionEnd times.
    ******/
	private void Pulse()
	{
		//Pulse and then launch the fade out anim after
		if(m_iNumPulse < m_iPulseBeforeInhibitionEnd)
		{
			// Each pulse tween calls Pulse again when it completes, so the timer's first call
			// starts a chain; once the count is reached the next call starts the restore
			// animation.
			iTween.Stop(m_oMesh);
			iTween.ValueTo(m_oMesh, 
							iTween.Hash("from", 1f, "to", 0f, 
										"time", m_fTimeBetweenPulse, 
										"onupdate", "UpdatePulseColor", 
										"onupdatetarget", gameObject, 
										"oncomplete", "Pulse", 
										"oncompletetarget", gameObject)); 
			m_iNumPulse++;
		}
		else
		{
			StartOutOfInhibitionAnim();
		}
	}
	
	private void StartOutOfInhibitionAnim()
	{
		iTween.Stop(m_oMesh);
		iTween.ScaleTo(m_oMesh, iTween.Hash("scale", m_v3LocalOriginalScale, "time", m_fInhibitAnimTime, "easetype", iTween.EaseType.easeOutBounce));
		iTween.ValueTo(m_oMesh, iTween.Hash("from", 1f, "to", 0f, "time", m_fInhibitAnimTime, "onupdate", "UpdateColor", "onupdatetarget", gameObject));
		// The timer has the same length as both tweens, so StopInhibition runs as they end.
		m_oInhibitTimer.Start(m_fInhibitAnimTime, StopInhibition, true, false);
	}
	
   /******
	* Finish the inhibition
    ******/
	private void StopInhibition()
	{
		// Scale and alpha are snapped to their end values in case the tweens stopped short, then
		// targeting is re-enabled.
		iTween.Stop(m_oMesh);
		m_oMesh.transform.localScale = m_v3LocalOriginalScale;	
		m_oInhibitDome.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
		m_oInhibitDome.SetActive(false);
		m_bInhibited     =  false;
	}
	
   /******
	* Update the fade in/out dome anim.
    ******/
	private void UpdateColor	(float fAlpha)
	{
		m_oInhibitDome.GetComponent<Renderer>().material.color = new Color(1, 1, 1, fAlpha);
	}
	
	/// <summary>
	/// Ratio runs from 1 to 0: |sin(PI·r) − 1| is 1 at both ends and 0 at r = 0.5, so the dome
	/// fades out and back once per pulse.
	/// </summary>
	private void UpdatePulseColor	(float fRatio)
	{
		float fAlpha = Mathf.Abs(Mathf.Sin(m_kfDegreeSinPulse * fRatio) - 1);
		m_oInhibitDome.GetComponent<Renderer>().material.color = new Color(1, 1, 1, fAlpha);
	}
	#endregion
	
	/// <summary>
	/// Starts at the parent, not the tower itself, and returns the first ancestor with a Circle,
	/// logging an error and returning null if none has one.
	/// </summary>
	public Circle GetParentCircle()
	{
		for(Transform oTrans = transform.parent; oTrans != null; oTrans = oTrans.transform.parent)
		{
			Circle oCircle = oTrans.gameObject.GetComponent<Circle>();
			if(oCircle != null)
			{
				return oCircle;
			}
		}
		Debug.LogError("No parent circle found");
		return null;
	}
	
	public Slot TowerSlot
	{
		get{return m_oMySlot;}
		set{m_oMySlot = value;}
	}
	
	//Specific for freezing upgrades from "move to next world" VIP upgrade
	public void ForceUpgrade(int iUpgrade)
	{
		// Jumps straight to a level; money spent is rebuilt as the sum of upgrade costs 0 through
		// iUpgrade, leaving out the creation cost, so iUpgrade 1 sums upgrades 0 and 1.
		m_iCurrentUpgrade = iUpgrade;
		InternalUpgrade();
		m_fMoneySpentOnTower = 0f;
		for(int i = 0; i < m_iCurrentUpgrade + 1; i++)
		{
			m_fMoneySpentOnTower += Singleton<TowerManager>.Instance.GetUpgradeCost((int)eTowerType, i);
		}
		OnMoneyEarned();
	}
	
	public void TemporaryUpgrade(bool bValue)
	{
		m_bTemporaryUpgraded = bValue;
	}
	
	public bool IsTemporaryUpgraded()
	{
		return m_bTemporaryUpgraded;
	}
	
	private void InternalMoneyEarned(bool bPlaySignalSound)
	{
		// At the last level nothing happens; otherwise the shared signal plays when sound is
		// requested and the store can afford the next cost.
		if(m_iCurrentUpgrade + 1 < Singleton<TowerManager>.Instance.GetUpgradeCount((int)eTowerType))
		{
			int UpgradeCost = Singleton<TowerManager>.Instance.GetUpgradeCost((int)eTowerType, m_iCurrentUpgrade + 1);
			if(bPlaySignalSound && oInMatchStore.CanBuyUpgrade(UpgradeCost))
			{
				Singleton<TowerManager>.Instance.PlayUpgradeAudio(m_sndTowerUpgradeSignal);
			}
		}
	}
	
	public void OnMoneyEarned()
	{
		InternalMoneyEarned(true);
	}
	
	private InMatchStore oInMatchStore
	{
		get
		{
			if(m_oInMatchStore == null)
			{
				// Fetched on first use and cached.
				m_oInMatchStore = Singleton<StoreManager>.Instance.m_oInMatchStore;
			}
			return m_oInMatchStore;
		}
	}
	
	public int GetMoneyRefund()
	{
		return (int)(m_fMoneySpentOnTower * mk_fTowerRefundRatio);
	}
	
	public List<Projectile> GetActiveProjectiles()
	{
		return m_aoActiveProjectiles;
	}
	
	public float GetDefenseDistance() 
	{
		return m_fDefenceDistance;
	}
	
	private void FillProjectilesList()
	{
		
		// These three tower types get no projectile pool.
		if(eTowerType == TowerXMLManager.eTowerType.ZAPPER ||
		   eTowerType == TowerXMLManager.eTowerType.LASER ||
		   eTowerType == TowerXMLManager.eTowerType.RADIANT)
		{
			return;
		}
		
		// The prefab is loaded from Resources under Towers/ plus m_sProjectilePrefab; each
		// instance is parented to this tower and disabled.
		GameObject oProjectilePrefabContainer = (GameObject)Resources.Load("Towers/" + m_sProjectilePrefab);
		for(int i = 0; i < m_ciProjPoolSize; ++i)
		{
			GameObject oProjectile = (GameObject)GameObject.Instantiate(oProjectilePrefabContainer);
			oProjectile.transform.parent = transform;
			Projectile projectileScript = oProjectile.GetComponent<Projectile>();
			m_aoProjectiles.Add(projectileScript);
			m_aoProjectiles[i].gameObject.SetActive(false);
		}
	}
	
	protected bool  m_bNoEnemiesInAreaLastFrame = true;
	
	protected virtual void ComputeTargetAttack()
	{
		m_fTimeSinceLastShoot += Time.deltaTime;
		// A scan runs when the interval has elapsed or when the previous scan found nobody, so an
		// empty range is rechecked every frame. Example: frequency 3 and 0.4 s accumulated with a
		// target fires and keeps 0.067 s.
		if(m_fTimeSinceLastShoot >= 1f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame)
		{
			List<BaseEnemy> aoEnemies = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			
			m_oCurrentTarget = null;
			float fTargetDistanceToFlagPole = 1000f;
			if(aoEnemies.Count > 0)
			{
				m_bNoEnemiesInAreaLastFrame = false;
				m_oCurrentTarget = aoEnemies[0];
				// Flying types are measured with isPolar false, the rest with true.
				bool isPolar = true;
				
				if(aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS 	  ||
				   aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD 	  ||
				   aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO 	  ||
				   aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) //(Anti-)Flying enemies are flags (on Polar)
				{	isPolar = false;	}
				fTargetDistanceToFlagPole = aoEnemies[0].EnemyMovement.GetDistanceFromCenter(isPolar, eTowerType);
				
				for(int i = 1; i < aoEnemies.Count; i++)
				{
					isPolar = true;
					
					if(aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS 	  ||
					  aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD 	  ||
					   aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO 	  ||
					   aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO)	//(Anti-)Flying enemies are flags (on Polar)
					{	isPolar = false;	}
					
					// Keeps the smallest distance; on a tie the earlier enemy stays.
					if(fTargetDistanceToFlagPole > aoEnemies[i].EnemyMovement.GetDistanceFromCenter(isPolar, eTowerType))
					{						
						fTargetDistanceToFlagPole = aoEnemies[i].EnemyMovement.GetDistanceFromCenter(isPolar, eTowerType);
						m_oCurrentTarget = aoEnemies[i];
					}
				}
			}
			else
				m_bNoEnemiesInAreaLastFrame = true;
            
			//shoot
            if(m_oCurrentTarget != null)
			{                
				Shoot();
			}
			
			if(m_fTimeSinceLastShoot >= 1f / m_fShootFrequency)
				m_fTimeSinceLastShoot -= 1f / m_fShootFrequency;
			else if(m_bNoEnemiesInAreaLastFrame)
			{
				// Undoing this frame's delta keeps time from building up while the range is empty.
				m_fTimeSinceLastShoot -= Time.deltaTime; //This way, the next frame will retry immediately to seek an other target without accumulating delta times
			}
		}
	}

	/// <summary>
	/// Launches the next pool projectile at the target from the tower position and advances the
	/// index modulo the pool size. ZAPPER shots play sound only when TowerManager allows it; other
	/// types play whenever clips exist.
	/// </summary>
	protected virtual void Shoot()
	{
		m_aoActiveProjectiles.Add(m_aoProjectiles[m_iCurrentProjectile]);
		m_aoProjectiles[m_iCurrentProjectile].gameObject.SetActive(true);
		m_aoProjectiles[m_iCurrentProjectile].ReachTarget(this, m_oCurrentTarget, transform.position, m_fProjectileSpeed);
        
		m_iCurrentProjectile = (m_iCurrentProjectile + 1) % m_aoProjectiles.Count;		
		
		if(ma_sndTowerShot.Length > 0)//If the tower has a shoot sound
		{
			if(eTowerType != TowerXMLManager.eTowerType.ZAPPER ||
			   Singleton<TowerManager>.Instance.CanPlayShootSound())
			{
	            //Randomize the shooting audio clip
				int iIndex = m_oTowerShotRndUtils.GetNextRandom();
				Singleton<SoundManager>.Instance.PlaySound(oTowerAudioSource, ma_sndTowerShot[iIndex]);
			}
		}
		
		if(m_sShotAnimName!=string.Empty  && m_oAnimManager!=null)
			m_oAnimManager.PlayAnimation(m_sShotAnimName + (CurrentUpgrade + 1), true);
	}
	
	protected AudioSource oTowerAudioSource
	{
		get
		{
			// Prefers the serialized source, then an existing component, and adds one as a last
			// resort.
			if(m_oTowerAudioSource == null)
			{
				m_oTowerAudioSource = gameObject.GetComponent<AudioSource>();
				if(m_oTowerAudioSource == null)
				{
					m_oTowerAudioSource = gameObject.AddComponent<AudioSource>();
				}	
			}
			
			return m_oTowerAudioSource;
		}
	}
	
	protected void PauseForPowerUp()
	{
		m_bIsPausedForPowerUp = true;
	}
	
	protected void UnpauseForPowerUp()
	{
		m_bIsPausedForPowerUp = false;
	}

	protected void PauseForPowerUpCentrifuge()
	{
		Circle oCircle = GetParentCircle();
		// Centrifuge pauses only towers whose parent circle has index 2, but its finish event
		// clears the flag on every tower.
		if(oCircle != null && oCircle.m_iCircleIndex == 2)
			m_bIsPausedForPowerUp = true;
	}
}
