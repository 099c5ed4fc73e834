// The fuel ("beans") store: the fuel kept between levels (PlayerPrefs "Fuel"), its counter button, the fuel-pack store and the
// purchase requests to IAPManager; a fuel pack gives its fuel only when its purchase succeeds.
using System;
using UnityEngine;

public class MainStore : MonoBehaviour
{
	#region Constants
	private const string m_ksFuel				= "Fuel";
	private const string m_ksFuelStoreTitle		= "ADV_FUEL_STORE";
	private const string m_ksFuelPackName		= "COIN_PACK_NAME_";
	private const string m_ksCongratulation		= "ADV_CONGRATULATION";
	private const string m_ksOps				= "ADV_OPS";
	private const string m_ksStoreNotAvailable	= "ADV_STORE_NO_AV";
	private const string m_ksRequestingTitle	= "ADV_REQUESTING_TITLE";
	private const string m_ksRequesting			= "ADV_REQUESTING";
	private const string m_ksRequestCancelled	= "ADV_REQUEST_CANC";
	private const string m_ksErrorProcess		= "ADV_ERROR_PROCESS";
	private const float mk_fRequestTimeOut		= 50f;
	#endregion

	[SerializeField] private GameObject	m_oFuelButton;
	[SerializeField] private sGUILabel	m_oFuelLabel;
	[SerializeField] private int[]		m_aiFuelPacks = { 500, 1500, 5000 };	// Fuel of each pack, indexed as IAPManager's fuel packs

	private TimerUtils					m_oTimer;
	private AdviceManager.AdviceEvent	m_clbStoreClosed;

	public int Fuel
	{
		get { return PlayerPrefs.GetInt(m_ksFuel, 0); }
	}

	#region MonoBehaviour
	void Start()
	{
		m_oTimer = gameObject.AddComponent<TimerUtils>();

		IAPManager oIAP = Singleton<IAPManager>.Instance;
		oIAP.OnPurchaseSuccess += PurchaseSuccess;
		oIAP.OnPurchaseFailed += PurchaseFailed;
		oIAP.OnPurchaseCancel += PurchaseCancelled;
	}

	void OnDestroy()
	{
		// The subscriptions made in Start are removed only while IAPManager is still available at
		// teardown.
		if(Singleton<IAPManager>.IsAvailable)
		{
			IAPManager oIAP = Singleton<IAPManager>.Instance;
			oIAP.OnPurchaseSuccess -= PurchaseSuccess;
			oIAP.OnPurchaseFailed -= PurchaseFailed;
			oIAP.OnPurchaseCancel -= PurchaseCancelled;
		}
	}
	#endregion

	#region Fuel
	public void AddFuel(int iFuel)
	{
		SetFuel(Fuel + iFuel);
	}

	public void SubtractFuel(int iFuel)
	{
		// Fuel never goes below zero. Subtracting more than is held leaves 0.
		SetFuel(Mathf.Max(0, Fuel - iFuel));
	}

	private void SetFuel(int iFuel)
	{
		// Saved at once so bought fuel is kept even if the app ends before the next save.
		PlayerPrefs.SetInt(m_ksFuel, iFuel);
		PlayerPrefs.Save();
		m_oFuelLabel.text = iFuel.ToString();
	}
	#endregion

	#region Store GUI
	public void Show()
	{
		m_oFuelLabel.text = Fuel.ToString();
		m_oFuelButton.SetActive(true);
	}

	public void Hide()
	{
		m_oFuelButton.SetActive(false);
	}

	public bool IsButtonActive()
	{
		return m_oFuelButton.activeSelf;
	}

	public void ShowFuelStore()
	{
		ShowFuelStore(null);
	}

	// clbClosed: called once the store is left, or its purchase request is over
	public void ShowFuelStore(AdviceManager.AdviceEvent clbClosed)
	{
		m_clbStoreClosed = clbClosed;
		StoreManager.Instance.oAdviceManager.ShowAdviceFuelStore(GetText(m_ksFuelStoreTitle), null, null);
	}

