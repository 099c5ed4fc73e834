/*
 * Rolls the match back a fixed number of waves. On launch it stops spawning and hides enemies,
 * restores combo, lives, money, wave label and every slot's tower from a saved wave snapshot, and
 * shows a spinning clock. FinishLaunch resumes spawning from the snapshot's wave and hides the
 * clock, while StopPowerUp stops the sound at once and hides the clock. WaveStarted must be called
 * as each wave begins so that the snapshot is chosen from the current wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewindPowerUp : BasePowerUp
{
	/// <summary>
	/// Degrees per second, so the clock hand makes one full turn each second.
	/// </summary>
	private const float mk_fRotationSpeed = 360f;

	[SerializeField] private InGameGUI m_oInGameGUI;
	[SerializeField] private GameObject m_oSFX_PlayPosition;
	[SerializeField] private GameObject m_oClock;
	[SerializeField] private GameObject m_oClockHand;
	[SerializeField] private int m_iWavesRewinded;

	private PlayWaveStatistics m_oPlayWaveStatistic;
	private int m_intActualWave;
	private float m_fCurrentAngle;
	private bool m_bPaused;

	/// <summary>
	/// Index of the looping rewind sound; -1 when none is playing.
	/// </summary>
	private int m_iSFXIndex = -1;

	public override void Launch()
	{
		if (!m_bIsActive)
		{
			SpawnManager.Instance.StopSpawn();
			SpawnManager.Instance.LevelSelected();
			EnemyManager.Instance.HideAllEnemies();
			// Clamped to the first snapshot: at wave 5 with 2 rewound waves it uses snapshot 3,
			// while at wave 1 it uses snapshot 0.
			if (m_intActualWave < m_iWavesRewinded)
			{
				m_oPlayWaveStatistic = GameManager.Instance.GetPlayWaveStatistic(0);
			}
			else
			{
				m_oPlayWaveStatistic = GameManager.Instance.GetPlayWaveStatistic(m_intActualWave - m_iWavesRewinded);
			}
			Rewind();

			m_iSFXIndex = SFXManager.Instance.Play(SFXEnum.PU_REWIND, m_oSFX_PlayPosition.transform.position, true);

			m_oClock.SetActive(true);
			m_oClockHand.SetActive(true);

			CirclesManager.Instance.DiscardTouch();
			base.Launch();
		}
	}

	protected override void Pause()
	{
		if (m_bIsActive && !m_bPaused)
		{
			base.Pause();
			m_bPaused = true;

			if (m_iSFXIndex != -1)
			{
				SFXManager.Instance.Pause(SFXEnum.PU_REWIND, m_iSFXIndex);
			}
		}
	}

	protected override void UnPause()
	{
		if (m_bIsActive && m_bPaused)
		{
			base.UnPause();
			m_bPaused = false;

			if (m_iSFXIndex != -1)
			{
				SFXManager.Instance.Unpause(SFXEnum.PU_REWIND, m_iSFXIndex);
			}
		}
	}

	public override void FinishLaunch()
	{
		if (m_bIsActive)
		{
			SpawnManager.Instance.StartSpawn(m_oPlayWaveStatistic.m_iWave);

			if (m_iSFXIndex != -1)
			{
				SFXManager.Instance.Stop(SFXEnum.PU_REWIND, m_iSFXIndex, false);
			}
			ResetClock();
			base.FinishLaunch();
		}
	}

	private void ResetClock()
	{
		m_oClock.SetActive(false);
		m_oClockHand.SetActive(false);
		m_fCurrentAngle = 0.0f;
	}

	protected override void StopPowerUp()
	{
		if (m_iSFXIndex != -1)
		{
			SFXManager.Instance.Stop(SFXEnum.PU_REWIND, m_iSFXIndex, true);
			m_iSFXIndex = -1;
		}
		ResetClock();
		base.StopPowerUp();
	}

	/// <summary>
	/// The hand turns forward and the clock backward by the same angle, e.g. 180 degrees after half
	/// a second; ResetClock sets the angle back to zero.
	/// </summary>
	public void Update()
	{
		if (m_bIsActive && !m_bPaused)
		{
			m_fCurrentAngle += Time.deltaTime * mk_fRotationSpeed;
			m_oClockHand.transform.rotation = Quaternion.Euler(0f, 0f, m_fCurrentAngle);
			m_oClock.transform.rotation = Quaternion.Euler(0f, 0f, -m_fCurrentAngle);
		}
	}

	public void WaveStarted(int iWave)
	{
		m_intActualWave = iWave;
	}

	private void Rewind()
	{
		ComboManager.Instance.SetComboMatch(m_oPlayWaveStatistic.m_dicComboCounter);
		PlayerBase.Instance.CurrentPlayerLives = m_oPlayWaveStatistic.m_iLife;
		StoreManager.Instance.m_oInMatchStore.Money = m_oPlayWaveStatistic.m_iCoins;

		m_oInGameGUI.UpdateWaveLabel(m_oPlayWaveStatistic.m_iWave);

		int iCurrentLevel = LevelsManager.Instance.GetCurrentLevel();
		Circle[] ascpCircles = CirclesManager.Instance.m_aoLevelCircles[iCurrentLevel].m_ascpCircles;
		for (int i = 0; i < ascpCircles.Length; i++)
		{
			SlotsManager oSlotManager = ascpCircles[i].GetComponent<SlotsManager>();

			// Slot availability is updated for the snapshot's wave before towers are restored.
			oSlotManager.CheckSlotAvailability(m_oPlayWaveStatistic.m_iWave);

			List<Slot> aoSlotTemp = oSlotManager.GetSlots();
			for (int j = 0; j < aoSlotTemp.Count; j++)
			{
				BaseTower oTower = aoSlotTemp[j].GetSlotTower();
				// Slots that are empty both now and in the snapshot are skipped.
				if (oTower != null || m_oPlayWaveStatistic.GetTowerSlot(i, j) != null)
				{
					PlayWaveStatistics.TowerSlot oTowerSlot = m_oPlayWaveStatistic.GetTowerSlot(i, j);
					// Reaching here means the slot has a tower the snapshot lacks, so that tower
					// is removed and the slot reset.
					if (oTowerSlot == null)
					{
						oTower.Deactivate();
						aoSlotTemp[j].Reset();
						aoSlotTemp[j].Show();
					}
					else if (oTower != null && (int)oTower.eTowerType == oTowerSlot.m_iType)
					{
						if (oTower.CurrentUpgrade != oTowerSlot.m_iUpgrade)
						{
							oTower.ForceUpgrade(oTowerSlot.m_iUpgrade);
						}
					}
					else
					{
						if (oTower != null) oTower.Deactivate();
						aoSlotTemp[j].Reset();
						aoSlotTemp[j].Show();

						// Money is raised by the new tower's creation cost before the tower is
						// fetched and placed at its saved upgrade.
						StoreManager.Instance.m_oInMatchStore.Money += TowerManager.Instance.GetCreationTowerCost(oTowerSlot.m_iType);
						BaseTower oNewTower = TowerManager.Instance.GetNewTower(oTowerSlot.m_iType);
						aoSlotTemp[j].SetTowerOnSlot(oNewTower);
						oNewTower.ForceUpgrade(oTowerSlot.m_iUpgrade);
					}
				}
			}
		}
	}

}
