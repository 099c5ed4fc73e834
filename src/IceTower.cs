/*
 * Picks one enemy to shoot each shot interval and links this tower to neighbouring ice towers with
 * barriers. A timer started in Activate with 0.33 seconds calls CheckCloseIce, which asks the
 * parent circle's SlotsManager for slots, creates a barrier to each ice tower found there that is
 * not yet linked, and records the link on both towers. ComputeTargetAttack reads those links: it
 * drops any enemy a linked ice tower is currently targeting. Among the enemies left in range it
 * chooses the one with the smallest distance from centre. Enemies stopped by a power-up or
 * projectile are dropped as well.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IceTower : BaseTower {

	[SerializeField]
	private BarrierManager.eBarrierType m_eBarrierType;

	private BarrierManager m_oBarrierManager;
	private TimerUtils m_oTimer;
	/// <summary>
	/// Ice towers joined to this one by a barrier; CheckCloseIce adds each pair to both sides at
	/// once, and List.Remove drops only the first match if an entry appears twice.
	/// </summary>
	private List<IceTower> m_aoIceLinkedToMe = new List<IceTower>();

	public override void Awake() {
		base.Awake();
		m_oBarrierManager = Singleton<TowerManager>.Instance.GetBarrierManager();
		m_oTimer = gameObject.AddComponent<TimerUtils>();
	}

	public bool IsLinkedTo(IceTower oIce) {
		return m_aoIceLinkedToMe.Contains(oIce);
	}
	public void LinkToIce(IceTower oIce) {
		m_aoIceLinkedToMe.Add(oIce);
	}
	public void RemoveLinkToIce(IceTower oIce) {
		m_aoIceLinkedToMe.Remove(oIce);
	}

	private void CheckCloseIce() {
		Slot[] aoFreeSlot = GetParentCircle().gameObject.GetComponent<SlotsManager>().GetSlotToLink(this);
		// A null result means there are no slots to link, so no barrier is made.
		if (aoFreeSlot == null) {
			return;
		}
		IceTower oIce;
		for (int i = 0; i < aoFreeSlot.Length; i++) {
			// Empty or missing slots, and slot towers with no IceTower component, give null and
			// are skipped.
			oIce = aoFreeSlot[i] == null || aoFreeSlot[i].GetSlotTower() == null ? null : aoFreeSlot[i].GetSlotTower().GetComponent<IceTower>();
			// Links are added to both towers together, so this check on the neighbour's list stops
			// a second barrier when the neighbour runs its own CheckCloseIce for the same pair.
			if(oIce != null && aoFreeSlot[i].gameObject.activeInHierarchy && !oIce.IsLinkedTo(this)) {
				BaseBarrier oBarrier = m_oBarrierManager.GetNewBarrier((int)m_eBarrierType);
				oBarrier.Setup(this, oIce);
				LinkToIce(oIce);
				oIce.LinkToIce(this);
			}
		}
	}

	public override void Activate(Texture[] aoCrackTexturesFront, Texture[] aoCrackTexturesRear) {
		base.Activate(aoCrackTexturesFront, aoCrackTexturesRear);
		m_oTimer.Start(0.33f, CheckCloseIce, true, false);
	}

	/// <summary>
	/// Read by linked ice towers so they skip this tower's target.
	/// </summary>
	public BaseEnemy GetCurrentTarget() {
		return m_oCurrentTarget;
	}

	protected override void ComputeTargetAttack() {

		m_fTimeSinceLastShoot += Time.deltaTime;

		// Runs once the interval (1 / m_fShootFrequency, e.g. frequency 2 gives 0.5 s) has passed,
		// or on every frame while the last check found nothing, so an idle tower fires as soon as
		// an enemy enters.
		if(m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame) {

			List<BaseEnemy> aoEnemyInRange = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			List<BaseEnemy> aoEnemyIgnore = new List<BaseEnemy>();
			for(int i = 0; i < aoEnemyInRange.Count; i ++) {
				if(aoEnemyInRange[i].IsStopByPowerUpActive() || aoEnemyInRange[i].IsStopByProjectileActive()) {
					aoEnemyIgnore.Add(aoEnemyInRange[i]);
				}
			}
			for(int i = 0; i < m_aoIceLinkedToMe.Count; i++) {
				if(m_aoIceLinkedToMe[i].GetCurrentTarget() != null) {
					aoEnemyIgnore.Add(m_aoIceLinkedToMe[i].GetCurrentTarget());
				}
			}
			// Each Remove takes out one occurrence, so an enemy listed twice in the ignore list is
			// still removed.
			for(int i = 0; i < aoEnemyIgnore.Count; i ++) {
				aoEnemyInRange.Remove(aoEnemyIgnore[i]);
			}

			m_oCurrentTarget = null;
			float fDistanceFromCenter = 1000.0f;
			if (aoEnemyInRange.Count > 0) {
				m_bNoEnemiesInAreaLastFrame = false;
				m_oCurrentTarget = aoEnemyInRange[0];
				// False for the four listed enemy types and true for all others; the flag changes
				// how GetDistanceFromCenter measures.
				bool bSlowDownWallOrPath = true;
				if(aoEnemyInRange[0].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS || aoEnemyInRange[0].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
					aoEnemyInRange[0].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO || aoEnemyInRange[0].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) {
					bSlowDownWallOrPath = false;
				}
				fDistanceFromCenter = aoEnemyInRange[0].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
				for (int i = 1; i < aoEnemyInRange.Count; i++) {
					bSlowDownWallOrPath = true;
					if(aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.TINYWINGS || aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.ANGRYBIRD ||
						aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.MOSQUITO || aoEnemyInRange[i].m_eEnemyType == EnemyManager.eEnemyType.TIGERMOSQUITO) {
						bSlowDownWallOrPath = false;
					}
					// Strict comparison keeps the earlier enemy when distances are equal.
					if(fDistanceFromCenter > aoEnemyInRange[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType)) {
						fDistanceFromCenter = aoEnemyInRange[i].EnemyMovement.GetDistanceFromCenter(bSlowDownWallOrPath, eTowerType);
						m_oCurrentTarget = aoEnemyInRange[i];
					}
				}
			} else {
				m_bNoEnemiesInAreaLastFrame = true;
			}

			if(m_oCurrentTarget != null) {
				Shoot();
			}
			// Subtracting one interval keeps the overshoot (0.6 s against 0.5 s leaves 0.1 s). If
			// the tower is idle, this frame's delta is taken back so the timer does not build up
			// while no enemy is in range. An enemy found before the interval ends gets a shot at
			// once and the timer keeps counting.
			if (m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency) {
				m_fTimeSinceLastShoot -= 1.0f / m_fShootFrequency;
			} else if (m_bNoEnemiesInAreaLastFrame) {
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
		}
	}
}
