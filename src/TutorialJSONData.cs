////////////////////////////////////////////////////////////////////////////////
///
/// チュートリアル（召喚完了後）
///用の会話イベントを管理するスクリプト.
///
/// TutorialTalkScript.cs
///
////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FenvaTo;

///////////////////////////////////////////////////////////////////////////////
// TutorialJSONData
//  JSONのデータを保持するDataClass
///////////////////////////////////////////////////////////////////////////////
public class TutorialJSONData : ScriptableObject {
	/// <summary>
	/// Has no initial text; its contents come from the asset that LoadTutorialTalk loads from
	/// Resources, whose serialized arrays also replace the initial texts of the fields below.
	/// </summary>
	public string[] TUTORIAL_BATTLE_INFO_JSON;

	/// <summary>
	/// One response-shaped text for the title step. It has an error block with error_code 0 and an
	/// empty message, the user block, and a missions list holding one mission with a single stage,
	/// stage_id 1. executing_mission is false and information is empty. The same user block also
	/// opens the briefing and mission-info texts, so editing the starting player in one text leaves
	/// the others unchanged.
	/// </summary>
	public string[] TUTORIAL_TITLE_JSON = { @"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 33,
        ""energy_max"": 33,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 27,
        ""next_level_exp"": 30,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""campaigns"": null,
    ""missions"": [
        {
            ""symbol"": ""gundam"",
            ""name"": ""機動戦士ガンダム"",
            ""title_bg"": ""ms_gundam"",
            ""title_logo"": ""logo_gundam"",
            ""recent_stage_id"": 25,
            ""stages"": [
                {
                    ""stage_id"": 1,
                    ""stage_name"": ""チュートリアル"",
                    ""mission_level"": 1,
                    ""gain_exp"": 3,
                    ""use_energy"": 3,
                    ""is_new"": 0,
                    ""field"": 0
                }
            ]
        }
    ],
    ""executing_mission"": false,
    ""information"": []
}
" };

	/// <summary>
	/// Briefing text. It holds mission_name and a conditions block (win and lose texts,
	/// mission_level 1, sortie_int 2, field 0). It also has two enemies with the same ms id 4005,
	/// and two sorties numbered 1 and 2 with ms 3180 and 3001. Those ms ids come back as unit_id
	/// and leader_unit in the later texts, so changing one here leaves the other texts naming the
	/// old id.
	/// </summary>
	public string[] TUTORIAL_BRIEFING_JSON = { @"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 33,
        ""energy_max"": 33,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 27,
        ""next_level_exp"": 30,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""mission_name"": ""チュートリアル"",
    ""conditions"": {
        ""win"": ""敵の全滅"",
        ""lose"": ""味方の全滅"",
        ""mission_level"": 1,
        ""sortie_int"": 2,
        ""wave"": 0,
        ""stage_bg"": 100,
        ""field"": 0
    },
    ""enemies"": [
        {
            ""ms"": 4005,
            ""pilot"": 0
        },
		{
            ""ms"": 4005,
			""pilot"": 0
        }
    ],
    ""sorties"": [
        {
            ""sortie_no"": 1,
            ""ms"": 3180,
            ""pilot"": 0,
            ""state"": 2
        },
		{
            ""sortie_no"": 2,
            ""ms"": 3001,
			""pilot"": 0,
            ""state"": 2
        }
    ],
    ""exclude_units"": []
}
"};

