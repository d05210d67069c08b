using UnityEngine;
using Momo.Common;
using Momo.Util;

namespace Momo.Dialog
{
	/// <summary>
	/// ダイアログ基底クラス
	/// </summary>
	public abstract class DialogBase : BaseMonobehaviour
	{
		/// <summary>
		/// アニメーター
		/// </summary>
		public Animator animator = null;

		/// <summary>
		/// 閉じるアニメーションを再生中かどうか
		/// </summary>
		protected int _isClosed = Animator.StringToHash ("isClosed");

		/// <summary>
		/// Open
		/// </summary>
		public virtual void Open ()
		{
		}

		/// <summary>
		/// Close
		/// 閉じるアニメーションを開始
		/// </summary>
		public virtual void Close ()
		{
			// アニメーション開始
			animator.SetBool (_isClosed, true);
		}

		/// <summary>
		/// 閉じるアニメーション終了時のイベント
		/// </summary>
		public virtual void OnCloseAnimationEnd ()
		{
			// Close only starts the animation. The dialog is handed to DialogManager here, after
			// the close animation has ended.
			DialogManager.Close (this);
		}
	}
}
