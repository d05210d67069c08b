/*
 * Parses field 1 as the player flag and field 2 as colon-separated unit ids, and moves units while
 * it parses.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// 戦闘終了時の撤退位置表示のタイムラインデータ
	/// </summary>
	public class Sequence_move_top : SequenceBase
	{
		public string player_flag;		// 味方か敵か
		public List<int> unitIDs;		// ユニットID

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分</param>
		public override void initObject(string param)
		{
			base.initObject(param);
			unitIDs = new List<int>();

			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			var arrayStr = paramArray[2].Split(new string[] {":"}, System.StringSplitOptions.None);
			this.player_flag = paramArray[1];
			foreach(var str in arrayStr)
			{
				var temp = int.Parse(str);
				unitIDs.Add(temp);
				// Passes id minus 3 as the first argument, so id 7 calls MovePosition(4, 7). Ids
				// before an unparsable entry have already been moved when it throws.
				MobileSuitManager.MovePosition(temp - 3, temp);
			}
		}
	}
}
