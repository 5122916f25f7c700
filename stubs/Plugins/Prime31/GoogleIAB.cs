// Stand-in for the Prime31 Google Play billing plugin (not the real plugin): no store is reachable and nothing is
// paid, so every purchase fails; only the test-side call GoogleIABManager.TestPurchaseSucceeded buys a product.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
}

public static class GoogleIAB
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	/// <summary>Test-side: the products the store describes. Empty unless a test fills it.</summary>
	public static readonly List<GoogleSkuInfo> TestCatalog = new List<GoogleSkuInfo>();

	/// <summary>Bought and not yet consumed; only GoogleIABManager.TestPurchaseSucceeded adds to it.</summary>
	internal static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();

	/// <summary>Answers with the owned purchases and the catalogue entries of the asked products.</summary>
	public static void queryInventory(string[] skus)
	{
		CallLog.Add(Asked, "queryInventory", string.Join(" ", skus));
		List<string> asked = new List<string>(skus);
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(Owned), TestCatalog.FindAll(s => asked.Contains(s.productId)));
	}

	/// <summary>Nothing is paid: the purchase fails.</summary>
	public static void purchaseProduct(string sku)
	{
		CallLog.Add(Asked, "purchaseProduct", sku);
		GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " not paid");
	}

	/// <summary>Consumes an owned product; a product not owned is left alone.</summary>
	public static void consumeProduct(string sku)
	{
		CallLog.Add(Asked, "consumeProduct", sku);
		GooglePurchase purchase = Owned.Find(p => p.productId == sku);
		if (purchase != null)
		{
			Owned.Remove(purchase);
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		}
	}
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	/// <summary>Test-side call: the player paid for this product; it is owned until consumed.</summary>
	public static void TestPurchaseSucceeded(string productId)
	{
		GooglePurchase purchase = new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		GoogleIAB.Owned.Add(purchase);
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}
}
