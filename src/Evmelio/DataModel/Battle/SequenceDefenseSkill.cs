/*
 * Reads a comma-separated parameter string into the fields of a defense-skill sequence, after the
 * base class has processed the same string.
 */
using System;

using Evmelio.Common;
using LitJson;

namespace Evmelio.DataModel.Battle {
// 防御スキル発動シーケンスの実施を行うシーケンス
public class SequenceDefenseSkill : SequenceBase {
    public int    unitID;
    public string skil_name;
    public string skil_effect_name;
    public int    hasPilot;
    public int    skil_sound_type;
 
    public override void initObject( string param ) {
        // 文字列を分解して格納
        base.initObject( param );

        // Field 0 is not read here. For example, "x,12,name,effect" gives unitID 12.
        string[] splitStr = param.Split( new string[]{ "," }, StringSplitOptions.None ); 

        unitID                    = int.Parse( splitStr[ 1 ] );
        skil_name					= splitStr[ 2 ];
        skil_effect_name			= splitStr[ 3 ];
    }
}
}
