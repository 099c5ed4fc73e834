/*
 * Wraps the Unibill billing library. It maps tower types and fuel pack indices to store product
 * ids, starts purchases and restores, and re-raises Unibill's purchase results as its own events.
 * Unibill callbacks are subscribed while the component is enabled. Init starts billing, and once
 * Unibill reports full success the product list goes to OnProductListReceived listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unibill;

public class IAPManager : Singleton<IAPManager>
{
    /// <summary>
    /// Maps tower type to product id. Only types 7 and 3 are present, and BuyTower with any other
    /// type throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    protected Dictionary<int, string> m_dicTowerIdentifiers;
    /// <summary>
    /// Maps fuel pack index 0 to 2 to a product id; GetFuelPackTypeWithSku searches it in reverse.
    /// </summary>
    protected Dictionary<int, string> m_dicFuelIdentifiers;

    /// <summary>
    /// Each event is raised after the matching Unibill callback, and only when it has subscribers.
    /// </summary>
    public event Action<PurchasableItem[]> OnProductListReceived;
    public event Action<PurchasableItem> OnPurchaseFailed;
    public event Action<PurchasableItem> OnPurchaseCancel;
    public event Action<PurchaseEvent> OnPurchaseSuccess;
    public event Action<PurchasableItem> OnPurchaseRefunded;
    public event Action OnRestoreTransactionFinished;

    public IAPManager()
    {
        m_dicTowerIdentifiers = new Dictionary<int, string>();
        m_dicTowerIdentifiers.Add(7, "com.lantara.sleepattack.lasertower");
        m_dicTowerIdentifiers.Add(3, "com.lantara.sleepattack.icestar");

        m_dicFuelIdentifiers = new Dictionary<int, string>();
        m_dicFuelIdentifiers.Add(0, "com.lantara.sleepattack.beanssmallpack");
        m_dicFuelIdentifiers.Add(1, "com.lantara.sleepattack.beansmidpack");
        m_dicFuelIdentifiers.Add(2, "com.lantara.sleepattack.beansbigpack");
    }

    void OnEnable()
    {
        Unibiller.onTransactionsRestored += RestoreTransactionFinished;
        Unibiller.onPurchaseFailed += PurchaseFail;
        Unibiller.onPurchaseCancelled += PurchaseCancel;
        Unibiller.onPurchaseCompleteEvent += PurchaseSuccess;
        Unibiller.onPurchaseRefunded += PurchaseRefunded;
    }

    protected override void OnDisable()
    {
        Unibiller.onTransactionsRestored -= RestoreTransactionFinished;
        Unibiller.onPurchaseFailed -= PurchaseFail;
        Unibiller.onPurchaseCancelled -= PurchaseCancel;
        Unibiller.onPurchaseCompleteEvent -= PurchaseSuccess;
        Unibiller.onPurchaseRefunded -= PurchaseRefunded;
        base.OnDisable();
    }

    public void Init()
    {
        // Skipped once Unibill reports it is initialised. The ready handler is subscribed before
        // Initialise so the result reaches BillingReady.
        if(!Unibiller.Initialised)
        {
            DontDestroyOnLoad(gameObject);
            Unibiller.onBillerReady += BillingReady;
            Debug.Log("Billing Initialising!");
            Unibiller.Initialise(null);
        }
    }

    void BillingReady(UnibillState eState)
    {
        // Only full success publishes the product list. Success with errors and plain errors just
        // log each entry of Unibiller.Errors, so listeners receive nothing in those cases.
        if(eState == UnibillState.SUCCESS)
        {
            GetProductList();
            Debug.Log("Billing Ready!");
        }
        else if(eState == UnibillState.SUCCESS_WITH_ERRORS)
        {
            Debug.LogWarning("Billing Ready with errors: ");
            for(int i = 0; i < Unibiller.Errors.Length; ++i)
            {
                Debug.LogWarning(Unibiller.Errors[i]);
            }
        }
        else if(eState == UnibillState.ERROR)
        {
            Debug.LogError("Billing Not Ready with errors: ");
            for(int i = 0; i < Unibiller.Errors.Length; ++i)
            {
                Debug.LogError(Unibiller.Errors[i]);
            }        
        }
    }

    #region Buyings

    public void BuyTower(int iTowerType)
    {
        Unibiller.initiatePurchase( Unibiller.GetPurchasableItemById(m_dicTowerIdentifiers[iTowerType]), string.Empty);
    }

    public void PurchaseProduct(string sProductId)
    {
        Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(sProductId), string.Empty);
    }

    #endregion Buyings

    #region Restore_Transactions

    public bool IsIAPAvailable()
    {
        return Unibiller.Initialised;
    }

    public void RestoreTransaction()
    {
        Unibiller.restoreTransactions();
    }

    #endregion Restore_Transactions

    #region InfoReceived

    /// <summary>
    /// Does nothing before billing is initialised or when no one listens. A listener that
    /// subscribes after BillingReady therefore gets the list only by calling this again.
    /// </summary>
    public void GetProductList()
    {
        if(Unibiller.Initialised && OnProductListReceived != null)
            OnProductListReceived(Unibiller.AllPurchasableItems);
    }

    /// <summary>
    /// Reverse lookup by a linear scan of the tower table. The id stored under key 3 gives 3, and
    /// an id not in the table gives -1.
    /// </summary>
    public int GetTowerTypeWithSku(string sSku)
    {
        foreach(int iTowerType in m_dicTowerIdentifiers.Keys)
        {
            if(m_dicTowerIdentifiers[iTowerType] == sSku)
                return iTowerType;
        }


        return -1;
    }

    public int GetFuelPackTypeWithSku(string sSku)
    {
        foreach(int iFuelPackType in m_dicFuelIdentifiers.Keys)
        {
            if(m_dicFuelIdentifiers[iFuelPackType] == sSku)
                return iFuelPackType;
        }


        return -1;
    }
    #endregion InfoReceived

    #region Callbacks
    void PurchaseFail(PurchasableItem oItem)
    {
        Debug.Log("Purchase " + oItem.name + " failed!");

        if(OnPurchaseFailed != null)
            OnPurchaseFailed(oItem);
    }

    void PurchaseCancel(PurchasableItem oItem)
    {
        Debug.Log("Purchase " + oItem.name + " cancelled!");
        Debug.Log("Purchase cancel event is " + OnPurchaseCancel);
        if(OnPurchaseCancel != null)
            OnPurchaseCancel(oItem);
    }

    void PurchaseSuccess(PurchaseEvent oItem)
    {
        Debug.Log("Purchase " + oItem.PurchasedItem.name + " succeded!");

        if(OnPurchaseSuccess != null)
            OnPurchaseSuccess(oItem);
    }

    void PurchaseRefunded(PurchasableItem oItem)
    {
        Debug.Log("Purchase " + oItem.name + " refunded!");

        if(OnPurchaseRefunded != null)
            OnPurchaseRefunded(oItem);
    }

    /// <summary>
    /// Only a successful restore raises OnRestoreTransactionFinished. A failed one is just logged,
    /// so listeners get no signal.
    /// </summary>
    void RestoreTransactionFinished(bool bSuccess)
    {
        if(bSuccess)
        {
            Debug.Log("Restored transactions!");
            if(OnRestoreTransactionFinished != null){
                OnRestoreTransactionFinished();
            }
        }
        else
            Debug.LogError("Transactions not restored!");
    }

    #endregion Callbacks
}
