/*
 * Raises the UIRoot's manual height at start on screens taller than the design aspect, so
 * manualWidth units still fit the screen width.
 */
using UnityEngine;

namespace Evmelio.Util {
    public class NGUIUtilScalableUIRoot : MonoBehaviour {
        public int manualWidth = 640;

        UIRoot uiRoot;

        void Awake() {
            uiRoot = GetComponent<UIRoot>();
        }

        // Use this for initialization
        void Start() {
            if (!uiRoot || manualWidth <= 0 || uiRoot.manualHeight <= 0)
                return;

            int manualHeight = uiRoot.manualHeight;
            // h compares the screen's aspect with the design one: a 720 by 1600 screen with 640 by
            // 1136 gives about 1.25, raising the height to 1422; at 1 or below nothing changes.
            float h = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);

            if (h > 1)
                manualHeight = (int)((float)manualHeight * h);

            if (uiRoot.manualHeight != manualHeight) {
                uiRoot.manualHeight = manualHeight;
            }

            if (uiRoot.minimumHeight > manualHeight) {
                uiRoot.minimumHeight = manualHeight;
            }
            if (uiRoot.maximumHeight < manualHeight) {
                uiRoot.maximumHeight = manualHeight;
            }
        }
    }
}
