/*
 * Two-button confirm dialog: a click on OK or Cancel runs the matching callback and then starts
 * the close animation. When OnCloseAnimationEnd is called at the end of that animation, onClosed
 * runs and the dialog is passed to DialogManager.Close. Button listeners are attached on enable
 * and removed on disable. Disabling also clears all three callbacks, so callers must set them
 * again each time the dialog is shown.
 */
using UnityEngine; 
using UnityEngine.UI;
using UnityEngine.Events;
using Momo.Common; 
using Momo.Util; 

namespace Momo.Dialog
{
	public class DialogConfirm : DialogBase
	{
		public delegate void OnOkCallback (DialogBase dialogBase);

		public delegate void OnCancelCallback (DialogBase dialogBase);

		public delegate void OnClosedCallback (DialogBase dialogBase);

		/// <summary>
		/// ラベル
		/// </summary>
		[SerializeField]
		protected Text uiLabel = null;
		/// <summary>
		/// OKボタン
		/// </summary>
		[SerializeField]
		protected Button uiOkButton = null;
		/// <summary>
		/// キャンセルボタン
		/// </summary>
		[SerializeField]
		protected Button uiCancelButton = null;
		[SerializeField]
		protected Text uiOkLabel = null;
		[SerializeField]
		protected Text uiCancelLabel = null;

		public OnOkCallback onOk = null;
		public OnOkCallback onCancel = null;
		public OnClosedCallback onClosed = null;

		/// <summary>
		/// These text properties read and write the serialized Text components directly, so the
		/// references must be assigned in the inspector before use.
		/// </summary>
		public string message {
			get { return uiLabel.text; }
			set { uiLabel.text = value; }
		}

		public string buttonOkLabel {
			get { return uiOkLabel.text; }
			set { uiOkLabel.text = value; }
		}

		public string buttonCancelLabel {
			get { return uiCancelLabel.text; }
			set { uiCancelLabel.text = value; }
		}

		private void OnEnable ()
		{
			// OKボタン
			uiOkButton.onClick.AddListener (OnOk);
			// キャンセルボタン
			uiCancelButton.onClick.AddListener (OnCancel);
		}

		private void OnDisable ()
		{
			// OKボタン
			uiOkButton.onClick.RemoveListener (OnOk);
			// キャンセルボタン
			uiCancelButton.onClick.RemoveListener (OnCancel);
			onOk = null;
			onCancel = null;
			onClosed = null;
		}

		private void OnOk ()
		{
			// The callback runs before Close, so it still sees the dialog open with its callbacks
			// set.
			if (onOk != null)
				onOk (this);
			Close ();
		}

		private void OnCancel ()
		{
			if (onCancel != null)
				onCancel (this);
			Close ();
		}

		public override void Open ()
		{
		}

		public override void OnCloseAnimationEnd ()
		{
			if (onClosed != null)
				onClosed (this);
			DialogManager.Close (this);
		}
	}
}