	/// <summary>
	/// Battle-start text. mission.action_order and mission.moved both list 38309 and 38310, the
	/// force_id values of the two entries in forces. Force 38309 is group_id 1 with leader_unit
	/// 3180 at position (7, -3); force 38310 is group_id 2 with leader_unit 4005 at (4, 3). Each
	/// force has one unit whose unit_id matches its leader_unit and whose life equals max_life. The
	/// text also has one item with item_id 1, command_list 1 and 2, and an empty conversation.
	/// </summary>
	public string[] TUTORIAL_MISSION_INFO_JSON = { @"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 33,
        ""energy_max"": 33,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 27,
        ""next_level_exp"": 30,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""items"": [
        {
            ""item_id"": 1,
            ""item_name"": ""行動EN回復パック"",
            ""item_count"": 33
        }
    ],
    ""mission"": {
        ""mission_id"": 10618,
        ""status"": 0,
        ""turn"": 0,
        ""action_order"": [
            38309,
            38310
        ],
        ""moved"": [
            38309,
            38310
        ],
        ""wave"": 0,
        ""stage_bg"": 100,
        ""area_x"": 9,
        ""area_y"": 12,
        ""use_energy"": 3,
        ""drops"": []
    },
    ""forces"": [
        {
            ""force_id"": 38309,
            ""group_id"": 1,
            ""leader_unit"": 3180,
            ""status"": 2,
			""effect_symbols"": [
                0,
                0,
                0,
                0
            ],
			""force_skill"": {},
            ""position"": {
                ""x"": 7,
                ""y"": -3
            },
            ""action_speed"": 23,
            ""move"": 1,
            ""command"": 1,
            ""role"": 0,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""unit_id"": 3180,
                    ""name"": ""ガンダム"",
                    ""level"": 2,
                    ""count"": 2,
                    ""warrior_type"": 5,
                    ""position"": 1,
                    ""strength"": 158177,
                    ""max_life"": 82657,
                    ""life"": 82657,
                    ""skills"": [
                        {
                            ""skill_id"": 13,
                            ""skill_name"": ""回避ブースト"",
                            ""skill_level"": 2,
                            ""skill_exp"": 30
                        }
                    ],
                    ""pilot"": {
                        ""unit_id"": 100056,
                        ""name"": ""アムロ・レイ"",
                        ""count"": 0,
                        ""level"": 1,
                        ""strength_rate"": ""162.35"",
                        ""life_rate"": ""145.81"",
                        ""matching_num"": 3,
                        ""skills"": [
                            {
                                ""skill_id"": 1041,
                                ""skill_name"": ""ニュータイプ"",
                                ""skill_level"": 10,
                                ""skill_exp"": 1000
                            }
                        ]
                    }
                }
            ]
        },
        {
            ""force_id"": 38310,
            ""group_id"": 2,
            ""leader_unit"": 4005,
            ""status"": 2,
			""effect_symbols"": [
                0,
                0,
                0,
                0
            ],
			""force_skill"": {},
            ""position"": {
                ""x"": 4,
                ""y"": 3
            },
            ""action_speed"": 20,
            ""move"": 1,
            ""command"": 1,
            ""role"": 1,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""unit_id"": 4005,
                    ""name"": ""ザクII"",
                    ""level"": 1,
                    ""count"": 0,
                    ""warrior_type"": 2,
                    ""position"": 3,
                    ""strength"": 7500,
                    ""max_life"": 8500,
                    ""life"": 8500,
                    ""skills"": [],
                    ""pilot"": {
                        ""unit_id"": 100008,
                        ""name"": ""ジーン"",
                        ""count"": 0,
                        ""level"": 1,
                        ""strength_rate"": ""105.00"",
                        ""life_rate"": ""105.00"",
                        ""matching_num"": 2,
                        ""skills"": []
                    }
                }
            ]
        }
    ],
    ""command_list"": [
        1,
        2
    ],
    ""conditions"": {
        ""win"": ""敵の全滅"",
        ""lose"": ""味方の全滅""
    },
    ""conversation"": []
}
" };

	/// <summary>
	/// Three texts for after a turn, in array order. In the first, force 38309 attacks 38310; 38310
	/// ends with life 0 and status 10 and is listed in destroy. In the same text, wave 1 with
	/// wave_flag 1 brings two wave_forces: 38311 in group 2 and 38312 in group 1. In the second,
	/// those two attack each other once each, with 1000 damage a side and nothing destroyed; moved
	/// is empty and no new forces come. In the third, 38309 attacks 38311, which is listed in
	/// destroy, with side_attack_flag 1.
	/// </summary>
	public string[] TUTORIAL_AFTER_TURN_JSON = { @"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""verify"": 1,
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 24,
        ""energy_max"": 36,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 12,
        ""next_level_exp"": 50,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""level_up_flag"": 0,
    ""drops"": [
        {
            ""drop_rarity"": 1,
            ""drop_count"": 1,
            ""force_id"": 38309
        }
    ],
    ""forces"": [
        {
            ""force_id"": 38309,
            ""group_id"": 1,
            ""leader_unit"": 3207,
            ""status"": 2,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 82657
                }
            ]
        },
        {
            ""force_id"": 38310,
            ""group_id"": 2,
            ""leader_unit"": 4005,
            ""status"": 10,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 0
                }
            ]
        }
    ],
    ""mission"": {
        ""mission_id"": 10618,
        ""status"": 0,
        ""turn"": 3,
        ""moved"": [
            38309,
            38310
        ],
        ""wave"": 1,
        ""wave_flag"": 1,
        ""drops"": [
            1
        ]
    },
    ""battles"": {
        ""short_battle"": [
            {
                ""log_id"": 23022,
                ""attack_force_id"": 38309,
                ""defense_force_id"": 38310,
                ""damages"": [
                    {
                        ""force_id"": 38309,
                        ""damage"": 459
                    },
                    {
                        ""force_id"": 38310,
                        ""damage"": 10000
                    }
                ],
                ""destroy"": [
                    38310
                ],
                ""side_attack_flag"": 0
            }
        ]
    },
    ""wave_forces"": [
        {
            ""force_id"": 38311,
            ""group_id"": 2,
            ""leader_unit"": 4005,
            ""status"": 2,
			""effect_symbols"": [
                0,
                0,
                0,
                0
            ],
            ""position"": {
                ""x"": 5,
                ""y"": 1
            },
            ""action_speed"": 15,
            ""move"": 3,
            ""command"": 1,
            ""role"": 1,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""unit_id"": 4005,
                    ""name"": ""ザクII"",
                    ""level"": 1,
                    ""count"": 0,
                    ""warrior_type"": 2,
                    ""position"": 3,
                    ""strength"": 7500,
                    ""max_life"": 8500,
                    ""life"": 8500,
                    ""skills"": []
                }
            ]
        },
		{
            ""force_id"": 38312,
            ""group_id"": 1,
            ""leader_unit"": 3001,
            ""status"": 2,
			""effect_symbols"": [
                0,
                0,
                0,
                0
            ],
            ""position"": {
                ""x"": 6,
                ""y"": 1
            },
            ""action_speed"": 1,
            ""move"": 1,
            ""command"": 1,
            ""role"": 1,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""unit_id"": 3001,
                    ""name"": ""ジム"",
                    ""level"": 1,
                    ""count"": 0,
                    ""warrior_type"": 2,
                    ""position"": 3,
                    ""strength"": 7000,
                    ""max_life"": 7500,
                    ""life"": 8500,
                    ""skills"": []
                }
            ]
        }
    ]
}
",@"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""verify"": 1,
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 24,
        ""energy_max"": 36,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 12,
        ""next_level_exp"": 50,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""level_up_flag"": 0,
    ""drops"": [
        {
            ""drop_rarity"": 1,
            ""drop_count"": 1,
            ""force_id"": 38309
        }
    ],
    ""forces"": [
        {
            ""force_id"": 38309,
            ""group_id"": 1,
            ""leader_unit"": 3207,
            ""status"": 2,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 82657
                }
            ]
        },
        {
            ""force_id"": 38311,
            ""group_id"": 2,
            ""leader_unit"": 4005,
            ""status"": 2,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 7000
                }
            ]
        },
		{
            ""force_id"": 38312,
            ""group_id"": 1,
            ""leader_unit"": 4005,
            ""status"": 2,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 3000
                }
            ]
        }
    ],
    ""mission"": {
        ""mission_id"": 10618,
        ""status"": 0,
        ""turn"": 3,
        ""moved"": [],
        ""wave"": 0,
        ""wave_flag"": 0,
        ""drops"": [
            1
        ]
    },
    ""battles"": {
        ""short_battle"": [
            {
                ""log_id"": 23022,
                ""attack_force_id"": 38311,
                ""defense_force_id"": 38312,
                ""damages"": [
                    {
                        ""force_id"": 38311,
                        ""damage"": 1000
                    },
                    {
                        ""force_id"": 38312,
                        ""damage"": 1000
                    }
                ],
                ""destroy"": [],
                ""side_attack_flag"": 0
            },
			{
                ""log_id"": 23022,
                ""attack_force_id"": 38312,
                ""defense_force_id"": 38311,
                ""damages"": [
                    {
                        ""force_id"": 38311,
                        ""damage"": 1000
                    },
                    {
                        ""force_id"": 38312,
                        ""damage"": 1000
                    }
                ],
                ""destroy"": [],
                ""side_attack_flag"": 0
            }
        ]
    },
    ""wave_forces"": []
}
",
@"
{
    ""nonce"": ""cc2672077c"",
    ""error"": {
        ""error_code"": 0,
        ""error_message"": """"
    },
    ""verify"": 1,
    ""user"": {
        ""name"": ""アムロ・レイ"",
        ""level"": 1,
        ""energy"": 24,
        ""energy_max"": 36,
        ""attack_energy"": 30,
        ""attack_energy_max"": 30,
        ""defense_energy"": 27,
        ""defense_energy_max"": 27,
        ""exp"": 12,
        ""next_level_exp"": 50,
        ""friend"": 0,
        ""friend_max"": 0,
        ""yeen"": 0,
        ""param_point"": 3
    },
    ""level_up_flag"": 0,
    ""drops"": [
        {
            ""drop_rarity"": 1,
            ""drop_count"": 1,
            ""force_id"": 38309
        }
    ],
    ""forces"": [
        {
            ""force_id"": 38309,
            ""group_id"": 1,
            ""leader_unit"": 3207,
            ""status"": 2,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 82657
                }
            ]
        },
        {
            ""force_id"": 38311,
            ""group_id"": 2,
            ""leader_unit"": 4005,
            ""status"": 10,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 0
                }
            ]
        },
		{
            ""force_id"": 38312,
            ""group_id"": 1,
            ""leader_unit"": 3001,
            ""status"": 10,
            ""units"": [
                {
                    ""force_unit_id"": 1,
                    ""life"": 5000
                }
            ]
        }
    ],
    ""mission"": {
        ""mission_id"": 10618,
        ""status"": 0,
        ""turn"": 3,
        ""moved"": [
            38309,
            38310
        ],
        ""wave"": 0,
        ""wave_flag"": 0,
        ""drops"": [
            1
        ]
    },
    ""battles"": {
        ""short_battle"": [
            {
                ""log_id"": 23022,
                ""attack_force_id"": 38309,
                ""defense_force_id"": 38311,
                ""damages"": [
                    {
                        ""force_id"": 38309,
                        ""damage"": 459
                    },
                    {
                        ""force_id"": 38310,
                        ""damage"": 10000
                    }
                ],
                ""destroy"": [
                    38311
                ],
                ""side_attack_flag"": 1
            }
        ]
    },
    ""wave_forces"": []
}
" };

	/// <summary>
	/// Starts empty, so unless the asset stores texts there is none for a side attack.
	/// </summary>
	public string[] TUTORIAL_SIDE_ATTACK_JSON = {
	};

	/// <summary>
	/// Result text with two drops, drop_id 3180 and 3001. Each drop carries a status block of
	/// before and after values, for example attack 9388 to 9467, count 15 to 16 and exp 60 to 70.
	/// There are also two forces whose units list before_exp and after_exp, side_attack_count 0,
	/// and a user block that adds level_up_number 0 to the usual user fields.
	/// </summary>
	public string[] TUTORIAL_RESULT_JSON = { @"
{
    ""bonus_exp"": 0, 
    ""drops"": [
        {
            ""detail"": {
                ""count"": 1, 
                ""drop_id"": 3180, 
                ""is_new"": 0, 
                ""name"": ""ガンダム"", 
                ""rarity"": 1, 
                ""status"": {
                    ""after_attack"": 9467, 
                    ""after_count"": 16, 
                    ""after_defense"": 17448, 
                    ""after_exp"": 70, 
                    ""after_level"": 1, 
                    ""before_attack"": 9388, 
                    ""before_count"": 15, 
                    ""before_defense"": 17300, 
                    ""before_exp"": 60, 
                    ""before_level"": 1
                }
            }, 
            ""rarity"": 2, 
            ""type"": 1
        },
		{
            ""detail"": {
                ""count"": 1, 
                ""drop_id"": 3001, 
                ""is_new"": 0, 
                ""name"": ""ジム"", 
                ""rarity"": 1, 
                ""status"": {
                    ""after_attack"": 9467, 
                    ""after_count"": 16, 
                    ""after_defense"": 17448, 
                    ""after_exp"": 70, 
                    ""after_level"": 1, 
                    ""before_attack"": 9388, 
                    ""before_count"": 15, 
                    ""before_defense"": 17300, 
                    ""before_exp"": 60, 
                    ""before_level"": 1
                }
            }, 
            ""rarity"": 2, 
            ""type"": 1
        }
    ], 
    ""error"": {
        ""error_code"": 0, 
        ""error_message"": """"
    }, 
    ""forces"": [
        {
            ""force_id"": 38309, 
            ""leader_unit"": 3180, 
            ""units"": [
                {
                    ""after_exp"": 8, 
                    ""before_exp"": 8, 
                    ""count"": 2, 
                    ""level"": 1, 
                    ""level_up_number"": 0, 
                    ""max_level"": 100, 
                    ""max_life"": 53052, 
                    ""name"": ""ガンダム"", 
                    ""pilot"": {
                        ""after_exp"": 0, 
                        ""before_exp"": 0, 
                        ""count"": 0, 
                        ""level"": 1, 
                        ""level_up_number"": 0, 
                        ""life_rate"": ""145.80"", 
                        ""max_level"": 600, 
                        ""name"": ""アムロ・レイ"", 
                        ""strength_rate"": ""162.35"", 
                        ""unit_id"": 100056
                    }, 
                    ""strength"": 91775, 
                    ""unit_id"": 3180, 
                    ""warrior_type"": 5
                }
            ]
        },
		{
            ""force_id"": 38311, 
            ""leader_unit"": 3001, 
            ""units"": [
                {
                    ""after_exp"": 8, 
                    ""before_exp"": 8, 
                    ""count"": 2, 
                    ""level"": 1, 
                    ""level_up_number"": 0, 
                    ""max_level"": 100, 
                    ""max_life"": 7000, 
                    ""name"": ""ジム"", 
                    ""strength"": 1000, 
                    ""unit_id"": 3001, 
                    ""warrior_type"": 5
                }
            ]
        }
    ], 
    ""information"": [], 
    ""side_attack_count"": 0, 
    ""user"": {
        ""attack_energy"": 30, 
        ""attack_energy_max"": 30, 
        ""defense_energy"": 27, 
        ""defense_energy_max"": 27, 
        ""energy"": 36, 
        ""energy_max"": 36, 
        ""exp"": 0, 
        ""friend"": 0, 
        ""friend_max"": 0, 
        ""level"": 1, 
        ""level_up_number"": 0, 
        ""name"": ""アムロ・レイ"", 
        ""next_level_exp"": 50, 
        ""param_point"": 3, 
        ""yeen"": 0
    }
}
" };

}
#region チュートリアル会話用データクラス

