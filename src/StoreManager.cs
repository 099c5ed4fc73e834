// The game's stores, reached through StoreManager.Instance: components that the scene wires here, or else found on this GameObject.
using UnityEngine;

public class StoreManager : Singleton<StoreManager>
{
	private const string m_ksCommonGUI = "SGUI_Common";

	public MainStore	m_oMainStore;
	public TowerStore	m_oTowerStore;
	public InMatchStore	m_oInMatchStore;
	public PowerUpStore	m_oPowerUpStore;

	// The popups of the stores (AdviceManager on the "SGUI_Common" prefab of every scene)
	public AdviceManager oAdviceManager
	{
		// This is looked up by name on every access, so it throws if the loaded scene has no
		// "SGUI_Common" object.
		get { return GameObject.Find(m_ksCommonGUI).GetComponent<AdviceManager>(); }
	}

	void Awake()
	{
		// Components wired in the scene take precedence. Only empty fields fall back to this
		// GameObject's components, and a field stays null if neither exists.
		if(m_oMainStore == null)	m_oMainStore = GetComponent<MainStore>();
		if(m_oTowerStore == null)	m_oTowerStore = GetComponent<TowerStore>();
		if(m_oInMatchStore == null)	m_oInMatchStore = GetComponent<InMatchStore>();
		if(m_oPowerUpStore == null)	m_oPowerUpStore = GetComponent<PowerUpStore>();
	}
}
