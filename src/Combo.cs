/*
 * Holds a default combo start time and multiplier plus per-level overrides. Initialize copies the
 * current level's override, or the defaults when there is none, into the public actual fields that
 * are read during a match.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combo {
	
    private class ComboOnLevel {
        public int level;
        public float initTime;
        public float mult;
    }
	
	public float m_fActualInitTime;
	public float m_fActualMult;

    private float m_fDefaultInitTime;
    private float m_fDefaultMult;
	
	/// <summary>
	/// Per-level overrides. Find returns the first entry whose level matches, so a later entry
	/// added for the same level is never used.
	/// </summary>
	private List<ComboOnLevel> m_aoCombos = new List<ComboOnLevel>();
	
	public Combo(float fDefaultInitTime, float fDefaultMult)
    {
        m_fDefaultInitTime = m_fActualInitTime = fDefaultInitTime;
        m_fDefaultMult = m_fActualMult =  fDefaultMult;
    }
    
	public void Initialize(){
		int iLevel = LevelsManager.Instance.GetCurrentLevel();
		ComboOnLevel oFoundCombo = m_aoCombos.Find( oCombo => oCombo.level == iLevel );
		if(oFoundCombo == null){
			m_fActualInitTime = m_fDefaultInitTime;
			m_fActualMult = m_fDefaultMult;
		}
		else{
			m_fActualInitTime = oFoundCombo.initTime;
			m_fActualMult = oFoundCombo.mult;
		}
	}
	
	public void AddCombo(int iLevel, float fInitTime, float fMult){
		ComboOnLevel oCombo = new ComboOnLevel();
		oCombo.level = iLevel;
		oCombo.initTime = fInitTime;
		oCombo.mult = fMult;
		m_aoCombos.Add(oCombo);
	}
	
	/// <summary>
	/// Looks up any level without changing the actual fields. The result is a new two-element array
	/// with the start time at index 0 and the multiplier at index 1.
	/// </summary>
	public float[] GetInitTimeAndMult(int iLevel){
		ComboOnLevel oFoundCombo = m_aoCombos.Find( oCombo => oCombo.level == iLevel );
		if(oFoundCombo == null)
			return new float[] {m_fDefaultInitTime, m_fDefaultMult};
		
		return new float[] {oFoundCombo.initTime, oFoundCombo.mult};
	}
}
