/*
 * Computes a coin-based reward for the current level: the in-match store's Money is multiplied by
 * that level's multiplier and capped at that level's maximum. Per-level rows are appended by
 * AddCoinsReward. Every lookup takes the first row whose level matches, and falls back to the
 * constructor defaults when no row does.
 */
using UnityEngine;
using System.Collections.Generic;

internal class CoinsReward
{
	private class CoinsRewardOnLevel
	{
		public int 		level 		= -1;	
		public int 	maxReward 	= 0;	
		public float 	mult 		= 0;	
	}
	
	private List<CoinsRewardOnLevel> 		m_aoCoinsRewards = new List<CoinsRewardOnLevel>();
	
	private int 	m_iDefaultMaxReward	= 0;
	private float 	m_fDefaultMult		= 0;
	
	private InMatchStore	m_oInMatchStore;
	
	public CoinsReward( int iDefaultMaxReward, float defaultMult )
	{
		m_iDefaultMaxReward = iDefaultMaxReward;
		m_fDefaultMult 		= defaultMult;
		
		// The store reference is captured once here, so StoreManager.Instance must already exist
		// when this object is built.
		m_oInMatchStore = StoreManager.Instance.m_oInMatchStore;
	}

	public void AddCoinsReward( int iLevel, int iMaxReward, float fMult )
	{
		CoinsRewardOnLevel oCoinsRewardOnLevel 	= new CoinsRewardOnLevel();
		oCoinsRewardOnLevel.level 				= iLevel;
		oCoinsRewardOnLevel.maxReward 			= iMaxReward;
		oCoinsRewardOnLevel.mult 				= fMult;
		
		m_aoCoinsRewards.Add(oCoinsRewardOnLevel);
	}
	
	public int GetTotalCoinsReward()
	{
		// The cast truncates toward zero: Money 137 times 0.5 is 68.5, which becomes 68, and a
		// level maximum of 50 then returns 50.
		int iCoins = (int)(m_oInMatchStore.Money * GetMultiplier());
		if (iCoins < GetMaxReward())
		{
			return iCoins;
		}
		else
		{
			return GetMaxReward();
		}
	}
	
	private int GetMaxReward()
	{
		int iLevel = LevelsManager.Instance.GetCurrentLevel();
		CoinsRewardOnLevel oRew = m_aoCoinsRewards.Find(oCoinsReward => oCoinsReward.level == iLevel);
		
		if (oRew == null)
		{
			return m_iDefaultMaxReward;
		}
		return oRew.maxReward;
	}
	
	/// <summary>
	/// Unlike GetMaxReward, the level comes from the caller, so this can report the cap of any
	/// level, not only the current one.
	/// </summary>
	public int GetReward(int iLevel)
	{
		CoinsRewardOnLevel oRew = m_aoCoinsRewards.Find(oCoinsReward => oCoinsReward.level == iLevel);
		
		if (oRew == null)
		{
			return m_iDefaultMaxReward;
		}
		return oRew.maxReward;
	}
	
	private float GetMultiplier()
	{
		int iLevel = LevelsManager.Instance.GetCurrentLevel();
		CoinsRewardOnLevel oRew = m_aoCoinsRewards.Find(oCoinsReward => oCoinsReward.level == iLevel);
		
		if (oRew == null)
		{
			return m_fDefaultMult;
		}
		return oRew.mult;
	}
}
