/*
 * Single-button message dialog: a button click, or a direct OnOk call, runs onOk and starts the
 * close animation. OnCloseAnimationEnd then runs onClosed and hands the dialog to
 * DialogManager.Close. Disabling removes the listener and clears both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Momo.Common;
using Momo.Util;

namespace Momo.Dialog
{
	public class DialogNormal : DialogBase
	{
		public delegate void OnOkCallback (DialogBase dialogBase);

		public delegate void OnClosedCallback (DialogBase dialogBase);

		/// <summary>
		/// ラベル
		/// </summary>
		[SerializeField]
		protected Text uiLabel = null;
		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField]
		protected Button uiButton = null;
		[SerializeField]
		protected Text uiOkLabel = null;

		public OnOkCallback onOk = null;
		public OnClosedCallback onClosed = null;

		public string message {
			get { return uiLabel.text; }
			set { uiLabel.text = value; }
		}

		public string buttonOkLabel {
			get { return uiOkLabel.text; }
			set { uiOkLabel.text = value; }
		}

		/// <summary>
		/// This pairs with OnDisable, so enabling the dialog again does not add a second listener.
		/// </summary>
		private void OnEnable ()
		{
			uiButton.onClick.AddListener (OnOk);
		}

		private void OnDisable ()
		{
			uiButton.onClick.RemoveListener (OnOk);
			onOk = null;
			onClosed = null;
		}

		/// <summary>
		/// It is public, so it can also be triggered without a button click.
		/// </summary>
		public void OnOk ()
		{
			if (onOk != null)
				onOk (this);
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
