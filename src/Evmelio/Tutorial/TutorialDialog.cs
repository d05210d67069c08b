/*
 * A yes/no tutorial dialog. SetDialogInit resets its scale and position, sets the text, stores
 * both callbacks and enables the buttons. OK or Cancel plays the sound and runs its callback, then
 * disables both buttons so the dialog cannot fire again until the next SetDialogInit. The cancel
 * callback is optional.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Manager;

namespace Evmelio.Tutorial
{
    public class TutorialDialog : MonoBehaviour
    {
        private System.Action okCallBack;
        private System.Action cancelCallBack;
        [SerializeField]
        private Text dialogText;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button noButton;

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// ダイアログを表示する初期化関数
        /// </summary>
        public void SetDialogInit(string text, Action callBack1, Action callBack2 = null)
        {
            this.gameObject.transform.localScale = Vector3.one;
            this.gameObject.transform.localPosition = Vector3.zero;
            this.dialogText.text = text;

            this.okCallBack = callBack1;
            this.cancelCallBack = callBack2;
            this.okButton.enabled = true;
            this.noButton.enabled = true;
        }

        /// <summary>
        /// OKボタンを押した時の実行動作
        /// </summary>
        public void OKButton()
        {
            TutorialNewManager.PlaySFX();
            this.okCallBack();
            // The buttons are disabled after the callback runs, so a callback that calls
            // SetDialogInit on this dialog has its button enabling undone.
            this.okButton.enabled = false;
            this.noButton.enabled = false;
        }

        /// <summary>
        /// Cancelボタンを押した時の実行動作
        /// </summary>
        public void CancelButton()
        {
            TutorialNewManager.PlaySFX();
            if (this.cancelCallBack != null)
            {
                this.cancelCallBack();
            }
            this.okButton.enabled = false;
            this.noButton.enabled = false;
        }
    }
}
