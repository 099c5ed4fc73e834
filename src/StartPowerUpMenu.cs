/*
 * A pre-match tray of power-up slots plus a joint image whose texture depends on how many
 * power-ups are available; the tray hides itself when none are.
 */
using UnityEngine;

public class StartPowerUpMenu : HorizontalDynamicSlotGUI<PUStartGUI> {
	[SerializeField] private sGUIImage m_oJoint = null;

	private Texture		m_texSlotJoint		= null;
	private int			m_iLastTexSlotJoint;

	private StartTowerMenu m_oStartTowerMenu	= null;

	protected override void Start() {
		m_iSlotPoolNumber = 6;

		m_oStartTowerMenu = gameObject.GetComponent<StartTowerMenu>();

		base.Start();
	}

	public override void Show() {
		if(Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() == 0) {
			Hide();
			return;
		}
		base.Show();
		LoadJoint();
	}

	public void CheckPool(int iType) {
		// Types 6 and above are ignored; otherwise the pool is scanned for the slot showing iType,
		// and only that slot is refreshed.
		if(iType < 6) {
			bool bFound = false;
			int i = 0;
			while(!bFound) {
				if(m_aoSlotPool[i].GetElementType() == iType) {
					bFound = true;
				} else {
					++i;
				}
			}
			m_aoSlotPool[i].CheckState();
		}
	}

	private void LoadJoint() {
			// Clears and unloads the current joint texture, then loads the one for the available
			// count minus one, trying the quality-suffixed name first.
			m_texSlotJoint = null;
			m_oJoint.BaseTexture = null;
			Resources.UnloadAsset(m_oJoint.material.mainTexture);
			m_texSlotJoint = Resources.Load(m_oStartTowerMenu.GetStringTexture(Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() - 1) + Quality.GetQualitySuffix()) as Texture;
			if(m_texSlotJoint == null) {
				m_texSlotJoint = Resources.Load(m_oStartTowerMenu.GetStringTexture(Singleton<PowerUpManager>.Instance.GetNumPowerUpAvailable() - 1)) as Texture;
			}
			m_oJoint.BaseTexture = m_texSlotJoint;
	}

	protected override void SetupSlotGUI() {
		m_aiSlotAvailable = Singleton<PowerUpManager>.Instance.GetPowerUpAvailableList().ToArray();
		// One slot per available type, in the order of the manager's list.
		m_iSlotNumber = m_aiSlotAvailable.Length;
		base.SetupSlotGUI();
	}
}
