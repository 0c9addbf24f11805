// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB): a store that answers unpaid; only SetTestPurchase lets a purchase succeed.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    static string testPurchaseSku;
    static List<GooglePurchase> inventory = new List<GooglePurchase>();

    // Test hook: the next purchaseProduct of this sku succeeds and the product enters the inventory.
    public static void SetTestPurchase(string sku)
    {
        testPurchaseSku = sku;
    }

    public static void init(string publicKey)
    {
        Debug.Log("GoogleIAB.init");
        PluginFrame.Next(GoogleIABManager.FireBillingSupportedEvent);
    }

    public static void enableLogging(bool shouldEnable)
    {
        Debug.Log("GoogleIAB.enableLogging " + shouldEnable);
    }

    public static void queryInventory(string[] skus)
    {
        Debug.Log("GoogleIAB.queryInventory " + string.Join(", ", skus));
        List<GoogleSkuInfo> skuInfo = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
            skuInfo.Add(new GoogleSkuInfo { productId = sku, price = "$0.99", title = sku, description = sku });
        List<GooglePurchase> purchases = inventory.FindAll(p => System.Array.IndexOf(skus, p.productId) >= 0);
        PluginFrame.Next(() => GoogleIABManager.FireQueryInventorySucceededEvent(purchases, skuInfo));
    }

    public static void purchaseProduct(string sku, string developerPayload = "")
    {
        Debug.Log("GoogleIAB.purchaseProduct " + sku);
        if (sku != testPurchaseSku)
        {
            PluginFrame.Next(() => GoogleIABManager.FirePurchaseFailedEvent("Purchase of " + sku + " not paid", 1));
            return;
        }
        testPurchaseSku = null;
        GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "test." + sku, developerPayload = developerPayload };
        inventory.Add(purchase);
        PluginFrame.Next(() => GoogleIABManager.FirePurchaseSucceededEvent(purchase));
    }

    public static void consumeProduct(string sku)
    {
        Debug.Log("GoogleIAB.consumeProduct " + sku);
        GooglePurchase purchase = inventory.Find(p => p.productId == sku);
        if (purchase == null)
        {
            PluginFrame.Next(() => GoogleIABManager.FireConsumePurchaseFailedEvent("Product " + sku + " not owned"));
            return;
        }
        inventory.Remove(purchase);
        PluginFrame.Next(() => GoogleIABManager.FireConsumePurchaseSucceededEvent(purchase));
    }
}
