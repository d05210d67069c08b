/*
 * Parses battle sequence commands: each is a comma-separated line whose first field names the
 * command type, and each subclass reads its own fields by position. Target lists inside a field
 * are colon-separated. Several subclasses look units up through ObjectMS_Manager and start effect
 * or animation preloads while parsing, so those units must already be registered before initObject
 * runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==============================================================================================================
#region 基底クラス
// turn：ターン
// before_skill：攻撃前スキル
// attack_skill	：攻撃時スキル
// attack		：攻撃
// dead			：死亡判定
// move_top		：出撃時キャラ移動
// end			：バトル終了
// icon			：アイコン表示
// icon_end		：アイコン非表示

/// <summary>
/// Sequenceの基底クラス.
/// </summary>
public abstract class SequenceBase : UnityEngine.Object
{
    /// <summary>
    /// コマンドのタイプ.
    /// </summary>
    public string type;
    protected bool isReady = false;

    /// <summary>
    /// 完了時Callback
    /// </summary>
    public Action<string> callback;
    /// <summary>
    /// エラー時Callback
    /// </summary>
    public Action<string> errorCallback;
    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="param">パラメータ.</param>
    public virtual void initObject(string param)
    {
        // StringSplitOptions.None keeps empty fields, so field positions stay fixed, e.g. "turn,3"
        // gives ["turn","3"].
        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        type = paramList[0];
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region ターン
//実装済み
/// <summary>
/// ターン通知シーケンスクラス
/// </summary>
public class Sequence_turn : SequenceBase
{
    public int turn;

    public Sequence_turn()
    {
    }

    public override void initObject(string param)
    {
        base.initObject(param);
        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        // int.Parse throws on a missing or non-numeric field.
        turn = int.Parse(paramList[1]);
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region 攻撃前スキル
//実装済み
/// <summary>
/// １ボタンスキルクラス
/// </summary>
public class Sequence_before_skill : SequenceBase
{
    public int unitID;
    public List<int> unitID_target;
    public string skil_name;
    public string skil_effect_1;
    public string status;
    public int skil_se;
    // 0--機体カットイン 1--パイロットカットイン
    public int hasPilot = 0;

    public Sequence_before_skill()
    {
    }

    /// <summary>
    /// Expects eight fields: type, unit, colon-separated targets, name, effect, status, sound,
    /// pilot flag. For example, "before_skill,4,1:2,N,e,s,,1" gives unit 4, targets [1,2], skil_se
    /// left at 0 and hasPilot 1.
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);
        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        unitID = int.Parse(paramList[1]);

        string[] targetUnitIDList = paramList[2].Split(new string[] { ":" }, StringSplitOptions.None);

        unitID_target = new List<int>();

        foreach (string targetUnitID in targetUnitIDList)
        {
            unitID_target.Add(int.Parse(targetUnitID));
        }

        skil_name = paramList[3];

        skil_effect_1 = paramList[4];

        status = paramList[5];

        // An empty sound field leaves skil_se at its default of 0.
        if ( !string.IsNullOrEmpty( paramList[6] ) )
        {
            skil_se = int.Parse( paramList[6] );
        }

        if ( !string.IsNullOrEmpty( paramList[7] ) )
        {
            hasPilot = int.Parse( paramList[7] );
        }
        // エフェクトの事前読み込み
        System.Collections.IDictionary dic = ObjectMS_Manager.GetId_forObject(unitID).getStatusFileName();
        // The unit's status table maps the effect key to an asset file name, which is then
        // preloaded without waiting for it.
        string fileName = (dic[this.skil_effect_1] as string);
        
        AssetManager.AssetBundlePreLoadObject(
            fileName,
            AssetManager.AssetBundleNameToVersion(fileName),
            "Effect",
            "Dummy/Battle/effect_dummy"
        );
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region 攻撃時スキル
//実装済み
/// <summary>
/// ２ボタンスキルクラス
/// </summary>
public class Sequence_attack_skill : SequenceBase
{
    public int unitID;

    public string skil_name;

    public string skil_effect_name;

    public int hasPilot = 0;

    public int skil_sound_type;

    public Sequence_attack_skill()
    {
    }

    /// <summary>
    /// Expects six fields: type, unit, name, effect, pilot flag, sound type; only the pilot flag
    /// may be empty.
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);
        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        unitID = int.Parse(paramList[1]);

        skil_name = paramList[2];

        skil_effect_name = paramList[3];

        if ( !string.IsNullOrEmpty( paramList[4] ) )
        {
            hasPilot = int.Parse( paramList[4] );
        }

        skil_sound_type = int.Parse( paramList[5] );
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region 攻撃判定
//実装済み
/// <summary>
/// 機動演習「攻撃」クラス
/// </summary>
public class Sequence_attack : SequenceBase
{
    public int unitID;
    public List<int> unitID_target;
    public Dictionary<int, float> damage_value;
    public string attack_type;
    public bool skil_flag;
    public string status_name;
    public string skil_reaction_name;
    public string skil_reaction_effect_name;
    public string skil_effect_name;
    public bool skil_critical_flag;
    public bool skil_pursuit_flag;
    public bool status_avoid_flag;
    public bool status_pursuit_flag;
    public bool skil_gaman_flag;

    public Sequence_attack()
    {
    }

    /// <summary>
    /// Expects fifteen fields. Targets and damage values are parallel colon-separated lists, read
    /// by the same index.
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        //攻撃側ID
        unitID = int.Parse(paramList[1]);

        //被撃側ID
        string[] targetUnitIDList = paramList[2].Split(new string[] { ":" }, StringSplitOptions.None);

        //ダメージ
        var damageValueList = paramList[3].Split(new string[] { ":" }, StringSplitOptions.None);

        int temp = 0;

        unitID_target = new List<int>();
        damage_value = new Dictionary<int, float>();

        foreach (string targetUnitID in targetUnitIDList)
        {
            int intTargetUnitID = int.Parse(targetUnitID);
            unitID_target.Add(intTargetUnitID);

            // An empty damage entry leaves that target out of damage_value. For example, targets
            // "1:2" with damage "120:" gives {1:120}. A damage list shorter than the target list
            // throws, and a repeated target with two damage values throws in Add.
            if (!damageValueList[temp].Equals(string.Empty))
            {
                damage_value.Add(intTargetUnitID, float.Parse(damageValueList[temp]));
            }

            temp++;
        }

        //攻撃タイプ
        attack_type = paramList[4];

        //スキル発動フラグ
        skil_flag = paramList[5] == "1" ? true : false;

        //ステータス名
        status_name = paramList[6];

        //被撃時スキル名
        skil_reaction_name = paramList[7];

        //被撃時スキルエフェクト名
        skil_reaction_effect_name = paramList[8];

        //攻撃用エフェクト名
        skil_effect_name = paramList[9];

        //必殺カットインフラグ
        skil_critical_flag = paramList[10] == "1" ? true : false;

        //先出しフラグ
        skil_pursuit_flag = paramList[11] == "1" ? true : false;

        //回避フラグ
        status_avoid_flag = paramList[12] == "1" ? true : false;

        //割り込みフラグ
        status_pursuit_flag = paramList[13] == "1" ? true : false;

        //ガマンフラグ
        skil_gaman_flag = paramList[14] == "1" ? true : false;


        ObjectMS_Manager.GetId_forObject(unitID).loadAction("attack_weapon");

        // エフェクトの事前読み込み
        System.Collections.IDictionary dic = ObjectMS_Manager.GetId_forObject(unitID).getStatusFileName();
        string fileName = (string)dic[ "attack_hit" ];
        

        AssetManager.AssetBundlePreLoadObject(
            fileName,
            AssetManager.AssetBundleNameToVersion(fileName),
            "Effect",
            "Dummy/Battle/effect_dummy"
        );

        // アニメーションの事前読み込み
        ObjectMS targetMS = ObjectMS_Manager.GetId_forObject(unitID);

        // Animation type 1 preloads the model animation, but only with the Full 3D setting, plus
        // the camera animation; type 2 preloads the camera only, and other types preload neither.
        // Index 0 selects the friendly set and 1 the enemy set.
        if (targetMS.getAnimationType() == 1L)
        {
            //モデル
            if (OptionScript.CurrentBattle3dAnimationState == OptionScript.Battle3dAnimationState.Full)
            {
                AssetManager.AssetBundlePreLoadObject(
                    targetMS.getModelAnimationList(targetMS.isFriend ? 0 : 1),
                    AssetManager.AssetBundleNameToVersion(targetMS.getModelAnimationList(targetMS.isFriend ? 0 : 1)),
                    "Animation",
                    "Dummy/Battle/animation_dummy"
                );
            }

            //カメラ
            AssetManager.AssetBundlePreLoadObject(
                targetMS.getCameraAnimationList(targetMS.isFriend ? 0 : 1),
                AssetManager.AssetBundleNameToVersion(targetMS.getModelAnimationList(targetMS.isFriend ? 0 : 1)),
                "Animation",
                "Dummy/Battle/animation_dummy"
            );
        }
        else if (targetMS.getAnimationType() == 2L)
        {
            //カメラ
            AssetManager.AssetBundlePreLoadObject(
                targetMS.getCameraAnimationList(targetMS.isFriend ? 0 : 1),
                AssetManager.AssetBundleNameToVersion(targetMS.getModelAnimationList(targetMS.isFriend ? 0 : 1)),
                "Animation",
                "Dummy/Battle/animation_dummy"
            );
        }

        // エフェクトの事前読み込み
        ObjectMS targetMS2 = ObjectMS_Manager.GetId_forObject( unitID );
        
        System.Collections.IDictionary dic2 = targetMS2.getStatusFileName();
        
        string statusName = this.skil_reaction_effect_name;
        // Matches only when the text appears after position 0. For example, "x_def_up" maps to
        // "def_up", while "def_up" itself is kept unchanged and looked up as is.
        if( statusName.IndexOf("def_up") >= 1 )
        {
            statusName = "def_up";
        }
        else if( statusName.IndexOf("def_down") >= 1 )
        {
            statusName = "def_down";
        }

        
        // The mapped reaction name is looked up in the unit's status table to find the effect
        // asset to preload.
        AssetManager.AssetBundlePreLoadObject(
            (string)dic2[ statusName ],
            AssetManager.AssetBundleNameToVersion( (string)dic2[ statusName ] ),
            "Effect",
            "Dummy/Battle/effect_dummy"
        );
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region 死亡判定
//実装済み
/// <summary>
/// 機動演習「死亡判定」クラス
/// </summary>
public class Sequence_dead : SequenceBase
{
    public int unitID;

    public Sequence_dead()
    {
    }

    public override void initObject(string param)
    {
        base.initObject(param);

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        unitID = int.Parse(paramList[1]);
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region 出撃時キャラ移動
//実装済み
/// <summary>
/// 機動演習「出撃時キャラ移動」クラス
/// </summary>
public class Sequence_move_top : SequenceBase
{
    public string player_flag;
    public List<int> unitIDs;


    public Sequence_move_top()
    {
    }


    /// <summary>
    /// For each unit ID it also records the unit in MS_ListOfMovedTop under the key "p" plus the ID
    /// minus 3, e.g. ID 4 becomes "p1".
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);
        this.unitIDs = new List<int>();

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        this.player_flag = paramList[1];
        string[] unitIDList = paramList[2].Split(new string[] { ":" }, StringSplitOptions.None);

        foreach (string unitID in unitIDList)
        {
            this.unitIDs.Add(int.Parse(unitID));
        
            ObjectMS_Manager.MS_ListOfMovedTop.Add("p" + (int.Parse(unitID) - 3), ObjectMS_Manager.GetId_forObject(int.Parse(unitID)));
        }
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region バトルエンド
//実装済み
/// <summary>
/// 機動演習「バトル終了」クラス
/// </summary>
public class Sequence_end : SequenceBase
{
    public int end_flag;

    public Sequence_end()
    {
    }

    public override void initObject(string param)
    {
        base.initObject(param);

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);

        // Reads the end flag from the second field; int.Parse throws if it is missing or not
        // numeric.
        end_flag = int.Parse(paramList[1]);
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region アイコン表示
//実装済み
/// <summary>
/// 機動演習「アイコン表示」クラス
/// </summary>
public class Sequence_icon : SequenceBase
{
    public List<int> unitID_target;
    public string status_name;

    public Sequence_icon()
    {
    }

    /// <summary>
    /// Expects type, colon-separated targets and status name; the same layout is read for icon_end.
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);
        string[] targetUnitIDList = paramList[1].Split(new string[] { ":" }, StringSplitOptions.None);

        unitID_target = new List<int>();

        foreach (string targetUnitID in targetUnitIDList)
        {
            unitID_target.Add(int.Parse(targetUnitID));
        }

        status_name = paramList[2];
    }
}
#endregion
//==============================================================================================================
//==============================================================================================================
#region アイコン非表示
//実装済み
/// <summary>
/// 機動演習「アイコン非表示」クラス
/// </summary>
public class Sequence_icon_end : SequenceBase
{
    public List<int> unitID_target;
    public string status_name;

    public Sequence_icon_end()
    {
    }

    /// <summary>
    /// Uses the same layout as Sequence_icon: type, colon-separated targets, status name.
    /// </summary>
    public override void initObject(string param)
    {
        base.initObject(param);

        string[] paramList = param.Split(new string[] { "," }, StringSplitOptions.None);
        string[] targetUnitIDList = paramList[1].Split(new string[] { ":" }, StringSplitOptions.None);

        unitID_target = new List<int>();

        foreach (string targetUnitID in targetUnitIDList)
        {
            unitID_target.Add(int.Parse(targetUnitID));
        }

        status_name = paramList[2];
    }
}
#endregion
//==============================================================================================================
