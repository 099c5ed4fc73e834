/*
 * Fires a beam at the nearest enemy in range and damages every enemy lying within the beam width
 * of the line toward it. The beam object is shown, turned toward the target, and hidden again
 * after m_oLaserTime by a timer. The beam width from TowerManager for this tower type and upgrade
 * sets both the beam's x scale and the hit distance. The beam texture is picked by upgrade. As
 * with ice towers, a timer started in Activate creates barriers to neighbouring laser towers and
 * records each link on both towers.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserTower : BaseTower {

	[SerializeField]
	private GameObject m_oLaserBeam;
	[SerializeField]
	private float m_oLaserTime;
	[SerializeField]
	private BarrierManager.eBarrierType m_eBarrierType;

	[SerializeField]
	private Texture[] m_atexLaserBeam;

	private BarrierManager m_oBarrierManager;
	private TimerUtils m_oLaserTimer;
	private float m_fDistanceFromCenter;
	private float m_fDistanceFromLaser;
	private TimerUtils m_oBarrierStupTimer;
	private List<LaserTower> m_aoLaserLinkedToMe = new List<LaserTower>();

	public override void Awake() {
		base.Awake();
		m_oBarrierManager = Singleton<TowerManager>.Instance.GetBarrierManager();
		m_oLaserTimer = gameObject.AddComponent<TimerUtils>();
		m_oBarrierStupTimer = gameObject.AddComponent<TimerUtils>();

		// The beam's x scale is set to the width at the current upgrade so the visible beam
		// matches the hit width.
		Vector3 oLaserScale = m_oLaserBeam.transform.localScale;
		oLaserScale.x = Singleton<TowerManager>.Instance.GetLaserBeamWidth((int)eTowerType, CurrentUpgrade);
		m_oLaserBeam.transform.localScale = oLaserScale;
		// Sizes the random sound picker to the number of shot sounds.
		m_oTowerShotRndUtils.SetRandomArray(ma_sndTowerShot.Length);
		m_oLaserBeam.SetActive(false);
	}

	public override void Activate(Texture[] aoCrackTexturesFront, Texture[] aoCrackTexturesRear) {
		base.Activate(aoCrackTexturesFront, aoCrackTexturesRear);
		SetLaserBeamTexture();
		m_oBarrierStupTimer.Start(0.33f, CheckCloseLaser, true, false);
	}

	public override void Upgrade(int iCost) {
		base.Upgrade(iCost);
		SetLaserBeamTexture();
	}

	private void SetLaserBeamTexture() {
		// Uses element CurrentUpgrade + 1: with 3 textures, upgrades 0 and 1 get elements 1 and 2.
		// Beyond that the current texture is kept.
		if(CurrentUpgrade + 1 < m_atexLaserBeam.Length) {
			m_oLaserBeam.GetComponent<Renderer>().material.mainTexture = m_atexLaserBeam[CurrentUpgrade + 1];
		}
	}

	protected override void ComputeTargetAttack() {

		m_fTimeSinceLastShoot += Time.deltaTime;
		if(m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame) {

			BaseEnemy oCurrentEnemy = Singleton<EnemyManager>.Instance.GetNearestEnemy(transform.position, m_fDefenceDistance);
			if(oCurrentEnemy != null) {
				m_fDistanceFromLaser = Singleton<TowerManager>.Instance.GetLaserBeamWidth((int)eTowerType, CurrentUpgrade);
				Vector3 V3direction = (oCurrentEnemy.transform.position - transform.position);
				V3direction = Vector3.Normalize(V3direction);
				// The hit test is 2D in x and y: enemies within the beam width of the ray from the
				// tower toward the nearest enemy are hit, including those beyond it.
				List<BaseEnemy> aoCurrentEnemy = Singleton<EnemyManager>.Instance.GetAllEnemyDistanFromRay(new Vector2(transform.position.x, transform.position.y), new Vector2(V3direction.x, V3direction.y), m_fDistanceFromLaser);

				// Must be set before Shoot, which aims the beam at this target's ProjectileTarget.
				m_oCurrentTarget = oCurrentEnemy;
				for(int i = 0; i < aoCurrentEnemy.Count; i++) {
					// Each enemy on the ray takes one full hit per shot, looked up by tower type,
					// enemy type and upgrade, whatever its distance.
					float fDamageVal = Singleton<TowerManager>.Instance.GetDamage((int)eTowerType, (int)aoCurrentEnemy[i].m_eEnemyType, CurrentUpgrade);
					aoCurrentEnemy[i].EnemyHitForDamage(fDamageVal, eTowerType);
				}

				Shoot();
				m_bNoEnemiesInAreaLastFrame = false;
			} else {
				m_bNoEnemiesInAreaLastFrame = true;
			}

			// Same timer handling as the other towers: keep the overshoot after a shot, or take
			// back this frame's delta while idle.
			if (m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency) {
				m_fTimeSinceLastShoot -= 1.0f / m_fShootFrequency;
			} else if (m_bNoEnemiesInAreaLastFrame) {
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
		}
	}

	protected override void Shoot() {

		m_oLaserBeam.SetActive(true);
		m_oLaserBeam.GetComponent<LaserBeam>().SetTower(this);
		Vector3 V3ShotDirection = (m_oCurrentTarget.ProjectileTarget - transform.position);
		V3ShotDirection.Normalize();

		if(ma_sndTowerShot.Length > 0) {
			int iRnd = m_oTowerShotRndUtils.GetNextRandom();
			Singleton<SoundManager>.Instance.PlaySound(oTowerAudioSource, ma_sndTowerShot[iRnd]);
		}

		if(m_sShotAnimName != string.Empty && m_oAnimManager != null) {
			m_oAnimManager.PlayAnimation(m_sShotAnimName + (CurrentUpgrade + 1), true);
		}

		//Compute new angle and rotate that direction
		m_oLaserBeam.transform.RotateAround(transform.position, Vector3.forward, VectorUtils.Angle(m_oLaserBeam.transform.up, Vector3.forward, V3ShotDirection));
		// Restarting the timer on each shot keeps the beam visible for m_oLaserTime after the
		// latest shot.
		m_oLaserTimer.Start(m_oLaserTime, FinishLaserShot, true, false);
	}

	/// <summary>
	/// An upgrade rescales the beam and refreshes the hit width to the new level's value.
	/// </summary>
	protected override void InternalUpgrade() {
		base.InternalUpgrade();
		Vector3 oLaserScale = m_oLaserBeam.transform.localScale;
		oLaserScale.x = Singleton<TowerManager>.Instance.GetLaserBeamWidth((int)eTowerType, CurrentUpgrade);
		m_oLaserBeam.transform.localScale = oLaserScale;
		m_fDistanceFromLaser = Singleton<TowerManager>.Instance.GetLaserBeamWidth((int)eTowerType, CurrentUpgrade);
	}

	/// <summary>
	/// The beam is hidden and its timer discarded, so a shot in progress is cut short.
	/// </summary>
	public override void Pause() {
		base.Pause();
		m_oLaserBeam.SetActive(false);
		m_oLaserTimer.Discard();
	}

	/// <summary>
	/// Also hides the beam; it stays hidden until the next Shoot.
	/// </summary>
	public override void UnPause() {
		base.UnPause();
		m_oLaserBeam.SetActive(false);
		m_oLaserTimer.Discard();
	}

	private void FinishLaserShot() {
		m_oLaserBeam.SetActive(false);
	}

	public override void Deactivate() {
		Deactivate(true);
	}

	public override void Deactivate(bool bStopProjectile) {
		// The beam is hidden before the base deactivation runs.
		if(m_oLaserBeam.activeInHierarchy) {
			m_oLaserBeam.SetActive(false);
		}
		base.Deactivate(bStopProjectile);
	}

	public bool IsLinkedTo(LaserTower oLaser) {
		return m_aoLaserLinkedToMe.Contains(oLaser);
	}

	public void LinkToLaser(LaserTower oLaser) {
		m_aoLaserLinkedToMe.Add(oLaser);
	}

	public void RemoveLinkToLaser(LaserTower oLaser) {
		m_aoLaserLinkedToMe.Remove(oLaser);
	}

	private void CheckCloseLaser() {
		Slot[] aoFreeSlot = GetParentCircle().gameObject.GetComponent<SlotsManager>().GetSlotToLink(this);
		for(int i = 0; i < aoFreeSlot.Length; i++) {
			LaserTower oLaser = aoFreeSlot[i] == null || aoFreeSlot[i].GetSlotTower() == null ? null : aoFreeSlot[i].GetSlotTower().GetComponent<LaserTower>();
			if(oLaser != null && aoFreeSlot[i].gameObject.activeInHierarchy && !oLaser.IsLinkedTo(this)) {
				BaseBarrier oBarrier = m_oBarrierManager.GetNewBarrier((int)m_eBarrierType);
				oBarrier.Setup(this, oLaser);
				LinkToLaser(oLaser);
				oLaser.LinkToLaser(this);
			}
		}
	}

}
