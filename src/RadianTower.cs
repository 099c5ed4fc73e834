/*
 * Attacks with an expanding wave instead of a projectile. When the interval passes with enemies in
 * range, StartRayAnimation shows the wave mesh and starts an iTween value from 0.4 to 1.0 over
 * m_fWaveExpansionTime. That tween drives UpdateScale, which sets the ratio, scale and fade. While
 * m_bPlayingAnim is set, every frame's ComputeTargetAttack calls Shoot, which damages all enemies
 * inside the wave's current radius, scaled by frame time. ScaleComplete runs when the tween ends
 * or on deactivation; it stops the tweens and resets the mesh. Activate computes once the mesh
 * scale whose edge reaches the defence distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RadianTower : BaseTower {

	/// <summary>
	/// Multiplied by the in-game count of this tower type to set each wave mesh at a slightly
	/// different depth.
	/// </summary>
	private const float m_kfWaveMeshZOffsett = 0.00001f;

	[SerializeField]
	private GameObject m_oParentRotator;

	[SerializeField]
	private float m_fWaveExpansionTime = 1.5f;
	[SerializeField]
	private float m_fWaveOscillationX;

	[SerializeField]
	private float m_fWaveOscillationY;

	[SerializeField]
	private float m_fWaveRotSpeed;

	/// <summary>
	/// Part of the expansion (0 to 1) after which the wave fades to transparent.
	/// </summary>
	[SerializeField]
	private float m_fWaveFadeOutAtRatio = 0.8f;

	public GameObject m_oRadianAttackMesh;

	private Vector3 m_v3RadiantBasePos;
	/// <summary>
	/// Wave size as a fraction of full scale, written by UpdateScale and read by Shoot for the
	/// damage radius.
	/// </summary>
	private float m_fCurrentRatio;
	/// <summary>
	/// Zero means the full-size scale has not yet been computed; Activate fills it once.
	/// </summary>
	private Vector3 m_vRadianBaseScale = Vector3.zero;
	private bool m_bPlayingAnim;

	public override void Awake() {

		base.Awake();
		m_iCurrentUpgrade = -1;
		m_v3RadiantBasePos = m_oRadianAttackMesh.transform.localPosition;
		m_vBaseScale = transform.localScale;
		m_qBaseRotation = transform.rotation;
		m_oAnimManager = gameObject.GetComponentInChildren<AnimationManager>();
		m_oRadianAttackMesh.SetActive(false);

		m_oTowerShotRndUtils.SetRandomArray(ma_sndTowerShot.Length);
	}

	protected override void Shoot() {
		// The damage radius grows with the wave: defence 4 at ratio 0.7 gives 2.8.
		List<BaseEnemy> aoEnemyInRange = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance * m_fCurrentRatio);
		for(int i = 0; i < aoEnemyInRange.Count; i++) {
			float fDamageVal = Singleton<TowerManager>.Instance.GetDamage((int)eTowerType, (int)aoEnemyInRange[i].m_eEnemyType, CurrentUpgrade);
			// Shoot runs every frame of the wave, so damage is multiplied by frame time: a table
			// value of 10 at 60 fps gives about 0.17 per frame.
			fDamageVal *= Time.deltaTime;
			aoEnemyInRange[i].EnemyHitForDamage(fDamageVal, true, eTowerType);
		}
	}

	public override void Deactivate(bool bStopProjectile) {
		base.Deactivate(bStopProjectile);
		// Ends any wave in progress so the mesh is reset and hidden.
		ScaleComplete();
	}

	protected override void ComputeTargetAttack() {

		// During a wave no timer time is added, so the next interval starts counting after the
		// wave ends.
		if(m_bPlayingAnim) {
			Shoot();
			return;
		}

		m_fTimeSinceLastShoot += Time.deltaTime;

		if(m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency || m_bNoEnemiesInAreaLastFrame) {

			List<BaseEnemy> aoEnemyInRange = Singleton<EnemyManager>.Instance.GetAllEnemyInRay(transform.position, m_fDefenceDistance);
			if (aoEnemyInRange.Count > 0) {
				m_bNoEnemiesInAreaLastFrame = false;
				// The flag is set after StartRayAnimation, so the next frame's ComputeTargetAttack
				// calls Shoot.
				StartRayAnimation();
				m_bPlayingAnim = true;
			} else {
				m_bNoEnemiesInAreaLastFrame = true;
			}

			if (m_fTimeSinceLastShoot >= 1.0f / m_fShootFrequency) {
				m_fTimeSinceLastShoot -= 1.0f / m_fShootFrequency;
			} else if (m_bNoEnemiesInAreaLastFrame) {
				m_fTimeSinceLastShoot -= Time.deltaTime;
			}
		}
	}

	public override void Pause() {
		base.Pause();
		iTween.Pause(gameObject);
		iTween.Pause(m_oRadianAttackMesh);
		iTween.Pause(m_oParentRotator);
	}

	public override void UnPause() {
		base.UnPause();
		iTween.Resume(gameObject);
		iTween.Resume(m_oRadianAttackMesh);
		iTween.Resume(m_oParentRotator);
	}

	public override void PauseForCircleRot() {
		base.PauseForCircleRot();
		iTween.Pause(gameObject);
		iTween.Pause(m_oRadianAttackMesh);
		iTween.Pause(m_oParentRotator);
	}

	public override void UnPauseForCircleRot() {
		base.UnPauseForCircleRot();
		iTween.Resume(gameObject);
		iTween.Resume(m_oRadianAttackMesh);
		iTween.Resume(m_oParentRotator);
	}

	public override void Activate(Texture[] aoCrackTexturesFront, Texture[] aoCrackTexturesRear) {
		base.Activate(aoCrackTexturesFront, aoCrackTexturesRear);
		// Vertex 0 with y zeroed is taken as the mesh radius. The scale is the x scale times
		// defence distance divided by that radius: scale 1, radius 2 and defence 5 give 2.5.
		if(m_vRadianBaseScale.Equals(Vector3.zero)) {
			Vector3 v3VertPos = m_oRadianAttackMesh.GetComponent<MeshFilter>().mesh.vertices[0];
			v3VertPos.y = 0.0f;
			float fMeshDistanceFromPivot = Vector3.Distance(m_oRadianAttackMesh.transform.position, m_oRadianAttackMesh.transform.TransformPoint(v3VertPos));
			float fScaleVal = m_oRadianAttackMesh.transform.localScale.x * m_fDefenceDistance / fMeshDistanceFromPivot;
			m_vRadianBaseScale = new Vector3(fScaleVal, fScaleVal, fScaleVal);
			m_oRadianAttackMesh.transform.localScale = m_vRadianBaseScale;
		}

		Vector3 v3MeshPos = m_oRadianAttackMesh.transform.localPosition;
		// Each added tower of this type moves the mesh a further m_kfWaveMeshZOffsett in z.
		v3MeshPos.z = RadianTower.m_kfWaveMeshZOffsett * Singleton<TowerManager>.Instance.GetTowerIngameCount((int)eTowerType);
		m_oRadianAttackMesh.transform.localPosition = v3MeshPos;

		m_oRadianAttackMesh.SetActive(false);
		// Stopping all tweens means a reactivated tower starts without a leftover wave.
		iTween.Stop(gameObject);
		iTween.Stop(m_oRadianAttackMesh);
		iTween.Stop(m_oParentRotator);
	}

	private void StartRayAnimation() {
		if(m_sShotAnimName != string.Empty && m_oAnimManager != null) {
			m_oAnimManager.PlayAnimation(m_sShotAnimName + (CurrentUpgrade + 1), true);
		}
		// The sound plays only while the tower is active.
		if(ma_sndTowerShot.Length > 0 && m_bIsActive) {
			int iRnd = m_oTowerShotRndUtils.GetNextRandom();
			Singleton<SoundManager>.Instance.PlaySoundOneShot(ma_sndTowerShot[iRnd]);
		}

		m_oRadianAttackMesh.SetActive(true);
		// Starts at 0.4 of full size to match the tween's starting value.
		m_oRadianAttackMesh.transform.localScale = m_vRadianBaseScale * 0.4f;
		// Resets to opaque, because UpdateScale fades the alpha near the end of the last wave.
		m_oRadianAttackMesh.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		StartRotation();

		// iTween calls UpdateScale and ScaleComplete by name, so renaming either method stops the
		// wave from growing or ending.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.4f, "to", 1.0f, "time", m_fWaveExpansionTime, "onupdate", "UpdateScale", "onupdatetarget", gameObject, "oncomplete", "ScaleComplete", "oncompletetarget", gameObject));
	}

	private void ScaleComplete() {
		iTween.Stop(gameObject);
		iTween.Stop(m_oRadianAttackMesh);
		iTween.Stop(m_oParentRotator);

		m_bPlayingAnim = false;
		m_oRadianAttackMesh.transform.localScale = m_vRadianBaseScale;
		m_oRadianAttackMesh.transform.localPosition = m_v3RadiantBasePos;
		m_oRadianAttackMesh.SetActive(false);
	}

	private void UpdateScale(float fValue) {
		m_fCurrentRatio = fValue;
		m_oRadianAttackMesh.transform.localScale = new Vector3(m_fCurrentRatio * m_vRadianBaseScale.x, m_fCurrentRatio * m_vRadianBaseScale.y, m_fCurrentRatio * m_vRadianBaseScale.z);
		// Maps the tween value 0.4–1.0 onto 0–1. With the fade starting at 0.8, a value of 0.94
		// gives 0.9, so opacity is 1 − 0.1 / 0.2 = 0.5.
		float fFadeOutRatio = (fValue - 0.4f) / 0.6f;
		if(fFadeOutRatio >= m_fWaveFadeOutAtRatio) { 
			float fNormalizedOpacity = 1.0f - (fFadeOutRatio - m_fWaveFadeOutAtRatio) / (1.0f - m_fWaveFadeOutAtRatio);
			m_oRadianAttackMesh.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, fNormalizedOpacity);
		}
	}

	private void StartRotation() {
		// The turn is set to last 0.4 s longer than the expansion, but ScaleComplete stops it when
		// the expansion ends.
		iTween.RotateBy(m_oRadianAttackMesh, iTween.Hash("z", m_fWaveRotSpeed, "time", m_fWaveExpansionTime + 0.4f, "easetype", iTween.EaseType.easeOutSine));
	}
}
