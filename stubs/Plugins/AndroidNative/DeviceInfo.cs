// Stands in for the native device information plug-in: it reports this machine's OS and processor count as JSON.
using System;

public static class DeviceInfo
{
	public static string GetDeviceInfo()
	{
		return string.Format("{{\"os\":\"{0}\",\"processor_count\":{1}}}", Environment.OSVersion.VersionString, Environment.ProcessorCount);
	}
}
