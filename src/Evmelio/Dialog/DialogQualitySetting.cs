/*
 * Graphics quality choice dialog with high, normal and low buttons. Each button handler passes the
 * dialog to its own optional callback and then hides the dialog; the callbacks set by the caller
 * decide what each choice does. Open and Close only switch the active state.
 */
using UnityEngine;

namespace Evmelio.Dialog
{
    /// <summary>
    /// グラフィック設定選択ダイアログ
    /// Message : 本文
    /// Ok      : ハイクォリティー,ボタン
    /// Ok      : ノーマルモード,ボタン
    /// Ok      : ローモード,ボタン
    /// </summary>
    public class DialogQualitySetting : DialogBase
    {
        [SerializeField]
        protected UILabel uiLabel;

        public UIButton uiHighButton;
        public UIButton uiNormalButton;
        public UIButton uiLowButton;


        /// <summary>
        /// ハイクォリティーボタンボタン押した時のコールバック
        /// </summary>
        public OnHighCallback onHigh;
        /// <summary>
        /// ノーマルモードボタン押した時のコールバック
        /// </summary>
        public OnNormalCallback onNormal;
        /// <summary>
        /// ローモードボタン押した時のコールバック
        /// </summary>
        public OnLowCallback onLow;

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
        /// ハイボタン押した時のイベント
        /// </summary>
        public void OnHigh()
        {
            if (this.onHigh != null)
            {
                this.onHigh(this);
            }
            // The callback runs while the dialog is still active; OnNormal and OnLow follow the
            // same order.
            Close();
        }

        /// <summary>
        /// ノーマルボタン押した時のイベント
        /// </summary>
        public void OnNormal()
        {
            if (this.onNormal != null)
            {
                this.onNormal(this);
            }
            Close();
        }

        /// <summary>
        /// ローボタン押した時のイベント
        /// </summary>
        public void OnLow()
        {
            if (this.onLow != null)
            {
                this.onLow(this);
            }
            Close();
        }


        public override void Open()
        {
            this.gameObject.SetActive(true);
        }

        public override void Close()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// All three delegates share one signature and receive the dialog typed as DialogBase.
        /// </summary>
        public delegate void OnHighCallback(DialogBase dialogBase);
        public delegate void OnNormalCallback(DialogBase dialogBase);
        public delegate void OnLowCallback(DialogBase dialogBase);
    }
}
