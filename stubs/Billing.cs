// Stand-in for the billing services (Singleton<T>, ServicesManager, its iapService): the store answers unpaid unless a test marks a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Singleton<T> where T : new()
{
    static T instance;
    public static T Instance { get { if (instance == null) instance = new T(); return instance; } }
}

public class ServicesManager
{
    public IapService iapService = new IapService();
    Dictionary<string, Action<bool>> restoreActions = new Dictionary<string, Action<bool>>();

    public void Init() { }

    public void SetRestorePurchaseActions(Dictionary<string, Action<bool>> actions) { restoreActions = actions; }

    /// <summary>Calls each registered action with whether that product was bought.</summary>
    public void RestorePurchase()
    {
        foreach (KeyValuePair<string, Action<bool>> pair in restoreActions) pair.Value(iapService.IsBought(pair.Key));
    }
}

public class IapService
{
    readonly HashSet<string> paid = new HashSet<string>();
    readonly HashSet<string> bought = new HashSet<string>();

    public void PurchaseProduct(string productId, Action<bool> callback)
    {
        bool success = paid.Contains(productId);
        if (success) bought.Add(productId);
        Debug.Log("Store: " + productId + (success ? " paid" : " not paid"));
        callback(success);
    }

    public bool IsBought(string productId) { return bought.Contains(productId); }

    /// <summary>For tests only: the store approves this product's purchases from now on.</summary>
    public void MarkPaidForTest(string productId) { paid.Add(productId); }
}
