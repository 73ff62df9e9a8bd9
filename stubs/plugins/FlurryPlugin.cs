// Stand-in for the Flurry analytics bridge: sessions and events are logged, nothing is sent.
using System.Collections;
using System.Linq;
using UnityEngine;

public static class FlurryPlugin
{
	public static void StartSession(string apiKey) { Debug.Log("FlurryPlugin.StartSession"); }

	public static void logEvent(string eventName, Hashtable parameters)
	{
		string args = parameters == null ? string.Empty : string.Join(", ", parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k]));
		Debug.Log("FlurryPlugin.logEvent " + eventName + " {" + args + "}");
	}
}
