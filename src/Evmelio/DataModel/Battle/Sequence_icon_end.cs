/*
 * Parses an icon end line with the same layout as Sequence_icon: colon-separated target ids in
 * field 1 and the status name in field 2.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// アイコン終了のタイムラインデータ
	/// </summary>
	public class Sequence_icon_end : SequenceBase
	{
		public List<int> unitID_target;		// 対象機体
		public string status_name;			// ステータス

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分</param>
		public override void initObject(string param)
		{
			base.initObject(param);

			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			// An empty field 1 yields one empty entry, which makes int.Parse throw.
			var arrayStr = paramArray[1].Split(new string[] {":"}, System.StringSplitOptions.None);

			unitID_target = new List<int>();
			foreach(var l in arrayStr)
			{
				unitID_target.Add(int.Parse(l));
			}

			status_name = paramArray[2];
		}
	}
}
