/*
 * A pre-match power-up slot that shows the count and a plus sign, or, in the demo version, a
 * grayed icon with both hidden.
 */
using UnityEngine;

public class PUStartGUI : PUBaseGUI {
	[SerializeField] protected	sGUIImage			m_oPlus			= null;
	[SerializeField] protected	StartPowerUpMenu	m_oStartGUI = null;

	private MainStore		m_oMainStore	= null;

	public override void Setup(int iType) {
		base.Setup(iType);
		CheckState();
	}

	public override void CheckState() {
		// Reactivates the count and the plus sign first so the base refresh acts on visible
		// labels; SetAvailable then hides them again in the demo.
		ResetPUGUI();
		base.CheckState();
		SetAvailable();
	}

	private void ResetPUGUI() {
		m_oPUNum.gameObject.SetActive(true);
		m_oPlus.gameObject.SetActive(true);
	}

	private void SetAvailable() {
		if(Singleton<PowerUpManager>.Instance.bDemoVersion == true) {
			m_oElementImage.BaseTexture = Singleton<PowerUpManager>.Instance.GetPowerUpTextureGrayed(m_iType);
			m_oPUNum.gameObject.SetActive(false);
			m_oPlus.gameObject.SetActive(false);
		} else {
			m_oElementImage.BaseTexture = Singleton<PowerUpManager>.Instance.GetPowerUpTexture(m_iType);
			m_oPUNum.gameObject.SetActive(true);
			m_oPlus.gameObject.SetActive(true);
		}
	}

	protected MainStore oMainStore {
		get {
			// Fetched from StoreManager on first access and cached after that.
			if(m_oMainStore == null) {
				m_oMainStore = Singleton<StoreManager>.Instance.m_oMainStore;
			}
			return m_oMainStore;
		}
	}
}
