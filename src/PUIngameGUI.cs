/*
 * An in-game power-up slot: Setup loads its icon and count and subscribes to updates, and every
 * state check and unpause reapplies the normal icon.
 */
using UnityEngine;

public class PUInGameGUI : PUBaseGUI {
	public override void Setup(int iType) {
		base.Setup(iType);

		InitialSetup();
		CheckState();
	}

	public void OnUnPause() {
		SetUsable();
	}

	public override void CheckState() {
		base.CheckState();

		SetUsable();
	}

	private void SetUsable() {
		m_oElementImage.BaseTexture = Singleton<PowerUpManager>.Instance.GetPowerUpTexture(m_iType);
	}
}
