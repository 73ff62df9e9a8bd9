// Stand-in for the Google Play billing plugin's records: a purchase (GooglePurchase) and a product of the inventory (GoogleSkuInfo).
public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string originalJson;		// the store's receipt: the purchase data as JSON
	public string signature;		// the store's signature of originalJson

	public override string ToString()
	{
		return "GooglePurchase " + productId + " order " + orderId;
	}
}

public class GoogleSkuInfo
{
	public string productId;

	public override string ToString()
	{
		return "GoogleSkuInfo " + productId;
	}
}
