using System;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// 撃墜
	/// </summary>
	public class Sequence_dead : SequenceBase
	{
		/// <summary>
		/// 対象機体
		/// </summary>
		public int unitID;		

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		public override void initObject(string param)
		{
			base.initObject(param);
			//	0:出力級番号,1:攻撃機体指示番号
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			// Field 1 is the id of the shot-down unit.
			unitID = int.Parse(paramArray[1]);
		}
	}
}
