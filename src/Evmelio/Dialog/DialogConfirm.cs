/*
 * Two-button confirm dialog: OK and Cancel each run their own optional callback with the dialog,
 * then hide it. Open and Close both play the menu-button sound effect before switching the
 * object's active state.
 */
using UnityEngine;

namespace Evmelio.Dialog
{
	/// <summary>
	/// OK,Cancel選択ダイアログ
	/// Message : 本文
	/// Ok      : OKボタン
	/// Cancel  : Cancelボタン
	/// </summary>
	public class DialogConfirm : DialogBase
	{
		[SerializeField] protected UILabel uiLabel;
		[SerializeField] protected UIButton uiButton;

		/// <summary>
		/// OKボタン押した時のコールバック
		/// </summary>
		public OnOkCallback onOk;

		/// <summary>
		/// Cancelボタン押した時のコールバック
		/// </summary>
		public OnCancelCallback onCancel;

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
			// Close runs after the callback, so the callback sees the dialog still active, and the
			// close sound plays once per press.
			Close();
		}

		/// <summary>
		/// Cancelボタン押した時のイベント
		/// </summary>
		public void OnCancel()
		{
			if (this.onCancel != null)
			{
				this.onCancel(this);
			}
			Close();
		}

		public override void Open()
		{
            // The clip is loaded by the sound's name through the AudioClipLoader singleton.
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			this.gameObject.SetActive(true);
		}

		public override void Close()
		{
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			this.gameObject.SetActive(false);
		}

		public delegate void OnOkCallback(DialogBase dialogBase);
		public delegate void OnCancelCallback(DialogBase dialogBase);
	}
}
