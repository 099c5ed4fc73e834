// The coins of the current match: the level's initial money at each (re)start, earned from enemies, coins and sold towers, paid for towers and upgrades.
using System;
using UnityEngine;

public class InMatchStore : MonoBehaviour
{
	private const string m_ksGameLevel = "GameLevel";

	public event Action OnMoneyEarned;

	private int m_iMoney;

	public int Money
	{
		get { return m_iMoney; }
		// Setting money directly does not raise OnMoneyEarned.
		set { m_iMoney = value; }
	}

	#region MonoBehaviour
	void Start()
	{
		// Only the scene named GameLevel resets money on level selection.
		if(Application.loadedLevelName.Equals(m_ksGameLevel))
			LevelsManager.Instance.OnLevelSelected += LevelSelected;
	}

	void OnDestroy()
	{
		if(LevelsManager.IsAvailable)
			LevelsManager.Instance.OnLevelSelected -= LevelSelected;
	}

	// Raised when a level is loaded and when it restarts
	private void LevelSelected()
	{
		m_iMoney = LevelsManager.Instance.GetLevelInitialMoney();
	}
	#endregion

	#region Money
	public void EarnMoney(int iMoney)
	{
		m_iMoney += iMoney;
		// Raised only by earning; purchases do not raise it.
		if(OnMoneyEarned != null)
			OnMoneyEarned();
	}

	public bool CanBuyTower(int iTowerType)
	{
		return CanBuyUpgrade(GetTowerCost(iTowerType));
	}

	public bool BuyTower(int iTowerType)
	{
		return BuyTowerUpgrade(GetTowerCost(iTowerType));
	}

	public bool CanBuyUpgrade(int iCost)
	{
		// A cost equal to the balance is allowed: 100 coins buy a 100-coin item and leave 0.
		return m_iMoney >= iCost;
	}

	public bool BuyTowerUpgrade(int iCost)
	{
		if(!CanBuyUpgrade(iCost))
			return false;

		m_iMoney -= iCost;
		return true;
	}

	private int GetTowerCost(int iTowerType)
	{
		// The tower type is used directly as an index into the tower info array.
		return TowerXMLManager.Instance.m_aoTowerInfo[iTowerType].m_iCost;
	}
	#endregion
}
