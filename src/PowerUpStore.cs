// The power-up store: buys power-ups with fuel at PowerUpManager's price, from the start menu, a match or the wiki; with too
// little fuel it buys nothing and opens the fuel store.
using UnityEngine;

public class PowerUpStore : MonoBehaviour
{
	private const string m_ksGameGUI	= "SGUI_Game";
	private const int mk_iMaxPowerUps	= 10;

	private TimerUtils	m_oTimer;
	private int			m_iPowerUpType;
	private bool		m_bInMatch;		// Opened by the in-match launcher, which paused the match
	private Wiki		m_oWiki;		// Opened from the wiki's power-up card

	void Start()
	{
		m_oTimer = gameObject.AddComponent<TimerUtils>();
	}

	#region Buttons
	public void PowerUpButtonPressed()
	{
		GameObject oButton = GameObject.Find(m_ksGameGUI).GetComponent<sGUIRoot>().m_oButtonHitByRay;
		PUBaseGUI oPowerUpButton = oButton != null ? oButton.GetComponent<PUBaseGUI>() : null;
		if(oPowerUpButton != null)
		{
			// Only the in-match launcher uses PUInGameGUI buttons, and it has paused the match.
			m_bInMatch = oPowerUpButton is PUInGameGUI;
			m_oWiki = null;
			ShowPowerUpStore(oPowerUpButton.GetElementType());
		}
	}

	public void BuyPowerUpFromWiki()
	{
		m_oWiki = FindObjectOfType(typeof(Wiki)) as Wiki;
		m_bInMatch = false;
		// -1 means no power-up is selected in the wiki, so nothing opens.
		if(m_oWiki.GetSelectedPowerUpType() != -1)
			ShowPowerUpStore(m_oWiki.GetSelectedPowerUpType());
	}
	#endregion

	#region Purchase
	private void ShowPowerUpStore(int iPowerUpType)
	{
		PowerUpManager oPowerUps = PowerUpManager.Instance;
		m_iPowerUpType = iPowerUpType;
		StoreManager.Instance.oAdviceManager.ShowAdvicePlusMinus(oPowerUps.GetPowerUpName(iPowerUpType), oPowerUps.GetPowerUpDescription(iPowerUpType),
			BuyPowerUpConfirmed, StoreClosed, 1, 1, mk_iMaxPowerUps, oPowerUps.GetPowerUpTexture(iPowerUpType), oPowerUps.GetPowerUpPrice(iPowerUpType));
	}

	private void BuyPowerUpConfirmed(int iQuantity)
	{
		MainStore oMainStore = StoreManager.Instance.m_oMainStore;
		// For example, 3 at a price of 50 costs 150 fuel. If fuel is short, nothing is bought or
		// added.
		int iPrice = iQuantity * PowerUpManager.Instance.GetPowerUpPrice(m_iPowerUpType);
		if(oMainStore.Fuel < iPrice)
		{
			oMainStore.ShowFuelStore(StoreClosed);
			return;
		}

		oMainStore.SubtractFuel(iPrice);
		PowerUpManager.Instance.AddPowerUp(m_iPowerUpType, iQuantity);
		StoreClosed();
	}

	private void StoreClosed()
	{
		if(m_bInMatch)
		{
			// Cleared first, so a second close can't resume the match twice.
			m_bInMatch = false;
			StoreManager.Instance.m_oMainStore.Hide();
			CirclesManager.Instance.RestoreTouch();
			// The match resumes only after the advice panel's out-animation has finished.
			m_oTimer.Start(StoreManager.Instance.oAdviceManager.GetAdviceAnimOutLength(), GameManager.Instance.Match, true);
		}
		else if(m_oWiki != null)
		{
			m_oWiki.ShowSelectedAdvice();
		}
	}
	#endregion
}
