// Stand-in for the device plugin's MAC lookup: DEVICE_MAC when set (another play process on this machine standing for another phone), else the address of this machine's first network interface that has one.
using System;
using System.Linq;
using System.Net.NetworkInformation;

public static class MiscPlugin
{
	public static string GetMacAddr()
	{
		string own = Environment.GetEnvironmentVariable("DEVICE_MAC");
		if (!string.IsNullOrEmpty(own))
			return own;
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().OrderBy(n => n.Name))
		{
			byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
			if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac.Length == 6 && mac.Any(b => b != 0))
				return string.Join(":", mac.Select(b => b.ToString("X2")));
		}
		return "00:00:00:00:00:00";
	}
}
