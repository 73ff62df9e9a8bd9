// Stand-in for the Google Play billing plugin's calls (GoogleIAB): a store that answers unpaid; only a test's own TestMarkNextPurchasePaid lets a purchase go through.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// A purchase is cancelled as the store does when the buyer does not pay (purchaseFailedEvent
/// "... (response: 1:User canceled)"), unless a test marked that product with TestMarkNextPurchasePaid:
/// that one purchase is then owned until consumed, and its receipt is signed with a test-only secret
/// that the game server's stand-in also holds (its receipt check accepts no other signature). A product
/// owned and not consumed is refused with response 7. The stand-in holds none of the store's keys and makes
/// none: the licence key given to init is not used here, so nothing it could pass. With auto-verify off, a paid
/// purchase is first handed over for the game to check (purchaseCompleteAwaitingVerificationEvent).
/// Answers come as GoogleIABManager events on a later frame.
/// </summary>
public static class GoogleIAB
{
	// Test-only: the same text is in stubs/GameServer/GameServer.Bank.cs.
	internal const string TestReceiptSecret = "billing-stand-in-test-receipts";

	private static bool s_Bound;
	private static bool s_AutoVerify;
	private static readonly List<string> s_PaidMarks = new List<string>();
	private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();

	/// <summary>Test hook: the next purchaseProduct of this product is paid. Nothing else marks a purchase paid.</summary>
	public static void TestMarkNextPurchasePaid(string sku)
	{
		s_PaidMarks.Add(sku);
	}

	public static void init(string publicKey)
	{
		s_Bound = true;
		GoogleIABManager.Post(() => GoogleIABManager.RaiseBillingSupported());
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		s_AutoVerify = shouldVerify;
	}

	public static void unbindService()
	{
		s_Bound = false;
	}

	public static void queryInventory(string[] skus)
	{
		if (!s_Bound)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("IAB helper is not set up."));
			return;
		}
		List<GooglePurchase> purchases = s_Owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku });
		GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		string refusal = null;
		if (!s_Bound)
			refusal = "IAB helper is not set up (response: -1000:Error)";
		else if (s_Owned.Find(p => p.productId == sku) != null)
			refusal = "Unable to buy item (response: 7:Item Already Owned)";
		else if (!s_PaidMarks.Remove(sku))
			refusal = "Unable to buy item (response: 1:User canceled)";
		if (refusal != null)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed(refusal));
			return;
		}

		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
		purchase.originalJson = new JsonObject
		{
			["orderId"] = purchase.orderId, ["productId"] = sku, ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			["purchaseState"] = 0, ["purchaseToken"] = Guid.NewGuid().ToString("N"),
		}.ToJsonString();
		purchase.signature = Sign(purchase.originalJson);
		s_Owned.Add(purchase);
		if (!s_AutoVerify)
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature));
		GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = s_Owned.Find(p => p.productId == sku);
		if (!s_Bound || purchase == null)
		{
			string error = !s_Bound ? "IAB helper is not set up." : "Unable to consume " + sku + ": not owned";
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed(error));
			return;
		}
		s_Owned.Remove(purchase);
		GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
	}

	private static string Sign(string receipt)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(TestReceiptSecret)))
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(receipt)));
	}
}
