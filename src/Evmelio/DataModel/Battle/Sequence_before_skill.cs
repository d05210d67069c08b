/*
 * Parses the line that comes before a skill and preloads its reaction effect. Field 1 is the unit
 * id, 2 holds colon-separated target ids, 3 the skill name, 4 the reaction effect key, 5 the
 * status, 6 an optional SE number and 7 an optional pilot flag.
 */
using UnityEngine;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// スキル前のタイムラインデータ
	/// </summary>
	public class Sequence_before_skill : SequenceBase
	{
		public int unitID;					// 対象機体
		public int[] unitID_target;			// ターゲットの機体ID
		public string skil_name;			//　スキル名
		public string skil_effect_1;		//　リアクションエフェクト
		public string status;				//　ステータス
		public int skil_se;					// SE番号
		public int hasPilot;				//　スキル時のパイロット加入の有無（加入中：1、非加入：0）

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分」</param>
		public override void initObject(string param)
		{
			base.initObject(param);
			var paramArray = param.Split(new string[] {","}, System.StringSplitOptions.None);
			unitID = int.Parse(paramArray[1]);
			// An empty field 2 splits into one empty string, which int.Parse rejects, so at least
			// one target id is needed.
			var arrayStr = paramArray[2].Split(new string[] {":"}, System.StringSplitOptions.None);
			var len = arrayStr.Length;
			unitID_target = new int[len];
			for (int i = 0; i < len; i++)
			{
				unitID_target[i] = int.Parse(arrayStr[i]);
			}
			skil_name = paramArray[3];
			skil_effect_1 = paramArray[4];
			status = paramArray[5];
			// Empty optional fields leave skil_se and hasPilot at 0.
			if(!string.IsNullOrEmpty(paramArray[6]))
			{
				skil_se = int.Parse(paramArray[6]);
			}
			if(!string.IsNullOrEmpty(paramArray[7]))
			{
				hasPilot = int.Parse(paramArray[7]);
			}
			var msObject = MobileSuitManager.GetCharacter3dControllerByPositionId(unitID);
			var dynamicAssetDictionary = msObject.GetDynamicAssetDictionary();
			// The key is looked up in the unit's dynamic asset map, and the cast with as gives
			// null when the value is not a string.
			string skillEffect = dynamicAssetDictionary[skil_effect_1] as string;
			AssetManager.AssetBundlePreLoadObject(skillEffect, AssetManager.AssetBundleNameToVersion(skillEffect), "Effect", "Dummy/Battle/effect_dummy");
		}
	}
}
