/*
 * Game-wide data structs and enums declared outside any namespace: user, party, skill and map
 * weapon records with public fields, plus enums for occupancy, sorting, sound cues and channels,
 * tutorial steps, touch events, window state and unit slots. The structs are value types, so
 * assigning one copies its fields, but a copied Party still shares the same units dictionary as
 * the original.
 */
using System.Collections.Generic;

public struct MapWeapon
{
    public string name;
    public string explain;
    public string range_type;
}

/// <summary>
/// NOBODY is 0, so default(OCC_TYPE) means unoccupied.
/// </summary>
public enum OCC_TYPE
{
    NOBODY = 0,
    ALLY = 1,
    ENEMY = 2,
}

public struct Party
{
    public int party_no;
    public int power;
    public int movement;
    public long leader_unit;
    /// <summary>
    /// Null in default(Party) until a dictionary is assigned; leader_unit is long, the same type as
    /// the list entries here.
    /// </summary>
    public Dictionary<string, List<long>> units;
}

/// <summary>
/// Each member covers both axes: the low side horizontally or vertically, or the high side.
/// </summary>
public enum Pivot
{
    LeftOrBottom = 0,
    RightOrTop = 1,
}

/// <summary>
/// Values start at 2 and skip 6, 8 and 9; casting any other int gives no error but matches no
/// member.
/// </summary>
public enum RangeType
{
    Close = 2,
    Middle = 3,
    Far = 4,
    Melee = 5,
    MA = 7,
    Unknown = 10,
}

public enum SORT_METHOD
{
    STENGTH = 0,
    RANK = 1,
    RARITY = 2,
    REQ_SKILL = 3,
    LEVEL = 4,
    RECENT = 5,
    DEFENSE = 6,
    MOVEMENT = 7,
}

public struct Skill
{
    public string name;
    public int level;
    public string explain;
}

/// <summary>
/// First to Third take 0 to 2 and Leader 3, so casting to int gives a zero-based slot position.
/// </summary>
public enum SlotType
{
    First = 0,
    Second = 1,
    Third = 2,
    Leader = 3,
}

public enum SortMode
{
    ByGameObject = 0,
    ById = 1,
    ByCreationTime = 2,
}

/// <summary>
/// Sound effect members take 0 to 23 and background music members 24 to 35, one unbroken range, so
/// adding a value in the middle renumbers everything after it.
/// </summary>
public enum SoundDiv
{
    SE_NAVIGATION = 0,
    SE_CANCEL = 1,
    SE_PRESENT = 2,
    SE_WINDOW_IN = 3,
    SE_EASY_BATTLE_IN = 4,
    SE_PUSH_TOP_BUTTON = 5,
    SE_PUSH_BACK_BUTTON = 6,
    SE_PUSH_COMMON_MENU_BUTTON = 7,
    SE_PUSH_MENU_BUTTON = 8,
    SE_PUSH_LOGIN_BONUS_BUTTON = 9,
    SE_CLOSE_POPUP = 10,
    SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON = 11,
    SE_PUSH_NEWS_CELL = 12,
    SE_PUSH_EVENT_AND_CAMPAIGN_CELL = 13,
    SE_PUSH_MS_PILOT_ICON = 14,
    SE_PUSH_SORT_SUBMIT_BUTTON = 15,
    SE_UPGRADE_UNIT = 16,
    SE_UNIT_LEVELING_UP = 17,
    SE_START_MISSION = 18,
    SE_HITIMPACT = 19,
    SE_USER_LEVEUP = 20,
    SE_UNIT_LANDING = 21,
    SE_GACHA_START_SFX = 22,
    SE_GACHA_FINISH_SFX = 23,
    BGM_TOP = 24,
    BGM_TUTORIAL_OPENING = 25,
    BGM_TUTORIAL_BRIEFING = 26,
    BGM_TUTORIAL_MISSION = 27,
    BGM_TUTORIAL_LEVEL_UP = 28,
    BGM_MYPAGE = 29,
    BGM_NEW_TUTORIAL = 30,
    BGM_DOCK = 31,
    BGM_BATTLE_YOUWIN = 32,
    BGM_BATTLE_YOULOSE = 33,
    BGM_MISSION = 34,
    BGM_RESULT = 35,
}

