// Stand-in for the Google in-app billing plug-in (GoogleIAB, GoogleIABManager). Billing answers
// unpaid: a query finds no purchases and only the SKU details a test has set, and a purchase fails
// unless a test's own call has set it to succeed. Answers come on the next frame, as from the
// store. Each call prints one line.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId { get; set; }
	public string signature { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string price { get; set; }
	public long priceAmountMicros { get; set; }
	public string priceCurrencyCode { get; set; }
}

public static class GoogleIAB
{
	static List<GoogleSkuInfo> skuDetails = new List<GoogleSkuInfo>();
	static GooglePurchase paidPurchase;

	/// <summary>For tests only: the store's details for these SKUs.</summary>
	public static void SetSkuDetailsForTest(params GoogleSkuInfo[] details) { skuDetails = new List<GoogleSkuInfo>(details); }

	/// <summary>For tests only: the next purchase of this product succeeds.</summary>
	public static void SetPurchaseSucceedsForTest(GooglePurchase purchase) { paidPurchase = purchase; }

	public static void init(string publicKey) { Debug.Log("GoogleIAB: init"); }

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB: queryInventory " + string.Join(",", skus));
		List<GoogleSkuInfo> found = skuDetails.FindAll(sku => Array.Exists(skus, wanted => wanted.Equals(sku.productId, StringComparison.OrdinalIgnoreCase)));
		Engine.Later(() => GoogleIABManager.InventoryFound(found));
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB: purchaseProduct " + sku);
		GooglePurchase purchase = paidPurchase != null && paidPurchase.productId == sku ? paidPurchase : null;
		paidPurchase = null;
		if (purchase != null) Engine.Later(() => GoogleIABManager.Purchased(purchase));
		else Engine.Later(() => GoogleIABManager.PurchaseFailed());
	}

	public static void consumeProduct(string sku) { Debug.Log("GoogleIAB: consumeProduct " + sku); }
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void InventoryFound(List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus); }
	internal static void Purchased(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void PurchaseFailed() { purchaseFailedEvent?.Invoke("Unpaid: no payment was made", 1); }
}
