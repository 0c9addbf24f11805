// Stand-in for Prime31's GoogleIABManager: the billing plug-in's static result events, raised by the GoogleIAB stand-in.
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    /// <summary>
    /// Nothing in this stub raises billingNotSupportedEvent or queryInventoryFailedEvent, because
    /// there is no Fire method for either; the real plug-in raises them when billing is unavailable
    /// or an inventory query fails.
    /// </summary>
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void FireBillingSupportedEvent()
    {
        if (billingSupportedEvent != null) billingSupportedEvent();
    }

    internal static void FireQueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skuInfo);
    }

    internal static void FirePurchaseSucceededEvent(GooglePurchase purchase)
    {
        if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
    }

    internal static void FirePurchaseFailedEvent(string error, int errorCode)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(error, errorCode);
    }

    internal static void FireConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
    }

    internal static void FireConsumePurchaseFailedEvent(string error)
    {
        if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
    }
}