///////////////////////////////////////////////////////////////////////////////
// TutorialTalkInfo
//  チュートリアルトーク情報クラス
///////////////////////////////////////////////////////////////////////////////
public class TutorialTalkInfo : TalkInfo
{
	/// <summary>
	/// Copied from TutorialConversation.type in OpenTutorialTalk, which in turn comes from the talk
	/// list's actionType entry for the same line.
	/// </summary>
	public int type;
}

///////////////////////////////////////////////////////////////////////////////
// TutorialConversation
//  チュートリアル会話データ
///////////////////////////////////////////////////////////////////////////////
public class TutorialConversation : MissionConversation {
	//  会話の種類
	public int type;
}

#endregion

///////////////////////////////////////////////////////////////////////////////
// TutorialManagerScript
//  チュートリアルのマネージャークラス
///////////////////////////////////////////////////////////////////////////////
public class TutorialManagerScript : MonoBehaviour {
    /// <summary>
    /// Instantiated only when m_tutorialTalk is null, in OpenTutorialTalk. Later opens reuse that
    /// instance, so this prefab is copied at most once while the instance lives.
    /// </summary>
    public TutorialTalkScript m_tutorialTalkPrefab;
	///////////////////////////////////////////////////////////////////////////
	// メンバ変数.
	///////////////////////////////////////////////////////////////////////////
	[HideInInspector] public TutorialTalkScript m_tutorialTalk;
	/// <summary>
	/// Filled by LoadTutorialTalk with one entry per message of the talk list, the array index
	/// doubling as id; OpenTutorialTalk turns it into the talk entries.
	/// </summary>
	[HideInInspector] public TutorialConversation[] tutorialConversation; //  チュートリアル全般の会話データ
	[HideInInspector] public TutorialConversation[] tutorialSelectConversation; //  タイトル選択画面での会話データ
	[HideInInspector] public TutorialConversation[] tutorialMaianConversation; //  ブリーフィング画面での会話データ
	[HideInInspector] public TutorialConversation[] tutorialLevelUpConversation; //  レベルアップ画面での会話データ

