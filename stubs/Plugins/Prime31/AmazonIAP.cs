// Stand-in for the Prime31 Amazon in-app purchasing plugin (not the real plugin): no store is reachable and nothing
// is paid, so every purchase fails; only the test-side call AmazonIAPManager.TestPurchaseSuccessful buys a product.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string sku;
	public string title;
	public string description;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
}

public static class AmazonIAP
{
	/// <summary>Every call made, in order, as "name(args)".</summary>
	public static readonly List<string> Asked = new List<string>();

	/// <summary>Test-side: the products the store describes. Empty unless a test fills it.</summary>
	public static readonly List<AmazonItem> TestCatalog = new List<AmazonItem>();

	/// <summary>Answers with the catalogue entries of the asked products; the others are unavailable.</summary>
	public static void initiateItemDataRequest(string[] skus)
	{
		CallLog.Add(Asked, "initiateItemDataRequest", string.Join(" ", skus));
		List<string> unavailable = new List<string>(skus);
		List<AmazonItem> items = TestCatalog.FindAll(i => unavailable.Contains(i.sku));
		unavailable.RemoveAll(s => items.Exists(i => i.sku == s));
		AmazonIAPManager.RaiseItemDataRequestFinished(unavailable, items);
	}

	/// <summary>Nothing is paid: the purchase fails.</summary>
	public static void initiatePurchaseRequest(string sku)
	{
		CallLog.Add(Asked, "initiatePurchaseRequest", sku);
		AmazonIAPManager.RaisePurchaseFailed("Purchase of " + sku + " not paid");
	}
}

public static class AmazonIAPManager
{
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;

	/// <summary>Test-side call: the player paid for this product.</summary>
	public static void TestPurchaseSuccessful(string sku)
	{
		if (purchaseSuccessfulEvent != null)
			purchaseSuccessfulEvent(new AmazonReceipt { sku = sku });
	}

	internal static void RaiseItemDataRequestFinished(List<string> unavailable, List<AmazonItem> items)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(unavailable, items);
	}

	internal static void RaisePurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(reason);
	}
}