/// <summary>
/// Channel kind: UI effects, battle effects or background music.
/// </summary>
public enum SoundType
{
    UISE = 0,
    BattleSE = 1,
    BGM = 2,
}

internal enum TEX_KIND
{
    TEX_UNIT = 0,
    TEX_PILOT = 1,
}

public enum TOUCH_EVENT
{
    PRESS = 0,
    RELEASE = 1,
    TAP = 2,
}

/// <summary>
/// Tutorial step kinds numbered 0 to 32 with no gaps.
/// </summary>
public enum TUTORIAL_TYPE
{
    NORMAL = 0,
    REQUIRE_PUSH_STAGE_SELECT_BUTTON = 1,
    REQUIRE_PUSH_MISSION_START_BUTTON = 2,
    REQUIRE_PUSH_TURN_BUTTON = 3,
    REQUIRE_PUSH_ACTION_TYPE_BUTTON = 4,
    NEXT_TURN = 5,
    CHANGE_ACTION_TYPE = 6,
    ENABLE_MANUAL_MOVE = 7,
    DISABLE_MANUAL_MOVE = 8,
    ENABLE_ACTION_TYPE_BUTTON = 9,
    DISABLE_ACTION_TYPE_BUTTON = 10,
    LEVELUP_AUTOMATIC_POINT = 11,
    SHOW_LEVELUP_EVENT = 12,
    REQUIRE_PUSH_CLOSE_LEVELUP_WINDOW = 13,
    BEFORE_3D_BATTLE = 14,
    ENTER_3D_BATTLE = 15,
    AFTER_3D_BATTLE = 16,
    BEFORE_EASY_BATTLE = 17,
    ENTER_EASY_BATTLE = 18,
    AFTER_EASY_BATTLE = 19,
    SIDE_ATTACK_BATTLE = 20,
    REINFORCE_ENEMY = 21,
    COMPLETE_MISSION = 22,
    MANUEL_MOVE = 23,
    SHOW_TALK_AFTER_ACTION = 24,
    COMPLETE_TUTORIAL = 25,
    REQUIRE_PUSH_NEXT = 26,
    HIDE_WINDOW_AND_DELAY = 27,
    HIDE_WINDOW = 28,
    REQUIRE_PUSH_ASSIGN_POINT_BUTTON = 29,
    REPOSITION_UNIT_FOR_SIDE_ATTACK = 30,
    ENABLE_TOUCH_SKIP_TALK = 31,
    DISABLE_TOUCH_SKIP_TALK = 32,
}

/// <summary>
/// energy, attack_energy and defense_energy each pair with a _max field, exp pairs with
/// next_level_exp, and yeen is long while the other counters are int.
/// </summary>
public struct User
{
    public string name;
    public int level;
    public int energy;
    public int energy_max;
    public int attack_energy;
    public int attack_energy_max;
    public int defense_energy;
    public int defense_energy_max;
    public int exp;
    public int next_level_exp;
    public int friend;
    public int friend_max;
    public long yeen;
}

/// <summary>
/// OPENING and CLOSING are the transitional states around OPENED; ERROR stands apart from them.
/// </summary>
public enum WINDOW_STATUS
{
    OPENING = 0,
    OPENED = 1,
    CLOSING = 2,
    ERROR = 3,
}

/// <summary>
/// Four end behaviours: play once, clamp, loop, or ping-pong.
/// </summary>
public enum _ChargeMode
{
    Once = 0,
    Clamp = 1,
    Loop = 2,
    PingPong = 3,
}