	///////////////////////////////////////////////////////////////////////////
	// 会話用キャラクター画像のダウンロード用.
	///////////////////////////////////////////////////////////////////////////
	private string[]    m_tutorialCharacter;
	/// <summary>
	/// The slot LoadCharacterFaceTexture works on: it picks both the name in m_tutorialCharacter
	/// used for the bundle path and the texture slot to fill. Set to 0 before a load starts, and
	/// moved on by the completion callback after the slot is filled.
	/// </summary>
	private int         m_tutorialCharacterIndex;
	/// <summary>
	/// Sized to the message count, one slot per line at the same index as tutorialConversation; a
	/// slot stays null until a load fills it.
	/// </summary>
	private Texture2D[] m_tutorialCharacterFaceTextures; //  キャラ画像情報.

	/// <summary>
	/// Null until LoadTutorialTalk runs. It stays null after that if Resources holds no such asset
	/// or one of another type, since the as cast then gives null.
	/// </summary>
	private TutorialJSONData tutorialJSONData;	//	チュートリアルで使う擬似的なJSON.

	/// <summary>
	/// LoadTutorialTalk overwrites this before loading starts, so a handler assigned beforehand is
	/// dropped.
	/// </summary>
	public Action onCompletedDownloadingCharacterFaceTexture; //	キャラクター会話画像をローディング完了後に呼び出される.
	/// <summary>
	/// Handed to the talk script by OpenTutorialTalk as its m_finishTalk.
	/// </summary>
	public Action onCompletedAllTutorial; //	全てのチュートリアルが完了後に呼ばれる.
	public Action onProceedNextAction; //	大きな演出(バトル、マップの移動など)を飛ばしたときに呼ばれる.
	public Action onAfterProceedNextAction; //	大きな演出を飛ばした後に呼ばれる.
	public Action onBefore3DBattle; //	3Dバトルが始まる前に呼ばれる.
	public Action onAfter3DBattle; //	3Dバトルが終わった後に呼ばれる.
	public Action onBeforeEasyBattle; //	簡易バトルが始まる前に呼ばれる.
	public Action onAfterEasyBattle; //	簡易バトルが終わった後に呼ばれる.
	void Start () {
	}

