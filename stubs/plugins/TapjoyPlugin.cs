// Stand-in for the Tapjoy offer-wall plugin: it has no offers, so it shows nothing and earns nothing.
using UnityEngine;

public static class TapjoyPlugin
{
	public static void ShowOffers() { Debug.Log("TapjoyPlugin.ShowOffers: no offers"); }
}
