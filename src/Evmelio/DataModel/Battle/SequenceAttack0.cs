/*
 * Parses one comma-separated attack line and preloads the attacker's assets. Field 1 is the
 * attacker's position id, field 2 holds colon-separated target ids, and field 3 holds
 * colon-separated values aligned with them. Fields 4 to 14 are the attack type and the skill names
 * and flags kept in SequenceAttackBase. Stored values are percentages, which GetApplyValue scales
 * by the target's maximum HP.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// 攻撃時のシーケンスデータ
	/// </summary>
	public class SequenceAttack0 : SequenceAttackBase
	{
		protected Dictionary<int, double> _valueDic;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public SequenceAttack0()
		{
		}

		/// <summary>
		/// リスト1行分解析して初期値に変換
		/// </summary>
		/// <param name="param">リスト1行分」</param>
		public override void initObject(string param)
		{
			base.initObject(param);
			string[] str = param.Split(new string[] { "," }, System.StringSplitOptions.None);
			_unitID = int.Parse(str[1]);
			string[] idList = str[2].Split(new string[] { ":" }, System.StringSplitOptions.None);
			// valueList is read at each target index, so it must have at least as many entries as
			// idList or the loop throws IndexOutOfRangeException.
			string[] valueList = str[3].Split(new string[] { ":" }, System.StringSplitOptions.None);

			_targetUnitIds = new int[idList.Length];
			_valueDic = new Dictionary<int, double>();
			for (int i = 0, max = idList.Length; i < max; i++)
			{
				int id = int.Parse(idList[i]);
				_targetUnitIds[i] = id;

				// An empty value leaves the target without an entry, so GetApplyValueExist reports
				// false for it. A repeated id that has values makes Add throw ArgumentException.
				if (!valueList[i].Equals(string.Empty))
				{
					_valueDic.Add(id, double.Parse(valueList[i]));
				}
			}
			_attackType = str[4];
			_skillFlg = str[5] == "1" ? true : false;
			_statusName = str[6];
			_skillReactionName = str[7];
			_skillReactionEffectName = str[8];
			_skillEffectName = str[9];
			_skillCriticalFlg = str[10] == "1" ? true : false;
			_skillPursuitFlg = str[11] == "1" ? true : false;
			_statusAvoidFlg = str[12] == "1" ? true : false;
			_statusPursuitFlg = str[13] == "1" ? true : false;
			_skillGamanFlg = str[14] == "1" ? true : false;

			var msObject = MobileSuitManager.GetCharacter3dControllerByPositionId(_unitID);
			// Uses index 0 for a friendly attacker and 1 for an enemy when picking the model and
			// camera animation entries.
			int val = (msObject.isFriend) ? 0 : 1;
			var dynamicAssetDictionary = msObject.GetDynamicAssetDictionary();
			string atkName = (string)dynamicAssetDictionary["attack_hit"];

			string skillEffect = _skillReactionEffectName;
			string modelAnimationPath = msObject.GetModelAnimationList(val);
			string cameraAnimationPath = msObject.GetCameraAnimationList(val);
			// IndexOf >= 1 needs the substring after the first character: "skill_def_up" becomes
			// "def_up", but "def_up_big" (index 0) keeps its full name.
			if (_skillReactionEffectName.IndexOf("def_up") >= 1)
			{
				skillEffect = "def_up";
			}
			else if (_skillReactionEffectName.IndexOf("def_down") >= 1)
			{
				skillEffect = "def_down";
			}
			msObject.LoadAction("attack_weapon");
			AssetManager.AssetBundlePreLoadObject(atkName, AssetManager.AssetBundleNameToVersion(atkName), "Effect", "Dummy/Battle/effect_dummy");
			// Type 1 preloads the model animation (Full option only) and the camera animation.
			// Type 2 preloads only the camera animation, and other types preload neither.
			if (msObject.getAnimationType() == 1)
			{
				if (OptionScript.CurrentBattle3dAnimationState == OptionScript.Battle3dAnimationState.Full)
				{
					AssetManager.AssetBundlePreLoadObject(msObject.GetModelAnimationList(0), AssetManager.AssetBundleNameToVersion(modelAnimationPath), "Animation", "Dummy/Battle/animation_dummy");
				}
				AssetManager.AssetBundlePreLoadObject(cameraAnimationPath, AssetManager.AssetBundleNameToVersion(modelAnimationPath), "Animation", "Dummy/Battle/animation_dummy");
			}
			else if (msObject.getAnimationType() == 2)
			{
				AssetManager.AssetBundlePreLoadObject(cameraAnimationPath, AssetManager.AssetBundleNameToVersion(modelAnimationPath), "Animation", "Dummy/Battle/animation_dummy");
			}

			if (!string.IsNullOrEmpty(skillEffect) && dynamicAssetDictionary.Contains(skillEffect))
			{
				// Only names present as keys in the dictionary are looked up and preloaded.
				skillEffect = dynamicAssetDictionary[skillEffect].ToString();
				AssetManager.AssetBundlePreLoadObject(skillEffect, AssetManager.AssetBundleNameToVersion(skillEffect), "Effect", "Dummy/Battle/effect_dummy");
			}
		}

		public override bool GetApplyValueExist(int index)
		{
			return _valueDic.ContainsKey(index);
		}

		/// <summary>
		/// ターゲットIDによって適用値を取得.
		/// </summary>
		/// <returns>適用値.</returns>
		/// <param name="index">ターゲットID.</param>
		public override long GetApplyValue(int index)
		{
			var msObject = MobileSuitManager.GetCharacter3dControllerByPositionId(index);
			// Example: a value of 25 with maxHp 8000 gives 25 * 80 = 2000, and the long cast
			// truncates toward zero. A missing positionInt key throws KeyNotFoundException.
			return (long)(_valueDic[msObject.positionInt] * (msObject.maxHp * 0.01f));
		}

		/// <summary>
		/// ターゲットの機体によって適用値を取得.
		/// </summary>
		/// <returns>適用値.</returns>
		/// <param name="msObject">ターゲットの機体.</param>
		public override long GetApplyValue(Evmelio.Controller.Battle.MSObject msObject)
		{
			return (long)(_valueDic[msObject.positionInt] * (msObject.maxHp * 0.01f));
		}
	}
}