	///////////////////////////////////////////////////////////////////////////
	// プロパティ
	///////////////////////////////////////////////////////////////////////////
	public TutorialJSONData TutorialJSONData {
		// Gives null to any caller before LoadTutorialTalk has loaded the asset.
		get { return tutorialJSONData; }
	}

	///////////////////////////////////////////////////////////////////////////
	// パブリック関数
	///////////////////////////////////////////////////////////////////////////
	public void LoadTutorialTalk() {
		
		//	チュートリアルローディング完了後の処理.
		onCompletedDownloadingCharacterFaceTexture = () => {
			// Moves past the slot the load just filled before the talk opens; ReloadTexture sets
			// it back to 0 before loading again.
			m_tutorialCharacterIndex++;
			OpenTutorialTalk();
		};

		// Runs after a skipped action. With no talk instance yet there is nothing to act on;
		// otherwise isPlayingAction is cleared first, so the skip press that follows runs with it
		// already false.
		onAfterProceedNextAction = () => {
			if(m_tutorialTalk == null) return;
			m_tutorialTalk.isPlayingAction = false;
			m_tutorialTalk.PressSkipButton();
		};
		
		// jsonファイルの読み込み.
		tutorialJSONData = Resources.Load("TutorialJSONData") as TutorialJSONData;
		
		// 会話データの読み込み.
		TutorialTalkList tutorialTalkList;
		// The scene name picks the talk list: the scene StartBonus_TutorialTitleSelect reads
		// NewTutorialTalkList, and any other scene reads TutorialTalkList. If Resources has no
		// such list, tutorialTalkList is null and reading Message below throws.
		if(Application.loadedLevelName == "StartBonus_TutorialTitleSelect") {
			tutorialTalkList = Resources.Load("NewTutorialTalkList") as TutorialTalkList;
		}else {
			tutorialTalkList = Resources.Load("TutorialTalkList") as TutorialTalkList;
		}
		m_tutorialCharacterIndex      = 0;
		// Every array is sized by Message.Count, and the loop reads name, imageTitle and
		// actionType at the same index, so those lists need at least as many entries as Message.
		m_tutorialCharacter           = new string[tutorialTalkList.Message.Count]; //	キャラクター名
		m_tutorialCharacterFaceTextures = new Texture2D[tutorialTalkList.Message.Count]; //	キャラクター会話画像
		tutorialConversation           = new TutorialConversation[tutorialTalkList.Message.Count];
		// With three messages the loop makes conversations with id 0, 1 and 2, each holding the
		// message, speaker name and image title at the matching index.
		for (int i = 0; i < tutorialTalkList.Message.Count; i++) {
			tutorialConversation[i]          = new TutorialConversation();
			tutorialConversation[i].id       = i;                                          // 会話順
			// Convert.ToInt32 turns the actionType entry into the number later copied to
			// TutorialTalkInfo.type.
			tutorialConversation[i].type     = Convert.ToInt32(tutorialTalkList.actionType[i]); // 会話の種類
			// Every tutorial line gets the same timing.
			tutorialConversation[i].timing   = 1;   // セリフの出るタイミング(0:待機中, 1:開始時セリフ, 2:攻撃時, 3:防御時, 4:撃破時, 5:被撃墜時, 6:勝った時, 7:負けた時)
			tutorialConversation[i].name     = tutorialTalkList.name[i];                   // 喋る人.
			// The image title is kept twice: here to build the bundle path of the face texture,
			// and in img for the conversation record.
			m_tutorialCharacter[i]           = tutorialTalkList.imageTitle[i];             // キャラの名前.
			tutorialConversation[i].img      = tutorialTalkList.imageTitle[i];             // ポートレイト用画像
			// The message text becomes speech_info in the talk entry built by OpenTutorialTalk.
			tutorialConversation[i].speech   = tutorialTalkList.Message[i];                // セリフ
		}
		
		//	キャラクター挿絵のロード開始
		StartCoroutine(LoadCharacterFaceTexture(onCompletedDownloadingCharacterFaceTexture));
	}

