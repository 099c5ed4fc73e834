/*
 * Shows one element of the start-of-level tower menu: either a tower taken from the StartTowerMenu
 * or, when the type is -1, an extra slot.
 */
using UnityEngine;

public class TowerStartGUI : ElementBaseGUI 
{
	[SerializeField]
	protected		sGUIImage				m_oPlus;
	[SerializeField]
	protected		StartTowerMenu			m_oStartGUI;
	
	private		bool			m_bExtraSlot;
	
	public		bool	bExtraSlot
	{
		get { return m_bExtraSlot;}
	}
		
	public override void Setup(int iType)
	{
		base.Setup(iType);
		ResetTowerGUI();
		
		// Type -1 marks the extra slot; otherwise the plus image stays visible only for towers
		// already in the menu's extra tower list.
		if(iType != -1)
		{
			if(m_oStartGUI.GetExtraTowers().Contains(m_iType))
			{
				SetAvailable(true);
			}
			else
			{
				SetAvailable();
			}
		}
		else
		{
			SetExtra();
		}
	}
		
	protected virtual		void	ResetTowerGUI()
	{
		m_bExtraSlot = false;
		m_oPlus.gameObject.SetActive(true);
	}
	
	protected virtual	void	SetAvailable()
	{
		SetAvailable(false);
	}
	
	protected virtual	void	SetAvailable(bool bExtraAdded)
	{
		m_oPlus.gameObject.SetActive(bExtraAdded);
		m_oElementImage.BaseTexture = m_oStartGUI.GetTowerTextureAvailable( m_iType );
	}
	
	protected virtual 	void	SetExtra()
	{
		m_bExtraSlot = true;
		m_oElementImage.BaseTexture = m_oStartGUI.texExtraSlot;
	}
}
