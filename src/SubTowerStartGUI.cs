/*
 * Shows one tower choice in the sub tower menu. Setup stores the type through the base class and
 * shows the lock image again. A bought tower then hides the lock and gets the available texture,
 * and any other tower keeps the lock and gets the grayed texture, both taken from the linked
 * StartTowerMenu.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SubTowerStartGUI : ElementBaseGUI 
{
	
	#region Attributes
	[SerializeField]
	protected sGUIImage m_oLock = null;
	[SerializeField]
	protected StartSubTowerMenu m_oSubStartGUI = null; // Owner reference
	[SerializeField]
	protected StartTowerMenu m_oStartGUI = null; // To use the textures : state locked and state available
	
	#endregion
	
	#region Public Methods
	
	public override void Setup (int iType)
	{
		base.Setup(iType);
		
		ResetTowerGUI();
		// Only the BUY state counts as available; NOTBUY and every other state take the locked
		// path.
		if(TowerXMLManager.Instance.GetTowerState(iType) == TowerXMLManager.eTowerState.BUY)
		{
			SetAvailable();
		}
		else
		{
			SetLock();
		}
	}
	#endregion
	
	#region Protected Methods
	
	protected virtual void ResetTowerGUI ()
	{
		m_oLock.gameObject.SetActive(true);
	}
	
	protected virtual void SetAvailable ()
	{
		m_oLock.gameObject.SetActive(false);
		m_oElementImage.BaseTexture = m_oStartGUI.GetTowerTextureAvailable(m_iType);
	}
	
	protected virtual void SetLock ()
	{
		m_oElementImage.BaseTexture = m_oStartGUI.GetTowerTextureGrayed(m_iType);
	}
	#endregion

}