	/// <summary>
	/// Needs LoadTutorialTalk to have run first, since it reuses the character names, texture slots
	/// and callback set there. It restarts from slot 0.
	/// </summary>
	public IEnumerator ReloadTexture() {
		m_tutorialCharacterIndex = 0;
		// LoadCharacterFaceTexture starts its request without waiting on it, so this finishes once
		// the request is under way. The texture and the callback, which opens the talk again, come
		// later.
		yield return StartCoroutine(LoadCharacterFaceTexture(onCompletedDownloadingCharacterFaceTexture));
	}

	///////////////////////////////////////////////////////////////////////////
	// パブリック関数
	///////////////////////////////////////////////////////////////////////////
	
	//  会話を表示する関数.
	public void ShowTutorialTalk() {
		// Does nothing before a talk has been opened. The talk object needs a direct child named
		// Camera, or Find gives null and the next step throws.
		if(m_tutorialTalk == null) return;
		m_tutorialTalk.transform.Find("Camera").gameObject.SetActive(true);
	}
	
	//  会話を非表示にする関数.
	public void HideTutorialTalk() {
		// Hides by turning off the Camera child rather than the talk object, so the talk instance
		// stays alive for ShowTutorialTalk.
		if(m_tutorialTalk == null) return;
		m_tutorialTalk.transform.Find("Camera").gameObject.SetActive(false);
	}

