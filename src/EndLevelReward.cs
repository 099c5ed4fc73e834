/*
 * Builds the three reward calculators from a JSON text resource at Start, and on request sums
 * their results into a fuel reward that is credited to the main store. Start must run before
 * CalculateFuelReward or the per-level lookups, because the calculator objects are created only
 * while parsing. The parsed document must hold a "FuelReward" object with "Life", "Coins" and
 * "Combo" sections. Each section has string-valued attributes prefixed by a dash and an optional
 * list of rows. The parameterless getters return totals from the most recent CalculateFuelReward
 * call and stay 0 until it runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Globalization;

public class EndLevelReward : MonoBehaviour 
{
	/// <summary>
	/// Only the file name without its extension is used for the lookup, so the asset must be
	/// reachable under this name at the root of a Resources folder.
	/// </summary>
	private const 	string	m_ksFuelRewardXMLName = "FuelRewardData_J.txt";

	private TextAsset	m_oFuelRewardXML;
	
	private MainStore	m_oMainStore;

	int m_iFuelReward = 0;
	
	int m_iLifeReward = 0;
	int m_iCoinsReward = 0;
	int m_iComboReward = 0;
	
	// Type of rewards
	LifeReward 	m_oLifeReward 	= null;
	CoinsReward 	m_oCoinsReward 	= null;
	ComboReward 	m_oComboReward 	= null;
	
	private void Start()
	{
		LoadXML();
		
		m_oMainStore = StoreManager.Instance.m_oMainStore;
	}
	
	/// <summary>
	/// Each total is recomputed from live game state at call time, and AddFuel runs on every call,
	/// so calling twice credits fuel twice.
	/// </summary>
	public void CalculateFuelReward()
	{
		m_iLifeReward 	= m_oLifeReward.GetTotalLifeReward();
		m_iCoinsReward 	= m_oCoinsReward.GetTotalCoinsReward();
		m_iComboReward 	= m_oComboReward.GetTotalComboReward();
		
		m_iFuelReward = m_iLifeReward + m_iCoinsReward + m_iComboReward;
		
		m_oMainStore.AddFuel( m_iFuelReward );
	}
	
	public int GetFuelReward()
	{
		return m_iFuelReward;
	}
	
	public int GetCoinsReward()
	{
		return m_iCoinsReward;
	}
	
	public int GetLifeReward()
	{
		return m_iLifeReward;
	}
	
	public int GetLifeReward( int iLevel )
	{
		return m_oLifeReward.GetReward( iLevel );
	}
	
	public int GetComboReward()
	{
		return m_iComboReward;
	}
	
	public int GetComboReward( int iCombo )
	{
		return m_oComboReward.GetComboReward( iCombo );
	}
	
	private void LoadXML()
	{
        // Resources.Load expects a path without an extension, hence the stripping.
        m_oFuelRewardXML = (TextAsset)Resources.Load(Path.GetFileNameWithoutExtension(m_ksFuelRewardXMLName));

		ReadFuelRewardFromXML( m_oFuelRewardXML.text );  
	}

    private void ReadFuelRewardFromXML(string sText)
    {

        // MiniJSON yields Hashtables for objects and ArrayLists for arrays; every value in this
        // document is read as a string and parsed by the readers below.
        System.Collections.Hashtable oRoot = MiniJSON.jsonDecode(sText) as System.Collections.Hashtable;
        System.Collections.Hashtable oFuelRew = oRoot[@"FuelReward"] as System.Collections.Hashtable;
        ReadLifeRewardFromXML(oFuelRew);
        ReadCoinsRewardFromXML(oFuelRew);
        ReadComboRewardFromXML(oFuelRew);

    }
	
	private void ReadLifeRewardFromXML( System.Collections.Hashtable oFuelRew )
	{
        System.Collections.Hashtable life = oFuelRew[@"Life"] as System.Collections.Hashtable;
        
        // The default is required: a missing or non-numeric "-defaultReward" makes int.Parse
        // throw, and the later sections are then never read.
        m_oLifeReward = new LifeReward(int.Parse(life[@"-defaultReward"] as string));

		System.Collections.ArrayList arrLifeRewards = life[@"LifeReward"] as System.Collections.ArrayList;
		
		// When the section has no row list, the default applies to every level.
		if( arrLifeRewards != null )
		{
            for (int i = 0; i < arrLifeRewards.Count; ++i)
			{
                System.Collections.Hashtable oLifeReward = arrLifeRewards[i] as System.Collections.Hashtable;
				
                m_oLifeReward.AddLifeReward(int.Parse(oLifeReward[@"-level"] as string), int.Parse(oLifeReward[@"-reward"] as string));
			}
		}
	}
	
	private void ReadCoinsRewardFromXML( System.Collections.Hashtable oFuelRew )
	{
        System.Collections.Hashtable coins = oFuelRew[@"Coins"] as System.Collections.Hashtable;
        
		// InvariantCulture makes "0.5" parse as one half regardless of the device's locale.
		m_oCoinsReward = new CoinsReward(int.Parse(coins[@"-defaultMaxReward"] as string), float.Parse(coins[@"-defaultMult"] as string, CultureInfo.InvariantCulture));
        
        System.Collections.ArrayList arrCoinsRewards = coins[@"CoinsReward"] as System.Collections.ArrayList;
        
        if (arrCoinsRewards != null)
        {
            for (int i = 0; i < arrCoinsRewards.Count; ++i)
            {
                System.Collections.Hashtable oCoinsReward = arrCoinsRewards[i] as System.Collections.Hashtable;
                
                m_oCoinsReward.AddCoinsReward(int.Parse(oCoinsReward[@"-level"] as string), int.Parse(oCoinsReward[@"-maxReward"] as string), float.Parse(oCoinsReward[@"-mult"] as string, CultureInfo.InvariantCulture));
            }
        }

	}
	
	private void ReadComboRewardFromXML( System.Collections.Hashtable oFuelRew )
	{
        System.Collections.Hashtable combo = oFuelRew[@"Combo"] as System.Collections.Hashtable;
        
        m_oComboReward = new ComboReward(int.Parse(combo[@"-defaultReward"] as string));
        
        System.Collections.ArrayList arrComboRewards = combo[@"ComboReward"] as System.Collections.ArrayList;
        
        if (arrComboRewards != null)
        {
            for (int i = 0; i < arrComboRewards.Count; ++i)
            {
                System.Collections.Hashtable oComboReward = arrComboRewards[i] as System.Collections.Hashtable;
                
                // Rows are appended in file order, so for a repeated combo size ComboReward finds
                // the earlier row.
                m_oComboReward.AddComboReward(int.Parse(oComboReward[@"-combo"] as string), int.Parse(oComboReward[@"-reward"] as string));
            }
        }

	}

}
