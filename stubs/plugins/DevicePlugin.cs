// Stand-in for the native device-info plugin: this machine's OS version, memory and region.
using System;
using System.Globalization;
using UnityEngine;

public class DevicePlugin
{
	public static void InitAndroidPlatform() { Debug.Log("DevicePlugin.InitAndroidPlatform"); }

	// Total memory in MB.
	public static long GetAndroidMemoryTotal() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024); }

	public string GetSysVersion() { return Environment.OSVersion.Version.ToString(); }

	public string GetCountryCode()
	{
		try
		{
			return RegionInfo.CurrentRegion.TwoLetterISORegionName;
		}
		catch (ArgumentException)
		{
			return "US";
		}
	}
}
