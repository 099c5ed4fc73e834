/*
 * Turns the combos recorded by ComboManager into a reward. Each combo size's count is multiplied
 * by its configured reward, or by the default for sizes with no row, and the products are summed.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ComboReward
{
	private class ComboType
	{
		public int combo 	= -1;	
		public int reward 	= 0;	
	}
	
	private List<ComboType> 		m_aoComboRewards = new List<ComboType>();
	
	private int m_iDefaultReward 			= 0;
	
	public ComboReward( int iDefaultReward )
	{
		m_iDefaultReward 		= iDefaultReward;
	}

	public void AddComboReward( int iCombo, int iReward )
	{
		ComboType oType = new ComboType();
		oType.combo 	= iCombo;
		oType.reward 	= iReward;
		
		m_aoComboRewards.Add( oType );
	}
	
	public int GetTotalComboReward()
	{
		Dictionary< string, int > dicComboMatch = ComboManager.Instance.GetComboMatch();
		Dictionary< string, int >.KeyCollection keyColl = dicComboMatch.Keys;

		int iTotalReward = 0;
		
		foreach( string fKey in keyColl)
		{
			// Keys are combo sizes stored as strings and must parse as integers; {"3":2,"5":1}
			// with rewards 10 and 30 gives 2*10 + 1*30 = 50.
			iTotalReward += dicComboMatch[fKey] * GetComboReward( int.Parse(fKey) );
		}
		return iTotalReward;
	}
	
	public int GetComboReward( int iCombo )
	{
		// If a size was added twice, the first row added wins.
		ComboType oType = m_aoComboRewards.Find(oComboReward => oComboReward.combo == iCombo);
		
		if (oType == null)
		{
			return m_iDefaultReward;
		}
		return oType.reward;
	}
}
