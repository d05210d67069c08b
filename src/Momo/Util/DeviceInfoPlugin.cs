/*
 * Reads Android memory and storage figures through JNI. Most methods get the current activity from
 * Unity's UnityPlayer class and take its application context. They build a native DeviceInfo Java
 * object from that context and call one Java method on it. Nested using blocks dispose the
 * wrappers, and storage results are converted from bytes to whole megabytes.
 */
using UnityEngine;

namespace Momo.Util
{
	public class DeviceInfoPlugin
	{
		public DeviceInfoPlugin()
		{
		}

		/// <summary>
		/// デバイス空きメモリ容量を取得します。（単位：byte）
		/// </summary>
		public static long GetDeviceFreeMemorySize()
		{
			// It is declared outside the using blocks so that the returned Java object can still
			// be read after the context and DeviceInfo wrappers are disposed.
			AndroidJavaObject memoryInfo;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				// A Java exception in any of these calls reaches C# as an exception, and nothing
				// here catches it, so callers must handle failures.
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						memoryInfo = deviceInfo.Call<AndroidJavaObject> ("GetMemoryInfo");
					}
				}
			}
			// A null memory-info object from Java gives 0 instead of a failed field read.
			if (memoryInfo == null) {
				return 0;
			}
			// This reads the availMem field directly, so the result stays in bytes, unlike the
			// disk methods.
			return memoryInfo.Get<long> ("availMem"); 
		}


		/// <summary>
		/// デバイス使用済みメモリ容量を取得します。（単位：byte）
		/// </summary>
		public static uint GetTotalUsedMemorySize()
		{
			return 0;
		}

		/// <summary>
		/// デバイスアクティブメモリ容量を取得します。
		/// </summary>
		public static uint GetDeviceActiveMemorySize()
		{
			uint dirtySize;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						using (AndroidJavaObject memoryInfo = deviceInfo.Call<AndroidJavaObject> ("GetMemoryProcessInfo")) {
							dirtySize = (uint)memoryInfo.Call<int> ("getTotalPrivateDirty");
						}
					}
				}
			}
			// Integer division by 1024 drops the remainder, so a dirty size of 5000 gives 4.
			return dirtySize / 1024;
		}

		/// <summary>
		/// 空ディスク容量を取得します。
		/// </summary>
		public static long GetFreeDiskSpace()
		{
			long freeBytes;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						freeBytes = deviceInfo.Call<long> ("GetInternalFreeDiskSpace");
					}
				}
			}
			// Dividing by 1024 twice turns bytes into whole megabytes and truncates, so
			// 3,221,225,472 bytes gives 3072.
			return freeBytes / 1024L / 1024;
		}

		/// <summary>
		/// 全ディスク容量を取得します。
		/// </summary>
		public static long GetTotalDiskSpace()
		{
			long totalBytes;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						totalBytes = deviceInfo.Call<long> ("GetInternalTotalDiskSpace");
					}
				}
			}
			// This uses the same truncating bytes-to-megabytes step as the free-space figure, so
			// the free and total values can be compared directly.
			return totalBytes / 1024L / 1024;
		}

		/// <summary>
		/// 空外部メモリ容量を取得します。
		/// </summary>
		public static long GetExternalFreeDiskSpace()
		{
			long freeBytes;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						freeBytes = deviceInfo.Call<long> ("GetExternalFreeDiskSpace");
					}
				}
			}
			// Any value under 1,048,576 bytes rounds down to 0.
			return freeBytes / 1024L / 1024;
		}

		/// <summary>
		/// 全外部メモリ容量を取得します。
		/// </summary>
		public static long GetExternalTotalDiskSpace()
		{
			long totalBytes;
			using (AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject applicationContext = player.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext")) {
					using (AndroidJavaObject deviceInfo = new AndroidJavaObject ("jp.co.velrovia.deviceinfo.DeviceInfo", applicationContext)) {
						totalBytes = deviceInfo.Call<long> ("GetExternalTotalDiskSpace");
					}
				}
			}
			// External total space is converted to megabytes the same way as the internal figures.
			return totalBytes / 1024L / 1024;
		}

		/// <summary>
		/// This returns a fixed name without checking the runtime platform, so callers get Android
		/// on every platform.
		/// </summary>
		public static string GetPlatformDir (){
			return "Android";
		}
	}
}
