/*
 * Snapshots match state for a wave number: player lives, a copy of the combo counts and in-match
 * money. For each circle of the current level, it also records which slots hold a tower and that
 * tower's type and upgrade. GetTowerSlot later reads one slot back from this snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayWaveStatistics
{
    public int m_iWave;
    public int m_iLife;
    public Dictionary<string, int> m_dicComboCounter;
    public int m_iCoins;

    /// <summary>
    /// Keyed by circle index as a string ("0", "1", ...). Each list holds only the slots that had a
    /// tower.
    /// </summary>
    private Dictionary<string, List<TowerSlot>> m_dicTowerSlotForCircle = new Dictionary<string, List<TowerSlot>>();

    public PlayWaveStatistics(int iWave)
    {
        m_iWave = iWave;
        m_iLife = PlayerBase.Instance.CurrentPlayerLives;
        m_dicComboCounter = new Dictionary<string, int>(ComboManager.Instance.GetComboMatch());
        m_iCoins = StoreManager.Instance.m_oInMatchStore.Money;

        int iLevel = LevelsManager.Instance.GetCurrentLevel();
        int iMaxCircle = CirclesManager.Instance.m_aoLevelCircles[iLevel].m_ascpCircles.Length;
        Circle[] ascpCircle = CirclesManager.Instance.m_aoLevelCircles[iLevel].m_ascpCircles;

        for (int j = 0; j < iMaxCircle; j++)
        {
            SlotsManager oSlotManager = ascpCircle[j].GetComponent<SlotsManager>();
            List<Slot> aoSlots = oSlotManager.GetSlots();
            List<TowerSlot> aoTowerSlot = new List<TowerSlot>();
            
            for (int i = 0; i < aoSlots.Count; i++)
            {
                if (aoSlots[i].GetSlotTower() != null)
                {
                    // i counts every slot, empty ones included, so m_iSlot is the slot's position
                    // in GetSlots, not its rank among towers.
                    TowerSlot oTowerSlot = new TowerSlot(aoSlots[i], i);
                    aoTowerSlot.Add(oTowerSlot);
                }
            }

            m_dicTowerSlotForCircle.Add(j.ToString(), aoTowerSlot);
        }
    }

    public TowerSlot GetTowerSlot(int iCircle, int iSlot)
    {
        // Find gives null when that slot had no tower; a circle index with no entry throws
        // KeyNotFoundException.
        TowerSlot oTowerSlot = m_dicTowerSlotForCircle[iCircle.ToString()].Find(oElement => oElement.m_iSlot == iSlot);
        return oTowerSlot;
    }

    public class TowerSlot
    {
        public int m_iSlot;
        public int m_iType;
        public int m_iUpgrade;

        private BaseTower m_oTower;
        
        public TowerSlot(Slot oSlot, int iSlot)
        {
            // Assigned through the property so the setter also copies the tower's type and upgrade
            // as they are now.
            oTower = oSlot.GetSlotTower();
            m_iSlot = iSlot;
        }

        public BaseTower oTower
        {
            get { return m_oTower; }
            set 
            { 
                m_oTower = value;
                m_iType = (int)m_oTower.eTowerType;
                m_iUpgrade = m_oTower.CurrentUpgrade;
            }
        }
    }
}
