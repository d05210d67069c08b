using System;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// バトル終了
	/// </summary>
	public class Sequence_end : SequenceBase
	{
		/// <summary>
		/// 終了フラグ
		/// </summary>
		public int end_flag;

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		public override void initObject(string param)
		{
			base.initObject(param);
			//	0:出力級番号, 1:終了フラグ0(end)
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			// Field 1 must be an integer, or int.Parse throws a FormatException.
			end_flag = int.Parse(paramArray[1]);
		}
	}
}
