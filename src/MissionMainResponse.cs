/*
 * Serializable data holders for a mission main response. The root MissionMainResponse nests the
 * mission, its forces with units, pilots and skills, win and lose conditions, conversations and
 * pilot skills. The classes hold only public fields and no logic. Under Unity serialization a
 * field's name is its key, so renaming a field changes which data it receives.
 */
using UnityEngine;
using Evmelio.Api.Mission.Main;
using Evmelio.Api.Common;

[System.Serializable]
public class MissionMainResponse{
	/// <summary>
	/// Error and user data of the response come from types in the imported Evmelio namespaces.
	/// </summary>
	public Error error;
	public GameUser user;
	public MissionItem[] items;
	public MissionMainObject mission;
	public MissionForceMain[] forces;
	public int[] command_list;
	public MissionCondition conditions;
	public MissionConversation[] conversation;
	public PilotSkills[] pilot_skil;
}

[System.Serializable]
public class MissionItem {
	/// <summary>
	/// One usable item with its count and BP cure amount.
	/// </summary>
	public int item_id;
	public string item_name;
	public int item_count;
	public int bp_cure_point;
}


//ミッション
/// <summary>
/// ミッションで利用する共通クラス
/// ミッション開始等ではこれを使う
/// </summary>
[System.Serializable]
public class MissionCommon {
	/// <summary>
	/// Shared mission state; MissionMainObject extends this class with map and drop data.
	/// </summary>
	public int mission_id;
	public int mission_status;
	public int turn;
	public int[] action_order;
	public int[] moved;//移動済フォースid
	public int wave;
}

/// <summary>
/// true Missionオブジェクト
/// </summary>
[System.Serializable]
public class MissionMainObject : MissionCommon
{
	/// <summary>
	/// Map size, energy cost, drop ids and total turn count, carried only by the main mission
	/// object.
	/// </summary>
	public int stage_bg;
	public int area_x;
	public int area_y;
	public int use_energy;
	public int[] drops;
	public int total_turns;
}

[System.Serializable]
public class MissionForceCommon {
	/// <summary>
	/// Fields shared by forces; MissionForceMain extends this class.
	/// </summary>
	public int force_id;
	public int group_id;
	public int leader_unit;
	public int status;
	public int skill_point;
	public bool use_mission_skill;
}

/// <summary>
/// true Forceオブジェクト
/// </summary>
/// 
[System.Serializable]
[System.Obsolete("use Forces class in Gaw.Api.Mission.Main")]
public class MissionForceMain : MissionForceCommon{
	/// <summary>
	/// MissionForceMain is marked Obsolete, and its message names a Forces class to use instead.
	/// </summary>
	public MissionPosition position;
	public int action_speed;
	public int move;
	public int command;
	public int role;
	public MissionUnit[] units;
	public ForceSkill force_skill;
	public int[] effect_symbols;
	public string[] effect_rate;
}

[System.Serializable]
public class MissionPosition{
	public int x;
	public int y;
}

[System.Serializable]
public class MissionUnit{
	public int force_unit_id;
	public int unit_id;
	public int position;
	public int strength;
	public int max_life;
	public int life;
	public int level;
	public int count;
	/// <summary>
	/// Stored as the RangeType enum rather than as an int.
	/// </summary>
	public RangeType warrior_type;

	public string name;	//機体名	一時的、量産はダメ
	public MissionSkill[] skills;
	public MissionPilot pilot;
}

[System.Serializable]
public class MissionSkill{
	public int skill_id;
	public string skill_name;
	public int skill_exp;
	public int skill_level;
}

[System.Serializable]
public class MissionPilot{
	public int unit_id;
	public string name;
	public int count;
	public int level;
	public float strength_rate;
	public float life_rate;
	public int matching_num;//同じ作品シンボルの人数
	public MissionSkill[] skills;
}

[System.Serializable]
public class MissionCondition {
	/// <summary>
	/// Win and lose conditions are carried as plain strings.
	/// </summary>
	public string win;
	public string lose;
}

//1戦闘内の会話
//timingは東のターン目を表す
[System.Serializable]
public class MissionConversation{
	public int id;
	public int timing;
	public string name;
	public string img;
	public string speech;
}



/// <summary>
/// パイロットの持つスキルに対する情報
/// </summary>
[System.Serializable]
public class PilotSkills {
	/// <summary>
	/// A skill can target several forces through target_force_ids, and its effects are kept as an
	/// int array.
	/// </summary>
	public int id;
	public int unit_id;
	public string name;
	public string explain;
	public int target;
	public string target_type;
	public int force_id;
	public int[] target_force_ids;
	public int[] effects;
}