	#region 非公開関数

	//	会話時に必要なキャラクター顔画像.
	IEnumerator LoadCharacterFaceTexture(Action callBackAnonymousMethod)
	{
		// Waits a frame at a time until Unity's cache is ready, before any bundle request is
		// built.
		while(!Caching.ready) {
			yield return null;
		}

		// The path comes from the character name at the current slot: a name abc gives
		// card/gasha/gasha_abc.png, requested under GameConfig.AssetHome as an image bundle.
		FenvaTo.ServerRequest.BundleFileRequest req = new FenvaTo.ServerRequest.BundleFileRequest(
			GameConfig.AssetHome,
			new BundleFileInfo(
				BundleFileInfo.BundleType.Image,
				"card/gasha/gasha_" + m_tutorialCharacter[m_tutorialCharacterIndex] + ".png",
				1
				)
			);

		// アセットバンドルを読み込む
		req.SuccessRequestEvent += (request, response) =>
		{
			// A response that is not an AssetBundle, null included, falls back to the same local
			// texture as a failed request, so the slot is filled either way.
			AssetBundle bundle = response as AssetBundle;
			if(bundle == null)
			{
				// 文字列からキャラの画像の読み込み.
				m_tutorialCharacterFaceTextures[m_tutorialCharacterIndex] = Resources.Load("Texture/Mission/Pilot/100000") as Texture2D;
			}
			else
			{
				// The first asset is taken as the face. An empty bundle makes assets[0] throw, and
				// an asset that is not a Texture2D leaves the slot null.
				UnityEngine.Object[] assets = bundle.LoadAllAssets();

				// アセットバンドルのファイルを戻す
				m_tutorialCharacterFaceTextures[m_tutorialCharacterIndex] = assets[0] as Texture2D;
				// Unload(false) releases the bundle but keeps the assets already loaded from it,
				// so the texture just stored stays usable.
				bundle.Unload(false);
			}

			// Runs after the slot is filled, in both branches. When started from LoadTutorialTalk
			// or ReloadTexture, this is the handler that moves the index on and opens the talk.
			callBackAnonymousMethod();
		};

		// アセットバンドル読み込みエラー時
		req.FailRequestEvent += (request, reason) =>
		{
			// On failure the slot gets the fallback texture as well, and the callback still runs,
			// so the talk opens whether or not the download worked.
			m_tutorialCharacterFaceTextures[m_tutorialCharacterIndex] = Resources.Load("Texture/Mission/Pilot/100000") as Texture2D;

			callBackAnonymousMethod();
		};

		// The request runs as its own coroutine and is not waited on, so this coroutine ends here
		// while the events above fire later.
		StartCoroutine(req.Request(null));
	}

