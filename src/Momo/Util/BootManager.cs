/*
 * Runs startup once: Init starts a coroutine on the singleton that initialises the event, audio
 * and dialog managers, invokes the callback and then destroys the singleton instance.
 */
using System.Collections;
using Momo.Common;
using UnityEngine;
using UnityEngine.Events;

namespace Momo.Util
{
	/// <summary>
	/// ブートマネージャ
	/// </summary>
	public class BootManager : SingletonMonobehaviour<BootManager>
	{
		public static bool Init (UnityAction callback)
		{
			/// 初期化処理
			Instance.StartCoroutine (Instance.Initialize (callback));
			// This always returns true, and because a coroutine runs up to its first yield inside
			// StartCoroutine, the managers and the callback have already run by this point.
			return true;
		}

		// ==============================================
		#region private method
		// ==============================================
		/// <summary>
		/// 初期化処理
		/// </summary>
		private IEnumerator Initialize (UnityAction callback)
		{
			/// イベントマネージャ
			EventManager.Init ();
			/// サウンドマネージャ
			AudioManager.Init ();
			/// ネイティブダイアログマネージャ
			DialogManager.Init ();
			/// イベントマネージャ
			EventManager.Init ();
			if (callback != null)
				callback ();
			// インスタンスを破棄
			DestroyInstance ();

			yield return null;
		}

		// ==============================================
		#endregion private method
		// ==============================================
	}
}