	public void DiscardStore()
	{
		StoreManager.Instance.oAdviceManager.NoCancel_Pressed();
		StoreClosed();
	}

	private void StoreClosed()
	{
		// The callback is copied and cleared before it is called, so it runs at most once and may
		// open the store again with a new callback.
		AdviceManager.AdviceEvent clbClosed = m_clbStoreClosed;
		m_clbStoreClosed = null;
		if(clbClosed != null)
			clbClosed();
	}
	#endregion

	#region Purchases
	public void BuyFuelPackPressed(int iPack)
	{
		// The store advice is closed first so that the wait advice or error advice replaces it.
		StoreManager.Instance.oAdviceManager.DiscardAdvice();
		RequestPurchase(Singleton<IAPManager>.Instance.GetFuelPackTypeWithSku, iPack);
	}

	// Asks IAPManager for the product whose SKU oTypeOfSku maps to iType; the wait advice stays until the answer or the time-out
	public void RequestPurchase(Func<string, int> oTypeOfSku, int iType)
	{
		IAPManager oIAP = Singleton<IAPManager>.Instance;
		// Finds the first store item whose SKU maps to iType. The result is null when IAP is off
		// or nothing matches, and then the not-available message is shown.
		PurchasableItem oItem = oIAP.IsIAPAvailable() ? Array.Find(Unibiller.AllPurchasableItems, o => oTypeOfSku(o.Id) == iType) : null;
		if(oItem == null)
		{
			EndPurchaseRequest(GetText(m_ksOps), GetText(m_ksStoreNotAvailable));
			return;
		}

		StoreManager.Instance.oAdviceManager.ShowAdviceWait(GetText(m_ksRequestingTitle), GetText(m_ksRequesting));
		// The time-out starts before PurchaseProduct, so an answer that arrives during that call
		// still discards it. After 50 s with no answer, DiscardStoreRequest runs.
		m_oTimer.Start(mk_fRequestTimeOut, DiscardStoreRequest, true);
		oIAP.PurchaseProduct(oItem.Id);
	}

	public void DiscardStoreRequest()
	{
		AdviceManager oAdvice = StoreManager.Instance.oAdviceManager;
		// Only a wait advice is removed, so a confirm that replaced it stays on screen.
		if(oAdvice.IsAdviceOfType(AdviceManager.AdviceType.WAIT))
			oAdvice.DiscardAdvice();
		StoreClosed();
	}

	public void EndPurchaseRequest(string sTitle, string sMessage)
	{
		m_oTimer.Discard();
		AdviceManager oAdvice = StoreManager.Instance.oAdviceManager;
		if(oAdvice.IsAdviceOfType(AdviceManager.AdviceType.WAIT))
			oAdvice.DiscardAdvice();
		// StoreClosed runs when this confirm is dismissed.
		oAdvice.ShowAdviceConfirm(sTitle, sMessage, StoreClosed);
	}

	private void PurchaseSuccess(PurchaseEvent oEvent)
	{
		int iPack = Singleton<IAPManager>.Instance.GetFuelPackTypeWithSku(oEvent.PurchasedItem.Id);
		// SKUs that are not fuel packs give -1 and are ignored here.
		if(iPack != -1)
		{
			// The pack index must match IAPManager's order. With the defaults, pack 1 adds 1500.
			AddFuel(m_aiFuelPacks[iPack]);
			// The name key is the prefix plus the index, for example pack 2 gives
			// "COIN_PACK_NAME_2".
			EndPurchaseRequest(GetText(m_ksCongratulation), GetText(m_ksFuelPackName + iPack));
		}
	}

	private void PurchaseFailed(PurchasableItem oItem)
	{
		EndPurchaseRequest(GetText(m_ksOps), GetText(m_ksErrorProcess));
	}

	private void PurchaseCancelled(PurchasableItem oItem)
	{
		EndPurchaseRequest(GetText(m_ksOps), GetText(m_ksRequestCancelled));
	}

	private static string GetText(string sKey)
	{
		return Language.Get(sKey, GameManager.sk_sTUTADV_SHEET);
	}
	#endregion
}
