// Stands in for the Android system bridge: this machine has no SIM card and no native web view, so the SIM numbers are empty and web view settings change nothing.
using System;

public static class AndroidSystem
{
	public static string GetImsi()
	{
		return string.Empty;
	}

	public static string GetIccid()
	{
		return string.Empty;
	}

	public static string GetAndroidID()
	{
		return string.Empty;
	}

	public static string GetOSVersion()
	{
		return Environment.OSVersion.VersionString;
	}

	public static void SetWebContentsDebuggingEnabled(bool enabled)
	{
	}

	public static void SetCookie(string url, string cookieHeader)
	{
	}
}
