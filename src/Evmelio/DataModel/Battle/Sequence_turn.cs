using UnityEngine;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// ターンごとのタイムラインデータ
	/// </summary>
	public class Sequence_turn : SequenceBase
	{
		public int turn;

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分</param>
		public override void initObject(string param)
		{
			base.initObject(param);
			//	0:出力級番号, 1:ターンインデックス
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			// Field 1 is the turn index.
			turn = int.Parse(paramArray[1]);
		}
	}
}
