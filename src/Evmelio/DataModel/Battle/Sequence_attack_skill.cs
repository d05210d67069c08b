/*
 * Parses a skill line: field 1 is the unit id, 2 the skill name, 3 the effect name, 4 an optional
 * pilot flag and 5 the sound type.
 */
using UnityEngine;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// スキル時のタイムラインデータ
	/// </summary>
	public class Sequence_attack_skill : SequenceBase
	{
		public int unitID;
		public string skil_name;
		public string skil_effect_name;
		public int hasPilot;
		public int skil_sound_type;

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分</param>
		public override void initObject(string param)
		{
			base.initObject(param);
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			unitID = int.Parse(paramArray[1]);
			skil_name = paramArray[2];
			skil_effect_name = paramArray[3];
			// An empty field 4 leaves hasPilot at 0. Field 5 is always parsed, so it throws
			// FormatException when empty.
			if(!string.IsNullOrEmpty(paramArray[4])) {
				hasPilot = int.Parse(paramArray[4]);
			}
			
			skil_sound_type = int.Parse(paramArray[5]);
		}
	}
}
