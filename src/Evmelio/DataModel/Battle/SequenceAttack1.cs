/*
 * Parses one comma-separated attack line with the same field layout as SequenceAttack0. It stores
 * each target's value as an absolute long, and GetApplyValue returns that value unchanged. A line
 * whose attacker id is 0 is treated as recovery and skips every asset lookup and preload.
 * Otherwise the attacker's hit effect, animations and mapped skill effect are preloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Manager.Battle;

namespace Evmelio.DataModel.Battle
{
	/// <summary>
	/// 攻撃時のシーケンスデータ
	/// </summary>
	public class SequenceAttack1 : SequenceAttackBase
	{
		/// <summary>
		/// Maps target position id to an absolute value; targets with an empty value field have no
		/// entry.
		/// </summary>
		protected Dictionary<int, long> _valueDic;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public SequenceAttack1()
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
			// Must have at least as many entries as idList, since it is read at each target index.
			string[] valueList = str[3].Split(new string[] { ":" }, System.StringSplitOptions.None);

			_targetUnitIds = new int[idList.Length];
			_valueDic = new Dictionary<int, long>();
			for (int i = 0, max = idList.Length; i < max; i++)
			{
				int id = int.Parse(idList[i]);
				_targetUnitIds[i] = id;

				// Empty means no value, so GetApplyValueExist then returns false for that id. A
				// repeated id that has values makes Add throw ArgumentException.
				if (!valueList[i].Equals(string.Empty))
				{
					_valueDic.Add(id, long.Parse(valueList[i]));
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

			// Field 0 has already set type. Id 0 overwrites it with "recovery" and returns before
			// any controller lookup, so no assets are preloaded for recovery lines.
			if (_unitID == 0)
			{
				//	回復
				this.type = "recovery";
				return;
			}

			var msObject = MobileSuitManager.GetCharacter3dControllerByPositionId(_unitID);
			int val = (msObject.isFriend) ? 0 : 1;
			var dynamicAssetDictionary = msObject.GetDynamicAssetDictionary();
			string atkName = (string)dynamicAssetDictionary["attack_hit"];

			string skillEffect = _skillReactionEffectName;
			string modelAnimationPath = msObject.GetModelAnimationList(val);
			string cameraAnimationPath = msObject.GetCameraAnimationList(val);
			// The substring must start after the first character: "skill_def_down" becomes
			// "def_down", while "def_down" alone stays as it is.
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

			// A skill effect key that is not in the dictionary is skipped.
			if (!string.IsNullOrEmpty(skillEffect) && dynamicAssetDictionary.Contains(skillEffect))
			{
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
			// Looks up the given id directly. A missing key throws KeyNotFoundException, so check
			// GetApplyValueExist first; for example, a stored 1500 returns 1500.
			return _valueDic[index];
		}

		/// <summary>
		/// ターゲットの機体によって適用値を取得.
		/// </summary>
		/// <returns>適用値.</returns>
		/// <param name="msObject">ターゲットの機体.</param>
		public override long GetApplyValue(Evmelio.Controller.Battle.MSObject msObject)
		{
			// Keys on the target controller's positionInt, so that position must match an id from
			// field 2.
			return _valueDic[msObject.positionInt];
		}
	}
}
