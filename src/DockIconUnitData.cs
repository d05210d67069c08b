/*
 * Holds one unit's values for a dock icon, filled from a server dictionary by CopyFromUnit. A
 * dictionary containing ms_type is read as a mobile suit and fills the stat fields. Any other
 * dictionary is read as a pilot and fills only PilotType. After parsing, ResetUIInfo blanks the
 * icon's stat labels and hides its match info when either type equals its item code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;

public class DockIconUnitData : MonoBehaviour, IShineUIDataHolder
{
	public int unitId;                                  // MSマスターデータID
	public long userUnitId;                             // MSユニークID
	public long userPilotId;                            // パイロットユニークID
	public int power;                                   // 戦力
    public int Atk;                                     // 攻撃WEIGHT
	public int Def;                                     // 防御WEIGHT
	public int Cmd;                                     // リーダーシップ(指揮)
	public int Spd;                                     // 速度
	public float Mov;                                   // 機動性
	public bool SpecialEffect;                          // アビリティ有り無し
    /// <summary>
    /// -1 means no aura was read. CopyFromUnit overwrites it only when the dictionary has an aura
    /// key.
    /// </summary>
    public int aura = -1;                               // MS:オーラ P:無し
	/// <summary>
	/// MSType stays -1 for pilot entries, so for them only PilotType can select the item layout in
	/// ResetUIInfo. PilotType likewise stays -1 for MS entries.
	/// </summary>
	public int MSType = -1;                             // アイテムかどうかを判断(MSデータがセットされてる時はこれを使ってなんとかする)
	public int PilotType = -1;                          // アイテムかどうかを判断(パイロットデータがセットされてる時はこれを使ってなんとかする)

	/// <summary>
	/// MS_ITEM and PILOT_ITEM are the type codes that ResetUIInfo compares with MSType and
	/// PilotType.
	/// </summary>
	private const int MS_ITEM = 6;
	private const int PILOT_ITEM = 11;

	public int Aura
	{
		get
		{
			return aura;
		}
	}
	
	public void CopyFromUnit(IDictionary unit)
	{
		// A parse failure is logged and swallowed. Fields assigned before the failing key keep
		// their new values, and the rest keep their old ones.
		try
		{
			if (unit.Contains("ms_type"))
			{
				// ms
				this.unitId        = GAWUtils.GetInt(unit, "unit_id");          // ユニットID
				this.userUnitId    = GAWUtils.GetLong(unit, "user_unit_id");    // ユーザーMSユニークID
				this.userPilotId   = GAWUtils.GetLong(unit, "pilot_id");        // ユーザーパイロットユニークID
				this.power         = GAWUtils.GetInt(unit, "power");            // 戦力
				this.Atk           = GAWUtils.GetInt(unit, "attack");           // 攻撃WEIGHT
				this.Def           = GAWUtils.GetInt(unit, "defense");          // 防御WEIGHT
				// Cmd is filled from total_cost.
				this.Cmd           = GAWUtils.GetInt(unit, "total_cost");       // 費用
				this.Spd           = GAWUtils.GetInt(unit, "speed");            // 速度
				this.Mov           = GAWUtils.GetFloat(unit, "movement");        // 機動性
				this.MSType		   = GAWUtils.GetInt(unit, "ms_type");			// MSタイプ(通常、アイテムとか。)
				if (unit.Contains("aura"))
				{
					this.aura      = GAWUtils.GetInt(unit, "aura");            // オーラ
				}
				
				//　アビリティ
                this.SpecialEffect = unit.Contains("special_effects") ? true : false;

			}
			else
			{
				// pilot
				this.PilotType			   = GAWUtils.GetInt(unit, "pilot_type");		// パイロットタイプ(通常、アイテムとか。)
			}

		}
		catch (Exception e)
		{
            // The attack value is logged on any failure, including pilot entries, where it is
            // usually absent.
            Debug.Log("unit parameter parse error:" + e.ToString() + "\n unit[attack] is " + Convert.ToString(unit["attack"]));
		}
		// ResetUIInfo runs even after a parse failure, using whatever type values are set at that
		// point.
		ResetUIInfo();
	}

	public void ResetUIInfo()
	{
		// Non-item entries stop here. For example, MSType 3 with PilotType -1 returns and leaves
		// the labels as they are.
		if(MSType != MS_ITEM && PilotType != PILOT_ITEM){
			return;
		}
		// Every child is found by name, so the icon prefab must contain all of these children.
		// Labels are emptied, not hidden.
		UILabel SpeedLabel = this.transform.Find("SpeedLabel").GetComponent<UILabel>();
		SpeedLabel.text = string.Empty;

		UILabel LvLabel = this.transform.Find("LvLabel").GetComponent<UILabel>();
		LvLabel.text = string.Empty;

		UILabel AttackLabel = this.transform.Find("AttackLabel").GetComponent<UILabel>();
		AttackLabel.text = string.Empty;

		UILabel DefenseLabel = this.transform.Find("DefenseLabel").GetComponent<UILabel>();
		DefenseLabel.text = string.Empty;

		UILabel TotalCostLabel = this.transform.Find("TotalCostLabel").GetComponent<UILabel>();
		TotalCostLabel.text = string.Empty;

		UILabel MovementLabel = this.transform.Find("MovementLabel").GetComponent<UILabel>();
		MovementLabel.text = string.Empty;

		UILabel FieldTypeLabel = this.transform.Find("FieldTypeLabel").GetComponent<UILabel>();
		FieldTypeLabel.text = string.Empty;

		UILabel LankLabel = this.transform.Find("LankLabel").GetComponent<UILabel>();
		LankLabel.text = string.Empty;

		// The MatchInfo sprite and its Label child are disabled as components, so the MatchInfo
		// object itself stays active.
		UISprite MatchSprite = this.transform.Find("MatchInfo").GetComponent<UISprite>();
		MatchSprite.enabled = false;

		UILabel MatchInfo = this.transform.Find("MatchInfo").Find("Label").GetComponent<UILabel>();
		MatchInfo.enabled = false;
	}
}
