// The towers of the store: those a match offers (the level's and the start menu's extra ones), those just unlocked, and the
// premium towers, had only through a purchase that succeeds (IAPManager, which is initialised here).
using System.Collections.Generic;
using UnityEngine;

public class TowerStore : MonoBehaviour
{
	private const string m_ksGameGUI		= "SGUI_Game";
	private const string m_ksCongratulation	= "ADV_CONGRATULATION";
	private const float mk_fFontSize		= 0.55f;

	/// <summary>
	/// Towers unlocked since the last NoMoreJustUnlocked, each at most once; GetJustUnlockedTowers
	/// hands out this list itself, not a copy.
	/// </summary>
	private List<int>	m_aiJustUnlockedTowers = new List<int>();
	/// <summary>
	/// Set when the purchase advice opens and read when it is confirmed; opening another advice
	/// first replaces it.
	/// </summary>
	private int			m_iTowerToBuy;

	#region MonoBehaviour
	void Start()
	{
		// Instance creates an IAPManager if the scene has none. PurchaseSuccess then hears every
		// successful purchase, tower or not.
		Singleton<IAPManager>.Instance.Init();
		Singleton<IAPManager>.Instance.OnPurchaseSuccess += PurchaseSuccess;
	}

	void OnDestroy()
	{
		// IsAvailable rather than Instance, so that a store destroyed after the IAPManager does
		// not create a new one just to unsubscribe.
		if(Singleton<IAPManager>.IsAvailable)
			Singleton<IAPManager>.Instance.OnPurchaseSuccess -= PurchaseSuccess;
	}
	#endregion

	#region Towers
	public List<int> GetAvailableTowers()
	{
		// A new list, so adding the start menu's extra towers leaves the list LevelsManager
		// returned untouched; a tower in both lists appears twice.
		List<int> aiTowers = new List<int>(LevelsManager.Instance.GetAvailableTowerList());
		aiTowers.AddRange(GameObject.Find(m_ksGameGUI).GetComponent<StartTowerMenu>().GetExtraTowers());
		return aiTowers;
	}

	public List<int> GetJustUnlockedTowers()
	{
		return m_aiJustUnlockedTowers;
	}

	public void NoMoreJustUnlocked(int iTowerType)
	{
		m_aiJustUnlockedTowers.Remove(iTowerType);
	}

	public void UnlockTowerDirectly(int iTowerType)
	{
		if(iTowerType < 0)	// A SKU that is not a tower's
			return;

		// BUY is the owned state: TowerButtonPressed puts a BUY tower straight into the extra
		// slot.
		TowerXMLManager.Instance.SetTowerState(iTowerType, (int)TowerXMLManager.eTowerState.BUY);
		if(!m_aiJustUnlockedTowers.Contains(iTowerType))
			m_aiJustUnlockedTowers.Add(iTowerType);
	}
	#endregion

	#region Buttons and purchases
	// A tower of the start menu's extra-slot list: an owned one fills the slot, a premium one not bought opens its purchase
	public void TowerButtonPressed()
	{
		GameObject oGUI = GameObject.Find(m_ksGameGUI);
		GameObject oButton = oGUI.GetComponent<sGUIRoot>().m_oButtonHitByRay;
		SubTowerStartGUI oTowerButton = oButton != null ? oButton.GetComponent<SubTowerStartGUI>() : null;
		if(oTowerButton == null)
			return;

		int iTowerType = oTowerButton.GetElementType();
		TowerXMLManager.eTowerState eState = TowerXMLManager.Instance.GetTowerState(iTowerType);
		// Any state other than BUY and NOTBUY leaves the press without effect.
		if(eState == TowerXMLManager.eTowerState.BUY)
		{
			oGUI.GetComponent<StartTowerMenu>().ExtraTowerChoice(iTowerType);
			oGUI.GetComponent<StartSubTowerMenu>().Hide();
		}
		else if(eState == TowerXMLManager.eTowerState.NOTBUY)
		{
			oGUI.GetComponent<StartSubTowerMenu>().SetIndexExtraPool(oButton);
			TowerButtonPressedOfType(iTowerType);
		}
	}

	public void TowerButtonPressedOfType(int iTowerType)
	{
		TowerXMLManager oTowers = TowerXMLManager.Instance;
		m_iTowerToBuy = iTowerType;
		StoreManager.Instance.oAdviceManager.ShowTowerStoreAdvice(oTowers.GetName(iTowerType), (int)oTowers.GetMoneyPrice(iTowerType),
			oTowers.GetUnlockDescription(iTowerType), BuyTowerConfirmed, null, null, mk_fFontSize, mk_fFontSize);
	}

	private void BuyTowerConfirmed()
	{
		StoreManager.Instance.m_oMainStore.RequestPurchase(Singleton<IAPManager>.Instance.GetTowerTypeWithSku, m_iTowerToBuy);
	}

	private void PurchaseSuccess(PurchaseEvent oEvent)
	{
		// Returns -1 for a SKU that is not a tower's; this handler then does nothing, not even
		// EndPurchaseRequest.
		int iTowerType = Singleton<IAPManager>.Instance.GetTowerTypeWithSku(oEvent.PurchasedItem.Id);
		if(iTowerType == -1)
			return;

		UnlockTowerDirectly(iTowerType);

		GameObject oGUI = GameObject.Find(m_ksGameGUI);
		// The null check lets a purchase finishing in a scene without SGUI_Game skip the slot
		// refresh and still end the request.
		if(oGUI != null && oGUI.GetComponent<StartSubTowerMenu>().IsActive())
			oGUI.GetComponent<StartSubTowerMenu>().UpdateSubSlot(iTowerType);

		StoreManager.Instance.m_oMainStore.EndPurchaseRequest(Language.Get(m_ksCongratulation, GameManager.sk_sTUTADV_SHEET), TowerXMLManager.Instance.GetName(iTowerType));
	}
	#endregion
}
