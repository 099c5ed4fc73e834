/*
 * Temporarily raises every tower below upgrade level 2 on the current level's active slots by one
 * level. It plays a looping effect on each raised tower and on every empty active slot. Launch
 * records the affected slots in parallel lists, each slot's effect index sitting at the same
 * position in the matching index list. Update then stops effects whose slot has gained or lost a
 * tower, and FinishLaunch reverts the temporary upgrades. An index of -1 marks an effect already
 * stopped, so later stop passes skip it. Pause and UnPause freeze and resume both effect sets and
 * the empty-slot timer along with the base.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpPowerUp : BasePowerUp
{
	[SerializeField] private float m_fEmptySlotFXDuration;

	/// <summary>
	/// Set only through Pause and UnPause; while true, Update skips the tower checks. StopPowerUp
	/// clears it.
	/// </summary>
	private bool m_bPaused;
	/// <summary>
	/// Added as a component in Start, so Launch relies on Start having run; it times how long the
	/// empty-slot effects play.
	/// </summary>
	private TimerUtils m_oTimerEmptySlot;
	/// <summary>
	/// Slots whose tower got the temporary upgrade; same order and length as m_aiSFXIndex.
	/// </summary>
	private List<Slot> m_aoUpgradedTowers = new List<Slot>();
	/// <summary>
	/// Active slots that were empty at launch; same order and length as m_aiSFXEmptySlotsIndex.
	/// </summary>
	private List<Slot> m_aoNoTowers = new List<Slot>();
	private List<int> m_aiSFXIndex = new List<int>();
	private List<int> m_aiSFXEmptySlotsIndex = new List<int>();

	protected override void Start()
	{
		base.Start();
		m_oTimerEmptySlot = gameObject.AddComponent<TimerUtils>();
	}

	private void Update()
	{
		if (m_bIsActive && !m_bPaused)
		{
			CheckTowers();
		}
	}

	/// <summary>
	/// A tower placed on a formerly empty slot stops that slot's effect at once, and a tower
	/// removed from an upgraded slot stops its effect; writing -1 makes each effect stop only once.
	/// </summary>
	private void CheckTowers()
	{
		for (int i = 0; i < m_aoNoTowers.Count; i++)
		{
			if (m_aoNoTowers[i].GetSlotTower() != null)
			{
				if (m_aiSFXEmptySlotsIndex[i] != -1)
				{
					SFXManager.Instance.Stop(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXEmptySlotsIndex[i], true);
					m_aiSFXEmptySlotsIndex[i] = -1;
				}
			}
		}

		for (int i = 0; i < m_aoUpgradedTowers.Count; i++)
		{
			if (m_aoUpgradedTowers[i].GetSlotTower() == null && m_aiSFXIndex[i] != -1)
			{
				SFXManager.Instance.Stop(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXIndex[i], true);
				m_aiSFXIndex[i] = -1;
			}
		}
	}

	public override void Launch()
	{
		if (!m_bIsActive)
		{
			base.Launch();

			int iCurrentLevel = LevelsManager.Instance.GetCurrentLevel();
			int iCircles = CirclesManager.Instance.m_aoLevelCircles[iCurrentLevel].m_ascpCircles.Length;
			Circle[] ascpCircles = CirclesManager.Instance.m_aoLevelCircles[iCurrentLevel].m_ascpCircles;

			m_aiSFXIndex.Clear();
			m_aiSFXEmptySlotsIndex.Clear();
			m_aoUpgradedTowers.Clear();
			m_aoNoTowers.Clear();

			for (int i = 0; i < iCircles; i++)
			{
				SlotsManager oSlotManager = ascpCircles[i].GetComponent<SlotsManager>();
				List<Slot> aoSlotTemp = oSlotManager.GetSlots();

				for (int j = 0; j < aoSlotTemp.Count; j++)
				{
					if (aoSlotTemp[j].gameObject.activeInHierarchy)
					{
						BaseTower oTower = aoSlotTemp[j].GetSlotTower();
						if (oTower != null)
						{
							// Towers at level 2 or higher are left alone and get no effect, e.g. a
							// tower at level 1 goes to 2, while one already at 2 is skipped.
							if (oTower.CurrentUpgrade < 2)
							{
								oTower.ForceUpgrade(oTower.CurrentUpgrade + 1);
								oTower.TemporaryUpgrade(true);

								m_aoUpgradedTowers.Add(aoSlotTemp[j]);
								m_aiSFXIndex.Add(SFXManager.Instance.Play(SFXEnum.PU_LEVELUP_TOWERS, aoSlotTemp[j].transform.position, aoSlotTemp[j].transform, SFXManager.Hash("simulationSpace", ParticleSystemSimulationSpace.Local), true));
							}
						}
						else
						{
							m_aoNoTowers.Add(aoSlotTemp[j]);
							m_aiSFXEmptySlotsIndex.Add(SFXManager.Instance.Play(SFXEnum.PU_LEVELUP_TOWERS, aoSlotTemp[j].transform.position, aoSlotTemp[j].transform, SFXManager.Hash("simulationSpace", ParticleSystemSimulationSpace.Local), true));
						}
					}
				}
			}

			// Empty-slot effects end on their own timer through the parameterless
			// StopEmptySlotsFX, apart from the power-up's own duration.
			if (m_aiSFXEmptySlotsIndex.Count > 0)
			{
				m_oTimerEmptySlot.Start(m_fEmptySlotFXDuration, StopEmptySlotsFX, true, false);
			}

			// With no tower upgraded, the base timer finishes the power-up after the empty-slot
			// duration.
			if (m_aiSFXIndex.Count == 0)
			{
				m_oTimer.Start(m_fEmptySlotFXDuration, FinishLaunch, true, false);
			}
		}
	}

	protected override void Pause()
	{
		if (m_bIsActive && !m_bPaused)
		{
			m_bPaused = true;
			base.Pause();

			if (m_oTimerEmptySlot.IsRunning)
			{
				m_oTimerEmptySlot.Pause();
			}

			for (int i = 0; i < m_aiSFXIndex.Count; i++)
			{
				SFXManager.Instance.Pause(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXIndex[i]);
			}
			for (int i = 0; i < m_aiSFXEmptySlotsIndex.Count; i++)
			{
				SFXManager.Instance.Pause(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXEmptySlotsIndex[i]);
			}
		}
	}

	protected override void UnPause()
	{
		if (m_bIsActive && m_bPaused)
		{
			m_bPaused = false;
			base.UnPause();

			if (m_oTimerEmptySlot.IsPaused)
			{
				m_oTimerEmptySlot.UnPause();
			}

			for (int i = 0; i < m_aiSFXIndex.Count; i++)
			{
				SFXManager.Instance.Unpause(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXIndex[i]);
			}
			for (int i = 0; i < m_aiSFXEmptySlotsIndex.Count; i++)
			{
				SFXManager.Instance.Unpause(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXEmptySlotsIndex[i]);
			}
		}
	}

	public override void FinishLaunch()
	{
		if (m_bIsActive)
		{
			StopEmptySlotsFX(false);
			StopSlotsFX(false);

			for (int i = 0; i < m_aoUpgradedTowers.Count; i++)
			{
				// Only towers still on their slot and still flagged as temporarily upgraded are
				// lowered back one level.
				if (m_aoUpgradedTowers[i].GetSlotTower() != null && m_aoUpgradedTowers[i].GetSlotTower().IsTemporaryUpgraded())
				{
					m_aoUpgradedTowers[i].GetSlotTower().ForceUpgrade(m_aoUpgradedTowers[i].GetSlotTower().CurrentUpgrade - 1);
					m_aoUpgradedTowers[i].GetSlotTower().TemporaryUpgrade(false);
				}
			}

			base.FinishLaunch();
		}
	}

	/// <summary>
	/// Stops both effect sets immediately by passing true, whereas FinishLaunch passes false.
	/// </summary>
	protected override void StopPowerUp()
	{
		StopEmptySlotsFX(true);
		StopSlotsFX(true);

		m_bPaused = false;

		base.StopPowerUp();
	}

	/// <summary>
	/// Parameterless form used as the timer callback.
	/// </summary>
	private void StopEmptySlotsFX()
	{
		StopEmptySlotsFX(false);
	}

	/// <summary>
	/// Only an immediate stop marks the index -1; a non-immediate stop leaves it, so a later
	/// immediate call stops it again.
	/// </summary>
	private void StopEmptySlotsFX(bool bNow)
	{
		for (int i = 0; i < m_aiSFXEmptySlotsIndex.Count; i++)
		{
			if (m_aiSFXEmptySlotsIndex[i] != -1)
			{
				SFXManager.Instance.Stop(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXEmptySlotsIndex[i], bNow);

				if (bNow)
				{
					m_aiSFXEmptySlotsIndex[i] = -1;
				}
			}
		}
	}

	private void StopSlotsFX(bool bNow)
	{
		for (int i = 0; i < m_aiSFXIndex.Count; i++)
		{
			if (m_aiSFXIndex[i] != -1)
			{
				SFXManager.Instance.Stop(SFXEnum.PU_LEVELUP_TOWERS, m_aiSFXIndex[i], bNow);

				if (bNow)
				{
					m_aiSFXIndex[i] = -1;
				}
			}
		}
	}
}
