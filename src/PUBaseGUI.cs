/*
 * A base power-up slot that shows its type's icon and count from PowerUpManager. CheckState
 * refreshes the count and subscribes to count changes, and OnDisable unsubscribes.
 */
using UnityEngine;

public class PUBaseGUI : ElementBaseGUI {
	[SerializeField] protected	sGUILabel	m_oPUNum	= null;

	protected override void OnDisable() {
		// Skips deregistration when nothing was registered or when the manager is no longer
		// available, for example during shutdown.
		if(m_bRegisteredEvents && Singleton<PowerUpManager>.IsAvailable) {
			Singleton<PowerUpManager>.Instance.DeregisterUpdateNumPU(m_iType, new PowerUpManager.PowerUp.PowerUpEvents(UpdatePUNum));
			m_bRegisteredEvents = false;
		}
	}

	protected void OnDestroy() {
		m_oElementImage.BaseTexture = null;
	}

	protected override void InitialSetup() {
		m_oElementImage.BaseTexture = Singleton<PowerUpManager>.Instance.GetPowerUpTexture(m_iType);
		UpdatePUNum();
	}

	public virtual void CheckState() {
		UpdatePUNum();
		Singleton<PowerUpManager>.Instance.RegisterUpdateNumPU(m_iType, new PowerUpManager.PowerUp.PowerUpEvents(UpdatePUNum));
		m_bRegisteredEvents = true;
	}

	protected virtual void UpdatePUNum() {
		m_oPUNum.text = "" + Singleton<PowerUpManager>.Instance.GetPowerUpNumber(m_iType);
	}
}
