/*
 * Rewards each life the player still has: the current level's per-life amount, or the default when
 * the level has no row, is multiplied by PlayerBase's current life count.
 */
using UnityEngine;
using System.Collections.Generic;

internal class LifeReward
{
	private class LifeRewardOnLevel
	{
		public int level 	= -1;	
		public int reward 	= 0;
	}
	
	private List<LifeRewardOnLevel> 		m_aoLifeRewards = new List<LifeRewardOnLevel>();
	
	private int m_iDefaultReward 			= 0;
	
	public LifeReward( int iDefaultReward )
	{
		m_iDefaultReward = iDefaultReward;
	}

	public void AddLifeReward( int iLevel, int iReward )
	{
		LifeRewardOnLevel oType = new LifeRewardOnLevel();
		oType.level 			= iLevel;
		oType.reward 			= iReward;
		
		m_aoLifeRewards.Add( oType );
	}
	
	public int GetTotalLifeReward()
	{
		// For example, 20 per life with 3 lives left yields 60, and zero lives yields 0.
		return GetReward() * PlayerBase.Instance.CurrentPlayerLives;
	}
	
	private int GetReward()
	{
		int iLevel = LevelsManager.Instance.GetCurrentLevel();
		return GetReward( iLevel );
	}
	
	public int GetReward( int iLevel )
	{
		// The linear scan returns the first matching row, so a duplicated level keeps its earliest
		// value.
		for( int i = 0; i < m_aoLifeRewards.Count; ++i )
		{
			if( m_aoLifeRewards[i].level == iLevel )
			{
				return m_aoLifeRewards[i].reward;
			}
		}
		return m_iDefaultReward;
	}
}
