/*
 * Shows device memory and storage figures in a dialog and refreshes them every five seconds. Start
 * schedules UpdateInfo on a repeating timer; Close hides the object and cancels that timer, as
 * does OnDestroy, and Open only reactivates the object. UpdateInfo reads totals from SystemInfo
 * and byte counts from the device plugin, converts the bytes to mebibytes and writes labels and
 * bar fill amounts. OnOk notifies the optional callback before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Momo.Util;

namespace Momo.Dialog
{
	public class DebugDialogMemoryInfo : DialogBase
	{
		public delegate void OnOkCallback( DialogBase dialogBase );

		[SerializeField] protected GameObject goMemoryStat;
		[SerializeField] protected GameObject goStorageStat;
		[SerializeField] protected GameObject goExStorageStat;

		[SerializeField] protected Text uiLabel;
		[SerializeField] protected Text lbMemorySize;
		[SerializeField] protected Text lbMemoryInfo;
		[SerializeField] protected Button uiButton;
		[SerializeField] protected Text uiMemoryInUse;
		[SerializeField] protected Image uiBar;
		[SerializeField] protected Image uiBarTotal;

		[SerializeField] protected Image uiStrageBar;
		[SerializeField] protected Text lbStrageInfo;

		[SerializeField] protected Image uiExStrageBar;
		[SerializeField] protected Text lbExStrageInfo;

		[SerializeField] protected Text lbAddedMemorySize;
		private int _addedMemorySize;

		public OnOkCallback onOk;

		public string message { get { return uiLabel.text; } set { uiLabel.text = value; } }
		public string memoryLabel { get { return lbMemoryInfo.text; } set { lbMemoryInfo.text = value; } }

		protected virtual IEnumerator Start()
		{
			// 5秒間隔でチェック更新
			InvokeRepeating( "UpdateInfo", 0f, 5f );
			yield return null;
		}

		void OnDestroy()
		{
			CancelInvoke();
		}

		public void OnOk()
		{
			if( onOk != null )
			{
				onOk( this );
			}

			Close();
		}

		public override void Open()
		{
			gameObject.SetActive( true );
		}

		public override void Close()
		{
			gameObject.SetActive( false );
			CancelInvoke();
		}

		void UpdateInfo()
		{
			string unitStorage = "mb";
			string unitStorage2 = "mb";

			int systemMemory = SystemInfo.systemMemorySize;
			int vram = SystemInfo.graphicsMemorySize;
			long memoryUse = Momo.Util.DeviceInfoPlugin.GetDeviceActiveMemorySize();
			long memoryFree = Momo.Util.DeviceInfoPlugin.GetDeviceFreeMemorySize();

			// Dividing by 1000 × 1000 × 1.048576 is dividing by 1048576, which turns bytes into
			// mebibytes; for example, 536870912 bytes gives 512.
			float ram = (float)memoryUse / ( 1000f * 1000f * 1.048576f );
			float freeRam = (float)memoryFree / ( 1000f * 1000f * 1.048576f );

			float strageFree = Momo.Util.DeviceInfoPlugin.GetFreeDiskSpace() / ( 1000f * 1000f * 1.048576f );
			float strageTotal = Momo.Util.DeviceInfoPlugin.GetTotalDiskSpace() / ( 1000f * 1000f * 1.048576f );

			float strageFree2 = Momo.Util.DeviceInfoPlugin.GetExternalFreeDiskSpace() / ( 1000f * 1000f * 1.048576f );
			float strageTotal2 = Momo.Util.DeviceInfoPlugin.GetExternalTotalDiskSpace() / (1000f * 1000f * 1.048576f);

			// systemMemory is already in megabytes, so subtracting free RAM gives the megabytes
			// that are not free: with 4096 total and 1024 free this is 3072.
			float freeMemory = systemMemory - freeRam;

			// Both ratios divide that figure by total memory, which gives 0.75 in the example
			// above; the app ratio uses the plugin's active-memory value instead.
			float percentage = freeMemory / systemMemory;
			float percentageActiveMemory =  freeMemory / systemMemory;
			float percentageUse =  ram / systemMemory;

			uiLabel.text = string.Format( "memory\n{0} mb\nvram\n{1} mb", systemMemory, vram );

			lbMemorySize.text = string.Format( "{0:F0}", freeRam );
			uiMemoryInUse.text = string.Format( "app used {0:F0} % / Total used {1:F0} %", percentageUse * 100f, percentageActiveMemory * 100f );

			lbMemoryInfo.text = string.Format( "{0:F1} / {1:F0} / {2} mb", ram, freeMemory, systemMemory );

			uiBar.fillAmount = percentageUse;
			uiBarTotal.fillAmount = percentage;

			lbStrageInfo.text = string.Format( "{0:F1} / {1:F0} {2}", strageTotal - strageFree, strageTotal, unitStorage );
			// Each bar fills with used space over total space. A reported total of zero makes this
			// a float division by zero, which yields NaN instead of throwing.
			uiStrageBar.fillAmount = ( strageTotal - strageFree ) / strageTotal;

			lbExStrageInfo.text = string.Format( "{0:F1} / {1:F0} {2}", strageTotal2 - strageFree2, strageTotal2, unitStorage2 );
			uiExStrageBar.fillAmount = ( strageTotal2 - strageFree2 ) / strageTotal2;
			lbAddedMemorySize.text = string.Format( "+{0} mb", _addedMemorySize );
		}

	}
}