	//	会話開始時に呼ばれる関数.
	private void OpenTutorialTalk() {
		// Builds one talk entry per conversation, in id order, each paired with the face texture
		// at the same index. Slots that no load has filled yet give null.
		var talkInfo = new List<TutorialTalkInfo>();
		for (int i = 0; i < tutorialConversation.Length; i++) {
			var tutorialTalkInfo = new TutorialTalkInfo();
			tutorialTalkInfo.pilot_texture_2d = m_tutorialCharacterFaceTextures[i];
			tutorialTalkInfo.pilot_name = tutorialConversation[i].name;
			tutorialTalkInfo.speech_info = tutorialConversation[i].speech;
			tutorialTalkInfo.type = tutorialConversation[i].type;
			talkInfo.Add (tutorialTalkInfo);
		}
		
		//	会話開始
		if (talkInfo.Count > 0) {
			// Later opens, such as the one after ReloadTexture, reuse this instance and pass it
			// the entries again through Create.
			if(m_tutorialTalk == null) {
				// Instantiate on a component copies its whole game object and returns the copy's
				// TutorialTalkScript.
				m_tutorialTalk = Instantiate(m_tutorialTalkPrefab) as TutorialTalkScript;
			}
			// The delegate held at this moment is copied; assigning onCompletedAllTutorial a new
			// value afterwards does not reach a talk already opened.
			m_tutorialTalk.m_finishTalk = onCompletedAllTutorial; //  会話終了時の処理
			// The entries are handed over with Create before StartTalkEvent starts the talk.
			m_tutorialTalk.Create(talkInfo.ToArray());
			m_tutorialTalk.StartTalkEvent(1);
		}
	}

	//	会話終了時に呼ばれる関数.
	private void CloseTutorialTalk() {
	}
	
	#endregion
}
