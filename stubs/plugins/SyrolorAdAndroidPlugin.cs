// Stand-in for the Android ad SDK's bridge: requests are accepted and logged, no ad is shown.
using UnityEngine;

public class SyrolorAdAndroidPlugin : MonoBehaviour
{
	static SyrolorAdAndroidPlugin s_instance;

	// Set by the game while it waits for an ad to close.
	public bool isadshow = false;

	public static SyrolorAdAndroidPlugin Instance()
	{
		if (s_instance == null)
		{
			GameObject go = new GameObject("_SyrolorAdAndroidPlugin");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<SyrolorAdAndroidPlugin>();
		}
		return s_instance;
	}

	void Awake()
	{
		if (s_instance == null)
			s_instance = this;
	}

	public void InitAdd() { Debug.Log("SyrolorAdAndroidPlugin.InitAdd"); }

	public void showAd(float delay) { Debug.Log("SyrolorAdAndroidPlugin.showAd(" + delay + "): not shown"); }
}
