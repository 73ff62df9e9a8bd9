// Stand-in for the game servers' bank protocols: the IAP verify server's receipt check (submit, then verify), and the limited shop stock ("shop" array, InfinityBuyShop).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// A receipt is verified only when its signature is the billing stand-in's test-only signature of it
/// (made for a purchase a test marked paid) and its order and product match the request; each order is
/// granted once. Verify codes: 0 verified, 2 no such ticket, 3 refused, 4 already granted. The limited
/// stock is server-wide: InfinityBuyShop {"itemId"} takes one (code 1 when none is left), and the
/// replies of InfinityGetUserData and InfinitySetUserData carry it as "shop": [{"id", "count": left}].
/// </summary>
public partial class GameServer
{
	// Test-only: the same text is in stubs/billing/GoogleIAB.cs.
	private const string TestReceiptSecret = "billing-stand-in-test-receipts";

	public class IapReceipt
	{
		public int Ticket;
		public string Nonce = string.Empty;
		public string DeviceId = string.Empty, BundleId = string.Empty;
		public string ProductId = string.Empty, OrderId = string.Empty;
		public string Receipt = string.Empty, Signature = string.Empty;
		public bool Granted;
	}

	public partial class Store
	{
		public List<IapReceipt> IapReceipts = new List<IapReceipt>();
		public Dictionary<int, int> LimitShop = new Dictionary<int, int>();	// item id -> count left
	}

	/// <summary>Puts a limited item on sale with this many left.</summary>
	public void SetLimitShopCount(int itemId, int count)
	{
		lock (m_Lock)
			m_Store.LimitShop[itemId] = count;
	}

	partial void AddBankProtocols()
	{
		m_Handlers["SubmitIapReceipt"] = SubmitIapReceipt;
		m_Handlers["VerifyIapReceipt"] = VerifyIapReceipt;
		m_Handlers["InfinityBuyShop"] = BuyShop;
		foreach (string action in new[] { "InfinityGetUserData", "InfinitySetUserData" })
		{
			Func<JsonObject, JsonObject> inner = m_Handlers[action];
			m_Handlers[action] = req => WithShop(inner(req));
		}
	}

	// The same receipt submitted again (a retry) gets its first ticket back.
	private JsonObject SubmitIapReceipt(JsonObject req)
	{
		string receipt = Str(req, "receipt"), orderId = Str(req, "orderid");
		if (receipt.Length == 0 || orderId.Length == 0)
			return Reply(1, "no receipt");
		IapReceipt r = m_Store.IapReceipts.Find(x => x.OrderId == orderId && x.Receipt == receipt);
		if (r == null)
		{
			r = new IapReceipt
			{
				Ticket = m_Store.IapReceipts.Count + 1, Nonce = NewId(), DeviceId = Str(req, "deviceid"), BundleId = Str(req, "bundleid"),
				ProductId = Str(req, "productid"), OrderId = orderId, Receipt = receipt, Signature = Str(req, "signature"),
			};
			m_Store.IapReceipts.Add(r);
		}
		JsonObject reply = Reply(0, "success");
		reply["ticket"] = r.Ticket;
		reply["random"] = r.Nonce;
		return reply;
	}

	private JsonObject VerifyIapReceipt(JsonObject req)
	{
		int ticket = Int(req, "ticket");
		IapReceipt r = m_Store.IapReceipts.Find(x => x.Ticket == ticket);
		if (r == null || r.Nonce != Str(req, "random"))
			return Reply(2, "no such ticket");
		if (!ReceiptHolds(r))
			return Reply(3, "receipt refused");
		if (r.Granted || m_Store.IapReceipts.Exists(x => x.Granted && x.OrderId == r.OrderId))
			return Reply(4, "already granted");
		r.Granted = true;
		return Reply(0, "verified");
	}

	private static bool ReceiptHolds(IapReceipt r)
	{
		string signature;
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(TestReceiptSecret)))
			signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(r.Receipt)));
		if (signature != r.Signature)
			return false;
		JsonObject data;
		try
		{
			data = JsonNode.Parse(r.Receipt) as JsonObject;
		}
		catch (System.Text.Json.JsonException)
		{
			return false;
		}
		return data != null && Str(data, "orderId") == r.OrderId && Str(data, "productId") == r.ProductId && Int(data, "purchaseState") == 0;
	}

	private JsonObject BuyShop(JsonObject req)
	{
		int id = Int(req, "itemId"), left;
		if (!m_Store.LimitShop.TryGetValue(id, out left) || left <= 0)
			return Reply(1, "sold out");
		m_Store.LimitShop[id] = left - 1;
		return WithShop(Reply(0, "success"));
	}

	// Adds the limited stock to a successful reply.
	private JsonObject WithShop(JsonObject reply)
	{
		if (Int(reply, "code") != 0)
			return reply;
		JsonArray shop = new JsonArray();
		foreach (KeyValuePair<int, int> item in m_Store.LimitShop)
			shop.Add(new JsonObject { ["id"] = item.Key, ["count"] = item.Value });
		reply["shop"] = shop;
		return reply;
	}
}
