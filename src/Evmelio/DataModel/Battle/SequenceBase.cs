/*
 * Base for timeline lines. initObject splits the line on commas and stores field 0 as type, and
 * subclasses call it first before parsing their own fields.
 */
using UnityEngine;
using System;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// タイムラインデータの親
	/// </summary>
	public abstract class SequenceBase : UnityEngine.Object
	{
		public string type;			// シーケンスのタイプ
		protected bool isReady = false;
		public Action<string> callback;
		public Action<string> errorCallback;

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分</param>
		public virtual void initObject(string param)
		{
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			type = paramArray[0];
		}
	}
}
