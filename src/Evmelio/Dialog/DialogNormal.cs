/*
 * Single-button message dialog: message sets the label text, and OK runs the optional onOk
 * callback with the dialog before hiding it. Open and Close only switch the object's active state.
 */
using UnityEngine;

namespace Evmelio.Dialog
{
	/// <summary>
	/// 通常のMessageダイアログ
	/// Message : 本文
	/// Ok      : OKボタン
	/// </summary>
	public class DialogNormal : DialogBase
	{
		[SerializeField] protected UILabel uiLabel;
		[SerializeField] protected UIButton uiButton;

		/// <summary>
		/// OKボタン押した時のコールバック
		/// </summary>
		public OnOkCallback onOk;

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
		/// OKボタン押した時のイベント
		/// </summary>
		public void OnOk()
		{
			if (this.onOk != null)
			{
				this.onOk(this);
			}
			// The dialog is hidden, not destroyed, so DialogManager can reuse the cached instance.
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

		public delegate void OnOkCallback(DialogBase dialogBase);
	}
}
