/*
 * Wraps the GoogleIAB plugin to sell and restore in-app products. The constructor initialises
 * billing and subscribes to GoogleIABManager's static events. Once billing is reported as
 * supported, every id in productIds is queried, and the returned SKU list is cached in products,
 * which CanPurchase, Purchase and GetFormattedPrice need to be non-null. Consumable packs are
 * consumed with the store and reported through PurchaseSuccessEvent only after consumption
 * succeeds, while Unlock and RemoveAds are never consumed and are reported directly. Purchase and
 * consume failures reach listeners as a PurchaseFailedEvent with no details.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class IAPManager
{
	/// <summary>
	/// Store products known to the game; None is what GetProductTypeForId returns when a store id
	/// matches no entry in productIds.
	/// </summary>
	public enum ProductType
	{
		None = 0,
		LivesPack1 = 1,
		LivesPack2,
		LivesPack3,
		WildcardsPack1,
		WildcardsPack2,
		WildcardsPack3,
		Unlock,
		RemoveAds
	}

	/// <summary>
	/// Fallback price strings for when the store SKU list is unavailable, read only through
	/// GetDefaultFormattedPrice.
	/// </summary>
	private static Dictionary<ProductType, string> defaultProductPrices = new Dictionary<ProductType, string>()
	{
		{ProductType.LivesPack1, "$0.99"},
		{ProductType.LivesPack2, "$1.99"},
		{ProductType.LivesPack3, "$3.99"},
		{ProductType.WildcardsPack1, "$0.99"},
		{ProductType.WildcardsPack2, "$1.99"},
		{ProductType.WildcardsPack3, "$3.99"},
		{ProductType.Unlock, "$7.99"},
		{ProductType.RemoveAds, "$0.99"}
	};

    // Notifications
    public delegate void PurchaseSuccessEventHandler(ProductType purchaseType);
    /// <summary>
    /// Occurs when when purchase has been fillfiled succesfully and after unlocking process has been finished
    /// </summary>
    public event PurchaseSuccessEventHandler PurchaseSuccessEvent;


	public delegate void PurchaseFailedEventHandler();
	/// <summary>
	/// Raised with no arguments when a purchase fails, when consumption fails, or when a consumed
	/// product id maps to no ProductType.
	/// </summary>
	public event PurchaseFailedEventHandler PurchaseFailedEvent;

    public delegate void RestorePurchaseFinishedEventHandler(bool success);
    /// <summary>
    /// RestorePurchases raises this with true at once; owned Unlock and RemoveAds purchases are
    /// actually re-applied in QueryInventorySucceededEvent.
    /// </summary>
    public event RestorePurchaseFinishedEventHandler RestorePurchaseFinishedEvent;

    public delegate void ProductListReceivedEventHandler();
    /// <summary>
    /// Raised at the end of every successful inventory query, after owned purchases have been
    /// handled, so listeners can read prices from the cached list.
    /// </summary>
    public event ProductListReceivedEventHandler ProductListReceivedEvent;

	//LOGIC
    private bool requestProductsAtInit = true;

	/// <summary>
	/// The shop products.
    /// Dictionary holds Type and Quantity for shop products
	/// </summary>
	private Dictionary<ProductType, int> quantitiesForProducts = new Dictionary<ProductType, int>()
	{
		{ProductType.LivesPack1, 100},
		{ProductType.LivesPack2, 250},
		{ProductType.LivesPack3, 600},
		{ProductType.WildcardsPack1, 5},
		{ProductType.WildcardsPack2, 12},
		{ProductType.WildcardsPack3, 30},
		{ProductType.Unlock, 0},
		{ProductType.RemoveAds, 0},
	};

	private string googleIABkey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

	/// <summary>
	/// Written only by the billing support callbacks; CanPurchase refuses every product while it is
	/// false.
	/// </summary>
	private bool billingSupported = false;
	/// <summary>
	/// Null until an inventory query succeeds and set back to null when one fails; RequestProducts
	/// does nothing while it is non-null.
	/// </summary>
	private List<GoogleSkuInfo> products = null;

	/// <summary>
	/// Two-way mapping between ProductType and store ids; GetProductTypeForId returns the first key
	/// whose id matches.
	/// </summary>
	private Dictionary<ProductType, string> productIds = new Dictionary<ProductType, string>()
	{
		{ProductType.LivesPack1, "gyrosphere_spheres_pack_1"},
		{ProductType.LivesPack2, "gyrosphere_spheres_pack_2"},
		{ProductType.LivesPack3, "gyrosphere_spheres_pack_3"},
		{ProductType.WildcardsPack1, "gyrosphere_wildcards_pack_1"},
		{ProductType.WildcardsPack2, "gyrosphere_wildcards_pack_2"},
		{ProductType.WildcardsPack3, "gyrosphere_wildcards_pack_3"},
		{ProductType.Unlock, "gyrosphere_unlock_all_levels"},
		{ProductType.RemoveAds, "gyrosphere_remove_ads"},
	};

	/// <summary>
	/// GoogleIAB.init runs before the handlers are attached; the product query itself waits for
	/// billingSupportedEvent.
	/// </summary>
	public IAPManager()
	{
		UnityEngine.Debug.Log("IAP Manager init");

		GoogleIAB.init(googleIABkey);
		GoogleIAB.enableLogging(true);

		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailed;
	}

    /// <summary>
    /// Linear scan of purchasesThatRemoveAds; with its current contents only Unlock returns true.
    /// </summary>
    public static bool DoesPurchaseRemoveAds(ProductType pType)
    {
        for (int i = 0; i < purchasesThatRemoveAds.Length; i++)
            if (purchasesThatRemoveAds[i] == pType)
                return true;
        return false;
    }

    public static ProductType[] purchasesThatRemoveAds = { ProductType.Unlock };
    /// <summary>
    /// Returns an empty string for a type with no default price, such as None.
    /// </summary>
    public static string GetDefaultFormattedPrice(ProductType pType)
	{
		if (defaultProductPrices.ContainsKey(pType))
			return defaultProductPrices[pType];
		else
			return string.Empty;
	}

    /// <summary>
    /// Gets the quantity fo the product list.
    /// </summary>
    /// <returns>
    /// The quantity fo product list.
    /// </returns>
    /// <param name='pType'>
    /// P type.
    /// </param>
    public int GetQuantityForProductId(ProductType pType)
	{
		// Returns -1 for a type with no entry, such as None; Unlock and RemoveAds are listed with
		// 0.
		if (!quantitiesForProducts.ContainsKey(pType))
            return -1;
		return quantitiesForProducts[pType];
	}

    /// <summary>
    /// Request product list from IAP/Game Store
    /// </summary>
    private void RequestProducts()
	{
		// The SKU list is already cached, so the query is not repeated.
		if (products != null)
			return;
		List<string> pIds = new List<string>();

		foreach (KeyValuePair<ProductType, string> kv in productIds)
		{
			// Empty and duplicate ids are skipped so each SKU is requested once.
			if (kv.Value != string.Empty && !pIds.Contains(kv.Value))
				pIds.Add(kv.Value);
		}

		UnityEngine.Debug.Log("Requesting products ! pIds.Count = " + pIds.Count);
		// The answer arrives later through queryInventorySucceededEvent or
		// queryInventoryFailedEvent.
		GoogleIAB.queryInventory(pIds.ToArray());
	}

	public ProductType GetProductTypeForId(string productId)
	{
		foreach (KeyValuePair<ProductType, string> kv in productIds)
		{
			if (kv.Value == productId)
				return kv.Key;
		}
		return ProductType.None;
	}

    //PURCHASE LOGIC
    /// <summary>
    /// Can you purchase the specified product
    /// </summary>
    /// <param name="type">internal ProductType type</param>
    /// <returns>Are you able to purchase the specified product</returns>
    public bool CanPurchase(ProductType type)
	{		
		// Billing support, a cached SKU list and a matching store id are all required;
		// productIds[type] throws KeyNotFoundException for None, which has no entry.
		if (!billingSupported)
		{
			UnityEngine.Debug.Log("CanPurchase->Cannot make purchases!");
			return false;
		}

		if (products == null)
		{
			UnityEngine.Debug.Log("CanPurchase -> Request products first!");
			return false;
		}

		for (int i = 0; i < products.Count; i++)
			{
				if (products[i].productId == productIds[type])
					return true;
			}
		
		return false;
	}

	/// <summary>
	/// Does nothing when CanPurchase fails; otherwise it starts the store flow, whose result comes
	/// back through PurchaseSuccess or PurchaseFailed.
	/// </summary>
	public void Purchase(ProductType type)
	{
		if (!CanPurchase(type))
			return;
		for (int i = 0; i < products.Count; i++)
		{
			if (products[i].productId == productIds[type])
			{
				GoogleIAB.purchaseProduct(products[i].productId);
				return;
			}
		}

		UnityEngine.Debug.Log("Trying to buy a product that is not available!");
	}

	public void RestorePurchases()
	{
		// Reports success without contacting the store.
		if (RestorePurchaseFinishedEvent != null)
			RestorePurchaseFinishedEvent(true);
	}

	//BILLING SUPPORT

	//This only tells us if in-app billing is supported when the app starts,
	//but the actual support can change when the app is active
	private void BillingSupportedEvent()
	{
		UnityEngine.Debug.Log("Billing supported!");
		billingSupported = true;
		// Products are requested only after billing support is confirmed, so the query never runs
		// against an unsupported store.
		if (requestProductsAtInit)
			RequestProducts();
	}

	private void BillingNotSupportedEvent(string error)
	{
		billingSupported = false;
        UnityEngine.Debug.Log("Billing NOT supported! " + error);
    }

	//PRODUCTS
	private void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
	{
		UnityEngine.Debug.Log("Query inventory success " + skuInfo.Count);

		// The cached list replaces any earlier one and makes CanPurchase and GetFormattedPrice
		// usable.
		products = skuInfo;

        //Consume purchased products and apply purchase
		for (int i = 0; i < purchases.Count; i++)
		{
			ProductType type = GetProductTypeForId(purchases[i].productId);
			if (type == ProductType.None)
			{
                UnityEngine.Debug.Log("ERROR :  invalid product id! " + purchases[i].productId);
				continue;
			}

			switch (type)
			{
				case ProductType.RemoveAds:
					// Non-consumables are re-reported only while Economy shows them not yet
					// applied, so the inventory query on every start does not grant them twice.
					if (!Economy.adsDisabled)
					{
                        UnityEngine.Debug.Log("Restoring ads disabled purchase!");
                        if (PurchaseSuccessEvent != null)
							PurchaseSuccessEvent(type);
					}
					break;
				case ProductType.Unlock:
					if (!Economy.arenasPurchased)
					{
                        UnityEngine.Debug.Log("Restoring arena unlock purchase!");
                        if (PurchaseSuccessEvent != null)
							PurchaseSuccessEvent(type);
					}
					break;
				default:
					// An owned consumable that was never consumed is consumed now, and its grant
					// arrives through ConsumeSuccess.
					GoogleIAB.consumeProduct(purchases[i].productId);
					break;
			}
		}
		if (ProductListReceivedEvent != null)
			ProductListReceivedEvent();
	}

	private void QueryInventoryFailedEvent(string error)
	{
		products = null;
        UnityEngine.Debug.Log("Query inventory failed " + error);
    }

	//PURCHASES

	//"Soft" purchases like extra lives or wildcards
	private void PurchaseSuccess(GooglePurchase purchase)
	{
        UnityEngine.Debug.Log("PurchaseSuccess " + purchase.productId);

        //Determine purchased product type
        ProductType type = GetProductTypeForId(purchase.productId);
		if (type == ProductType.None)
			return;

        //Consume product if it's not a special purchase that remains
        if (type != ProductType.RemoveAds && type != ProductType.Unlock)
        {
            // Consumables are granted only when consumption succeeds, in ConsumeSuccess, so a
            // failed consume grants nothing.
            GoogleIAB.consumeProduct(purchase.productId);
        }
        else
        {
            if (PurchaseSuccessEvent != null)
                PurchaseSuccessEvent(type);
        }
    }

	/// <summary>
	/// The error code is ignored and listeners get no details.
	/// </summary>
	private void PurchaseFailed(string error, int errorCode)
	{
        UnityEngine.Debug.Log("Failed purchasing product : " + error);
        if (PurchaseFailedEvent != null)
			PurchaseFailedEvent();
	}

	private void ConsumeSuccess(GooglePurchase purchase)
	{
        UnityEngine.Debug.Log("ConsumeSuccess " + purchase.productId);

        ProductType purchasedType = GetProductTypeForId(purchase.productId);

		// An unknown product id counts as a failure even though the store reported consumption as
		// successful.
		if (purchasedType == ProductType.None)
		{
            UnityEngine.Debug.Log("Failed consuming product , invalid id " + purchase.productId);
            if (PurchaseFailedEvent != null)
				PurchaseFailedEvent();
			return;
		}
		else
		{
			if (PurchaseSuccessEvent != null)
				PurchaseSuccessEvent(purchasedType);
		}

	}

	private void ConsumeFailed(string error)
	{
        UnityEngine.Debug.Log("Failed consuming product : " + error);
        if (PurchaseFailedEvent != null)
			PurchaseFailedEvent();
	}

    /// <summary>
    /// Returns the store's price string for the type, or an empty string when the list is missing
    /// or has no matching SKU; callers can fall back to GetDefaultFormattedPrice.
    /// </summary>
    public string GetFormattedPrice(ProductType pType)
	{
		if (products == null || products.Count == 0)
		{
            UnityEngine.Debug.Log("Getting price : no products found!");
            return string.Empty;
		}
		for (int i =0; i < products.Count; i++)
		{
			GoogleSkuInfo p = products[i];
			if (productIds.ContainsKey(pType) && productIds[pType] == p.productId)
				return p.price;
		}

        return string.Empty;
	}
}
