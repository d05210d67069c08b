/*
 * Holds a skill button, its skill type and a unit dictionary for a skill-name object.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using Evmelio.Common;
using Evmelio.Manager;

/// <summary>
/// スキル名称にアタッチする. 
/// </summary>
public class SkillButtonParameter : MonoBehaviour {

    // スキルボタン
    public UIButton skillButton;
    // スキルタイプ
    public int skillType;

	public IDictionary unit;
}
