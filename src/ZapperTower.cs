/*
 * Runs a tower that, once per firing interval, picks one target in range, chains further nearby
 * enemies to it, damages every chained enemy at once and draws a stretched ray segment to each.
 * ComputeTargetAttack builds m_aoEnemiesInRay, sorted by distance from the tower, and applies
 * damage. Shoot plays the effect and starts m_oTimerLine. UpdateLigthRay runs from Update while
 * the list is non-empty and keeps moving the rays until the timer calls StopShootAnim, which
 * clears the list and hides them. Pause, deactivation and circle rotation suspend or stop that
 * same timer and the rays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ZapperTower : BaseTower
{
	/// <summary>
	/// One ray per chained enemy; UpdateLigthRay indexes this by chain position, so it needs as
	/// many entries as the longest chain.
	/// </summary>
	[SerializeField] GameObject[]				m_aoLightRays = null;
	/// <summary>
	/// Indexed by CurrentUpgrade+1, so it needs an entry at each of those positions.
	/// </summary>
	[SerializeField] GameObject[]				m_aoLightRayStartingPosition = null;
	/// <summary>
	/// Seconds the rays stay visible after a shot before m_oTimerLine calls StopShootAnim.
	/// </summary>
	[SerializeField] float						m_fShockAnimDuration = 0;
	
	private AnimationManager[]					m_aoRaysAnimManager;
	private List<BaseEnemy>						m_aoEnemiesInRay = new List<BaseEnemy>();
	private List<EnemyManager.eEnemyType>		m_aeEnemyTypeList = new List<EnemyManager.eEnemyType>();
	private TimerUtils 							m_oTimerLine;
	/// <summary>
	/// Overwritten from TowerManager on every scan that finds enemies.
	/// </summary>
	private int 								m_iMaxRayChain = 3;
	private GameObject							m_oActualLineStartObj;
	private FlyingEnemy							m_oCurrenFlyingTarget;
	
	public ZapperTower() : base()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
		m_oTimerLine = gameObject.AddComponent<TimerUtils>();
		m_aeEnemyTypeList.Add(EnemyManager.eEnemyType.TINYWINGS);
		m_aeEnemyTypeList.Add(EnemyManager.eEnemyType.ANGRYBIRD);
		
		m_aoRaysAnimManager = new AnimationManager[m_aoLightRays.Length];
		for (int iRayId = 0; iRayId < m_aoLightRays.Length; ++iRayId)
		{
			// Each ray must carry an AnimationManager, since Pause and UnPause call it without a
			// null check.
			m_aoRaysAnimManager[iRayId] = m_aoLightRays[iRayId].GetComponent<AnimationManager>();
			m_aoLightRays[iRayId].SetActive(false);
		}
		m_oTowerShotRndUtils.SetRandomArray(ma_sndTowerShot.Length);
	}

	void StopShootAnim()
	{
		// Emptying the list stops Update from redrawing the rays.
		m_aoEnemiesInRay.Clear();
		for (int iRayId = 0; iRayId < m_aoLightRays.Length; ++iRayId)
		{
			// Reparented because UpdateLigthRay detaches active rays from the tower.
			m_aoLightRays[iRayId].transform.parent = transform;
			m_aoLightRays[iRayId].SetActive(false);
		}
		if ((m_sShotAnimName != string.Empty) && (m_oAnimManager != null))
		{
			// Example: at upgrade 0 this plays the shot animation name with "1" appended.
			m_oAnimManager.PlayAnimationOnPoseFrame(m_sShotAnimName + (CurrentUpgrade+1));
		}
	}
	
	public override void Pause()
	{
		base.Pause();
		m_oTimerLine.Pause();
		for (int i = 0; i < m_aoRaysAnimManager.Length; ++i)
		{
			m_aoRaysAnimManager[i].PauseAnim();
		}
	}
	
	public override void UnPause()
	{
		base.UnPause();
		m_oTimerLine.UnPause();
		for (int i = 0; i < m_aoRaysAnimManager.Length; ++i)
		{
			m_aoRaysAnimManager[i].UnPauseAnim();
		}
	}
	
	public override void Activate (Texture[] aoCrackTexturesFront, Texture[] aoCrackTexturesRear)
	{
		base.Activate(aoCrackTexturesFront, aoCrackTexturesRear);
		m_aoEnemiesInRay.Clear();
	}
	
	public override void Deactivate()
	{
		Deactivate(true);
	}
	
	public override void Deactivate (bool bStopProjectile)
	{
		// Discarding first keeps a pending StopShootAnim from firing after deactivation; the rays
		// are hidden right away instead.
		m_oTimerLine.Discard();
		StopShootAnim();
		base.Deactivate(bStopProjectile);
	}
	
	protected override void ComputeTargetAttack()
	{
		// Example: frequency 2 gives a 0.5 s interval. While no enemy was in range last frame, the
		// scan runs every frame regardless of the timer.
		m_fTimeSinceLastShoot += Time.deltaTime;
		if (m_fTimeSinceLastShoot >= (1f/m_fShootFrequency) || m_bNoEnemiesInAreaLastFrame)
		{
			List<BaseEnemy> aoEnemies = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			
			m_oCurrentTarget = null;
			float fTargetValue = 1000f;
		
			if (aoEnemies.Count > 0)
			{
				m_bNoEnemiesInAreaLastFrame = false;
				m_oCurrentTarget = aoEnemies[0];
				bool bMyLittleHack = true;
				
				//hack in order to give doof player a chance of winning level while playing zapper with swarm and we don't want distanceFromPath of flying enemies to count because it's too low, and towers always shoot swarm
				if (aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS ||
				    aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
				    aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO ||
				    aoEnemies[0].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO)
				{
					bMyLittleHack = false;
				}
				
				// The target is the enemy with the lowest GetDistanceFromCenter value. Flying
				// types pass false, and with the strict comparison a tie keeps the earlier enemy.
				fTargetValue = (aoEnemies[0].EnemyMovement.GetDistanceFromCenter(bMyLittleHack, eTowerType));
				for (int i = 1; i < aoEnemies.Count; i++)
				{
					//hack in order to give doof player a chance of winning level while playing zapper with swarm and we don't want distanceFromPath of flying enemies to count because it's too low, and towers always shoot swarm
					bMyLittleHack = true;//hack
					if (aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS ||
					    aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
					    aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO ||
					    aoEnemies[i].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO)
					{
						bMyLittleHack = false;
					}
					
					if (fTargetValue > (aoEnemies[i].EnemyMovement.GetDistanceFromCenter(bMyLittleHack, eTowerType)))
					{
						fTargetValue = (aoEnemies[i].EnemyMovement.GetDistanceFromCenter(bMyLittleHack, eTowerType));
						m_oCurrentTarget = aoEnemies[i];
					}
				}
				
				m_aoEnemiesInRay.Clear();
				m_aoEnemiesInRay.Add(m_oCurrentTarget);

				// Example: a configured length of 3 becomes a limit of 2, so the loop adds one
				// enemy after the target and the chain holds at most 2.
				m_iMaxRayChain = Singleton<TowerManager>.Instance.GetMaxChainLength(((int)eTowerType), m_iCurrentUpgrade);
				m_iMaxRayChain--;		//because we add first enemy already a few lines before
				float fChainAttackDistance = Singleton<TowerManager>.Instance.GetChainAttackDistance((int)eTowerType, m_iCurrentUpgrade);
				// The first hop is searched within the defence distance around the target; later
				// hops use the chain attack distance around the last enemy added. The current list
				// is passed each time.
				BaseEnemy oClosestEnemy = Singleton<EnemyManager>.Instance.GetNearestEnemy(m_oCurrentTarget.transform.position, m_fDefenceDistance, m_aoEnemiesInRay);
				while(oClosestEnemy != null && m_aoEnemiesInRay.Count < m_iMaxRayChain)
				{
					m_aoEnemiesInRay.Add(oClosestEnemy);
					oClosestEnemy = Singleton<EnemyManager>.Instance.GetNearestEnemy(oClosestEnemy.transform.position, fChainAttackDistance, m_aoEnemiesInRay);
				}
				
				//now sorting enemies by distance from tower
				SortedDictionary<float, List<int>> oEnemiesSorted = new SortedDictionary<float, List<int>>();
				for(int iEnemyIndex = 0; iEnemyIndex < m_aoEnemiesInRay.Count; ++iEnemyIndex)
				{
					float fEnemyDistance = Vector3.Distance(m_aoEnemiesInRay[iEnemyIndex].transform.position, this.gameObject.transform.position);
					if (!oEnemiesSorted.ContainsKey(fEnemyDistance))
					{
						oEnemiesSorted.Add(fEnemyDistance, new List<int>());
					}
					oEnemiesSorted[fEnemyDistance].Add(iEnemyIndex);
				}
				BaseEnemy[] aoFinalEnemiesArray = new BaseEnemy[m_aoEnemiesInRay.Count];
				int iArrayIndex = 0;
				foreach (float fDistance in oEnemiesSorted.Keys)
				{
					foreach (int iSortedIndex in oEnemiesSorted[fDistance])
					{
						aoFinalEnemiesArray[iArrayIndex] = m_aoEnemiesInRay[iSortedIndex];
						iArrayIndex++;
					}
				}
				m_aoEnemiesInRay.Clear();
				for(int iEnemyIndex = 0; iEnemyIndex < aoFinalEnemiesArray.Length; ++iEnemyIndex)
				{
					m_aoEnemiesInRay.Add(aoFinalEnemiesArray[iEnemyIndex]);
				}
				
				if (m_aoEnemiesInRay.Count > 0)
				{
					// Shoot draws the rays before damage is applied, so enemies killed by this
					// volley are dropped on the next Update.
					Shoot();
					foreach (BaseEnemy oEnemy in aoFinalEnemiesArray)
					{
						// Example: base damage 10 with a flying multiplier of 1.5 deals 15. This
						// flying list also includes INHIBITORBOSS, unlike the targeting checks
						// above.
						float fDamage = Singleton<TowerManager>.Instance.GetDamage((int)eTowerType, (int)oEnemy.m_eEnemyType, CurrentUpgrade);
						if ((oEnemy.m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS) ||
						    (oEnemy.m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD) ||
							(oEnemy.m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO) ||
							(oEnemy.m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) ||
						    (oEnemy.m_eEnemyType == EnemyManager.eEnemyType.INHIBITORBOSS))//are flying
						{
							fDamage = fDamage * Singleton<TowerManager>.Instance.GetFlyingDmgMultiplier(((int)eTowerType), CurrentUpgrade);
						}
						oEnemy.EnemyHitForDamage(fDamage, eTowerType);
						Singleton<SFXManager>.Instance.Play(SFXEnum.TOWER_ZAPPER_ELECTRICITY_BALL, oEnemy.transform.position, oEnemy.transform, false);
					}
				}
			}
			else
			{
				m_bNoEnemiesInAreaLastFrame = true;
			}
			
			if (m_bNoEnemiesInAreaLastFrame)
			{
				// Takes back this frame's deltaTime so that time spent with no enemies does not
				// build up on the timer.
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
			else
			{
				if (m_fTimeSinceLastShoot >= (1f/m_fShootFrequency))
				{
					// Subtracting the interval keeps the overshoot. With a 0.5 s interval, a timer
					// at 0.53 becomes 0.03.
					m_fTimeSinceLastShoot -= (1f/m_fShootFrequency);
				}
			}
		} 
	}
	
	protected override void Shoot()//only the effect, the damage is elsewhere
	{
		m_bNoEnemiesInAreaLastFrame = false;
		if ((m_sShotAnimName != string.Empty) && (m_oAnimManager != null))
		{
			m_oAnimManager.PlayAnimation(m_sShotAnimName + (CurrentUpgrade+1), true);
		}
		// Always plays entry 0, even though Awake prepares a random order over every shot sound.
		if (ma_sndTowerShot.Length > 0)
		{
			Singleton<SoundManager>.Instance.PlaySound(oTowerAudioSource, ma_sndTowerShot[0]);
		}

		// Restarts the hide timer on each shot, so rays stay up for m_fShockAnimDuration after the
		// latest volley.
		m_oTimerLine.Start(m_fShockAnimDuration, StopShootAnim, true, false);
		UpdateLigthRay();
	}
	
	public override void PauseForCircleRot()
	{
		base.PauseForCircleRot();
		StopShootAnim();
	}
	
	void UpdateLigthRay()
	{//check if some enemies are dead
		// Dead enemies are dropped first so that no ray is drawn to them and the remaining rays
		// close up the chain.
		List<BaseEnemy> oEnemiesToRemove = new List<BaseEnemy>();
		foreach(BaseEnemy oEnemy in m_aoEnemiesInRay)
		{
			if (oEnemy.IsDead)
			{
				oEnemiesToRemove.Add(oEnemy);
			}
		}
		foreach(BaseEnemy oEnemy in oEnemiesToRemove)
		{
			m_aoEnemiesInRay.Remove(oEnemy);
		}
		
		for (int iRayId = 0; iRayId < m_aoLightRays.Length; ++iRayId)
		{
			m_aoLightRays[iRayId].transform.parent = transform;
			if (!m_aoLightRays[iRayId].activeInHierarchy)
			{
				m_aoLightRays[iRayId].SetActive(false);
			}
		}
		
		// With nothing left to draw, the tower animation stops and any rays activated earlier
		// remain as they are.
		if (m_aoEnemiesInRay.Count == 0)
		{
			if (m_oAnimManager != null)
			{
				m_oAnimManager.StopAnimation();
			}
			return; //nothing to do!
		}
		for (int iEnemyIndex = 0; iEnemyIndex < m_aoEnemiesInRay.Count; ++iEnemyIndex)
		{
			m_aoLightRays[iEnemyIndex].SetActive(true);
			// Detached so that the tower's transform does not affect the ray's world position and
			// scale.
			m_aoLightRays[iEnemyIndex].transform.parent = null;
			Vector3 vNewScale = m_aoLightRays[iEnemyIndex].transform.localScale;
			
			if (iEnemyIndex == 0)
			{
				m_aoLightRays[iEnemyIndex].transform.position = m_aoLightRayStartingPosition[CurrentUpgrade+1].transform.position;
				// The x scale is set to the segment length and, below, the right axis is turned
				// along the segment, stretching the ray from its start point to the enemy's
				// ProjectileTarget.
				vNewScale.x = Vector3.Distance(m_aoLightRayStartingPosition[CurrentUpgrade+1].transform.position, m_aoEnemiesInRay[iEnemyIndex].ProjectileTarget);
			}
			else
			{
				m_aoLightRays[iEnemyIndex].transform.position = m_aoEnemiesInRay[iEnemyIndex-1].ProjectileTarget;
				vNewScale.x = Vector3.Distance(m_aoEnemiesInRay[iEnemyIndex-1].ProjectileTarget, m_aoEnemiesInRay[iEnemyIndex].ProjectileTarget);
			}
			m_aoLightRays[iEnemyIndex].transform.right = Vector3.Normalize(m_aoEnemiesInRay[iEnemyIndex].ProjectileTarget - m_aoLightRays[iEnemyIndex].transform.position);
			m_aoLightRays[iEnemyIndex].transform.localScale = vNewScale;
		}
	}
	
	public override void Update()
	{	
		base.Update();
		
		// Redraws each frame so the rays follow moving enemies until StopShootAnim empties the
		// list.
		if (m_aoEnemiesInRay.Count > 0)
		{
			UpdateLigthRay();
		}
	}
}
