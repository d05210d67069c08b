/*
 * Debug dialog that shows device memory, VRAM, and internal and external storage usage as labels
 * and fill bars. Start schedules UpdateInfo to run at once and then every 5 seconds, and Close and
 * OnDestroy cancel that schedule. Open only reactivates the object. The OK button runs the
 * optional onOk callback and then hides the dialog.
 */
using UnityEngine;
using Evmelio.Util;

namespace Evmelio.Dialog
{
    /// <summary>
    /// Message ダイアログ
    /// Message : 本文
    /// Ok      : OKボタン
    /// </summary>
    public class DebugDialogMemoryInfo : DialogBase
    {
        [SerializeField] protected GameObject goMemoryStat;
        [SerializeField] protected GameObject goStorageStat;
        [SerializeField] protected GameObject goExStorageStat;
        [SerializeField] protected UILabel uiLabel;
        [SerializeField] protected UILabel lbMemorySize;
        [SerializeField] protected UILabel lbMemoryInfo;
        [SerializeField] protected UIButton uiButton;
        [SerializeField] protected UILabel uiMemoryInUse;
        [SerializeField] protected UISprite uiBar;
        [SerializeField] protected UISprite uiBarTotal;
        [SerializeField] protected UISprite uiStrageBar;
        [SerializeField] protected UILabel lbStrageInfo;
        [SerializeField] protected UISprite uiExStrageBar;
        [SerializeField] protected UILabel lbExStrageInfo;
        [SerializeField] protected UILabel lbAddedMemorySize;

        /// <summary>
        /// OKボタン時のコールバック
        /// </summary>
        public OnOkCallback onOk;

        /// <summary>
        /// Written to lbAddedMemorySize as "+N mb" on each refresh.
        /// </summary>
        int _addedMemorySize;

        /// <summary>
        /// Both this setter and UpdateInfo write uiLabel, so a message set here is replaced on the
        /// next refresh.
        /// </summary>
        public string message
        {
            set
            {
                this.uiLabel.text = value;
            }
            get
            {
                return this.uiLabel.text;
            }
        }
        
        /// <summary>
        /// Likewise, lbMemoryInfo is overwritten by every UpdateInfo run.
        /// </summary>
        public string memoryLabel
        {
            set
            {
                this.lbMemoryInfo.text = value;
            }
            get
            {
                return this.lbMemoryInfo.text;
            }
        }

        void Start()
        {
            // The string must match the UpdateInfo method name; the first call runs immediately,
            // then once every 5 seconds.
            InvokeRepeating("UpdateInfo", 0f, 5f);
        }

        void OnDestroy()
        {
            CancelInvoke();
        }

        /// <summary>
        /// OKボタン押した時のイベント
        /// </summary>
        public void OnOk()
        {
            if (this.onOk != null)
            {
                this.onOk(this);
            }
            // The callback runs before Close, so it sees the dialog still active; Close also stops
            // the refresh timer.
            Close();
        }

        public override void Open()
        {
            this.gameObject.SetActive(true);
        }

        public override void Close()
        {
            this.gameObject.SetActive(false);
            // Stops the repeating UpdateInfo; only Start schedules it, and Start runs once per
            // component.
            CancelInvoke();
        }

        void UpdateInfo()
        {
            string unit = "mb";
            string unit2 = "mb";
            int size = SystemInfo.systemMemorySize;    // mbytes
            int videoMemorySize = SystemInfo.graphicsMemorySize;    // mbytes
            // The plugin values are divided by 1024 twice below, so they are treated as bytes and
            // turned into mb to match systemMemorySize.
            float appMemory = (float)Momo.Util.DeviceInfoPlugin.GetDeviceActiveMemorySize();
            float freeMemory = (float)(Momo.Util.DeviceInfoPlugin.GetDeviceFreeMemorySize());
            float diskSpace = (float)(Momo.Util.DeviceInfoPlugin.GetFreeDiskSpace());
            float diskUsage = (float)(Momo.Util.DeviceInfoPlugin.GetTotalDiskSpace());
            float expFree = (float)(Momo.Util.DeviceInfoPlugin.GetExternalFreeDiskSpace());
            float expTotal = (float)(Momo.Util.DeviceInfoPlugin.GetExternalTotalDiskSpace());

            appMemory = appMemory / 1024.0f / 1024.0f;
            freeMemory = freeMemory / 1024.0f / 1024.0f;
            diskSpace = diskSpace / 1024.0f / 1024.0f;
            diskUsage = diskUsage / 1024.0f / 1024.0f;
            expFree = expFree / 1024.0f / 1024.0f;
            expTotal = expTotal / 1024.0f / 1024.0f;

            // Used memory is total minus free. For example, size 4096 and freeMemory 1024 give
            // totalUsage 3072 and totalRate 0.75, shown as 75 %, while appMemory 1024 gives
            // appRate 0.25, shown as 25 %.
            var totalUsage = size - freeMemory;
            var totalRate = totalUsage / (float)size;
            var appRate = appMemory / (float)size;

            uiLabel.text = string.Format("memory\n{0} mb\nvram\n{1} mb", size, videoMemorySize);
            lbMemorySize.text = string.Format("{0:F0}", freeMemory);
            uiMemoryInUse.text = string.Format("app used {0:F0} % / Total used {1:F0} %", appRate * 100.0f, totalRate * 100.0f);
            lbMemoryInfo.text = string.Format("{0:F1} / {1:F0} / {2} mb", appMemory, totalUsage, size);
            // The fill amounts take the 0 to 1 rates directly.
            uiBar.fillAmount = appRate;
            uiBarTotal.fillAmount = totalRate;

            lbStrageInfo.text = string.Format("{0:F1} / {1:F0} {2}", diskUsage - diskSpace, diskUsage, unit);
            // Used storage is total minus free: 64000 total and 16000 free show "48000.0 / 64000
            // mb" and a bar filled to 0.75.
            uiStrageBar.fillAmount = ((diskUsage - diskSpace) / diskUsage);

            lbExStrageInfo.text = string.Format("{0:F1} / {1:F0} {2}", expTotal - expFree, expTotal, unit2);
            uiExStrageBar.fillAmount = ((expTotal - expFree) / expTotal);

            lbAddedMemorySize.text = string.Format("+{0} mb", _addedMemorySize);
        }

        public delegate void OnOkCallback(DialogBase dialogBase);
    }
}
