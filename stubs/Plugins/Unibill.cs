// Stand-in for Unibill: ready with no purchases (onBillerReady(SUCCESS)); every purchase fails, unless a test's own call to
// SetPurchaseSucceedsForTest(true) lets it complete. Answers come on the next frame. Currency balances are read from PlayerPrefs under the currency id.
using System;
using UnityEngine;
using Unibill;

namespace Unibill
{
	public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, ERROR }
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }

	internal PurchasableItem(string sId)
	{
		Id = sId;
		name = sId.Substring(sId.LastIndexOf('.') + 1);
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }

	internal PurchaseEvent(PurchasableItem oItem)
	{
		PurchasedItem = oItem;
	}
}

public static class Unibiller
{
	static bool s_bPurchaseSucceeds;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static Action<PurchasableItem> onPurchaseCancelled, onPurchaseRefunded;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static readonly string[] Errors = new string[0];
	public static readonly PurchasableItem[] AllPurchasableItems = Array.ConvertAll(new[] { "com.lantara.sleepattack.lasertower", "com.lantara.sleepattack.icestar",
		"com.lantara.sleepattack.beanssmallpack", "com.lantara.sleepattack.beansmidpack", "com.lantara.sleepattack.beansbigpack" }, s => new PurchasableItem(s));

	public static void SetPurchaseSucceedsForTest(bool bSucceeds)
	{
		s_bPurchaseSucceeds = bSucceeds;
	}

	public static void Initialise(object oRuntimeProducts)
	{
		PluginCallbacks.Next(() =>
		{
			Initialised = true;
			onBillerReady?.Invoke(UnibillState.SUCCESS);
		});
	}

	public static PurchasableItem GetPurchasableItemById(string sId)
	{
		return Array.Find(AllPurchasableItems, o => o.Id == sId);
	}

	public static void initiatePurchase(PurchasableItem oItem, string sDeveloperPayload)
	{
		bool bSucceeds = s_bPurchaseSucceeds;
		PluginCallbacks.Next(() =>
		{
			if (bSucceeds)
				onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(oItem));
			else
				onPurchaseFailed?.Invoke(oItem);
		});
	}

	// Nothing was ever bought: the restore succeeds with nothing to give back.
	public static void restoreTransactions()
	{
		PluginCallbacks.Next(() => onTransactionsRestored?.Invoke(true));
	}

	public static decimal GetCurrencyBalance(string sCurrencyId)
	{
		return PlayerPrefs.GetInt(sCurrencyId, 0);
	}
}
