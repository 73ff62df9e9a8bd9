// Stand-in for the OpenClik interstitial ad plugin: no ad is ever ready, so nothing is shown; calls are logged.
using UnityEngine;

public static class OpenClikPlugin
{
	public static bool IsAdReady() { return false; }

	public static void Show(bool animated) { Debug.Log("OpenClikPlugin.Show"); }

	public static void Hide() { Debug.Log("OpenClikPlugin.Hide"); }
}
