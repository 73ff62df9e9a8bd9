// Stand-in for the Game Center sign-in plugin: a device with no signed-in account unless the host names one with SetAccount (play: GAMECENTER_ACCOUNT); Login answers at once.
using UnityEngine;

public static class GameCenterPlugin
{
	public enum LOGIN_STATUS
	{
		LOGIN_STATUS_WAIT,
		LOGIN_STATUS_SUCCESS,
		LOGIN_STATUS_ERROR,
	}

	static string s_account = string.Empty;
	static LOGIN_STATUS s_status = LOGIN_STATUS.LOGIN_STATUS_WAIT;

	// The account signed in on this device; null or empty for none.
	public static void SetAccount(string account)
	{
		s_account = account ?? string.Empty;
		s_status = LOGIN_STATUS.LOGIN_STATUS_WAIT;
	}

	public static void Initialize() { s_status = LOGIN_STATUS.LOGIN_STATUS_WAIT; }

	public static bool IsSupported() { return true; }

	public static bool IsLogin() { return s_account.Length > 0; }

	public static void Login()
	{
		s_status = s_account.Length > 0 ? LOGIN_STATUS.LOGIN_STATUS_SUCCESS : LOGIN_STATUS.LOGIN_STATUS_ERROR;
		Debug.Log("GameCenterPlugin.Login: " + (s_account.Length > 0 ? s_account : "no account"));
	}

	public static LOGIN_STATUS LoginStatus() { return s_status; }

	public static string GetAccount() { return s_account; }
}
