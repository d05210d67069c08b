using UnityEngine;
using LitJson;

namespace Evmelio.Api.Unit
{
	/// <summary>
	/// トーナメント選出画面表示API（/unit/tournament_index）
	/// </summary>
	public class TournamentIndex : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// リーダーユニットID
		/// </summary>
		private int _leader_unit_id;

		/// <summary>
		/// リーダーユニットID
		/// </summary>
		public int leader_unit_id
		{
			// The leader ID is an int here, while MissionParties carries its leader_unit_id as a
			// long.
			get { return _leader_unit_id;   }
			set { _leader_unit_id = value ; }
		}

		/// <summary>
		/// ゲームユーザー情報
		/// </summary>
		private Evmelio.Api.Common.GameUser _user;

		/// <summary>
		/// ゲームユーザー情報
		/// </summary>
		public Evmelio.Api.Common.GameUser user
		{
			get { return _user;   }
			set { _user = value ; }
		}

		/// <summary>
		/// スキル継承アイテム所持数
		/// </summary>
		private int _delete_item_count;

		/// <summary>
		/// スキル継承アイテム所持数
		/// </summary>
		public int delete_item_count
		{
			get { return _delete_item_count;   }
			set { _delete_item_count = value ; }
		}

		/// <summary>
		/// データ削除に必要なアイテムリスト
		/// </summary>
		private SkillDeleteItems _skill_delete_items;

		/// <summary>
		/// データ削除に必要なアイテムリスト
		/// </summary>
		public SkillDeleteItems skill_delete_items
		{
			get { return _skill_delete_items;   }
			set { _skill_delete_items = value ; }
		}

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		private MissionParties[] _mission_parties;

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		public MissionParties[] mission_parties
		{
			get { return _mission_parties;   }
			// LitJson matches JSON keys to these property names, so renaming a property silently
			// leaves it unfilled.
			set { _mission_parties = value ; }
		}

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		private LeagueParties[] _league_parties;

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		public LeagueParties[] league_parties
		{
			get { return _league_parties;   }
			// A league party entry carries only a party number and units, with no leader ID.
			set { _league_parties = value ; }
		}

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		private TournamentParties[] _tournament_parties;

		/// <summary>
		/// モビルスーツのパーティ情報リスト
		/// </summary>
		public TournamentParties[] tournament_parties
		{
			get { return _tournament_parties;   }
			// A tournament party entry carries only units, with no party number or leader ID.
			set { _tournament_parties = value ; }
		}

		/// <summary>
		/// ユニット情報
		/// </summary>
		private InheritanceUnit _unit;

		/// <summary>
		/// ユニット情報
		/// </summary>
		public InheritanceUnit unit
		{
			get { return _unit;   }
			set { _unit = value ; }
		}

		/// <summary>
		/// パイロット情報
		/// </summary>
		private Pilot _pilot;

		/// <summary>
		/// パイロット情報
		/// </summary>
		public Pilot pilot
		{
			get { return _pilot;   }
			set { _pilot = value ; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TournamentIndex()
			: base()
		{
		}
	}

	/// <summary>
	/// ＰＴ覚醒開始API（/unit/awake）
	/// </summary>
	public class UnitAwake : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// データ削除可能かのフラグ
		/// </summary>
		private bool _executable;

		/// <summary>
		/// データ削除に対する警告
		/// </summary>
		private string _message;

		/// <summary>
		/// データ削除可能かのフラグ
		/// </summary>
		public bool executable
		{
			// This flag is read straight from the response with no local check.
			get { return _executable;   }
			set { _executable = value ; }
		}

		/// <summary>
		/// データ削除に対する警告
		/// </summary>
		public string message
		{
			get { return _message;   }
			set { _message = value ; }
		}

		/// <summary>
		/// ユニット情報
		/// </summary>
		private InheritanceUnit _units;

		/// <summary>
		/// ユニット情報
		/// </summary>
		public InheritanceUnit units
		{
			get { return _units;   }
			set { _units = value ; }
		}

		/// <summary>
		/// レア度覚醒に必要なアイテムリスト
		/// </summary>
		private Items[] _items;

		/// <summary>
		/// レア度覚醒に必要なアイテムリスト
		/// </summary>
		public Items[] items
		{
			// Each entry pairs the owned count with the count consumed, item_count against
			// use_count.
			get { return _items;   }
			set { _items = value ; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UnitAwake()
			: base()
		{
		}
	}

	/// <summary>
	/// 継承API（/unit/inheritance）の応答データのうち、対象ユニット情報
	/// </summary>
	public class InheritanceUnit : Evmelio.Api.Common.Unit
	{
		/// <summary>
		/// パイロット補正値（攻撃力）
		/// </summary>
		private int _pilot_attack;

		/// <summary>
		/// パイロット補正値（攻撃力）
		/// </summary>
		public int pilot_attack
		{
			get { return _pilot_attack;   }
			set { _pilot_attack = value ; }
		}

		/// <summary>
		/// パイロット補正値（防御力）
		/// </summary>
		private int _pilot_defense;

		/// <summary>
		/// パイロット補正値（防御力）
		/// </summary>
		public int pilot_defense
		{
			get { return _pilot_defense;   }
			set { _pilot_defense = value ; }
		}

		/// <summary>
		/// パイロット補正値（機動力）
		/// </summary>
		private int _pilot_speed;

		/// <summary>
		/// パイロット補正値（機動力）
		/// </summary>
		public int pilot_speed
		{
			get { return _pilot_speed;   }
			set { _pilot_speed = value ; }
		}

		/// <summary>
		/// The power value is read as-is from the response.
		/// </summary>
		private int _power;

		public int power
		{
			get { return _power; }
			set { _power = value; }
		}

		/// <summary>
		/// The price is a long, so values above the int range still deserialize.
		/// </summary>
		private long _sale_price;

		public long sale_price
		{
			get { return _sale_price; }
			set { _sale_price = value; }
		}
		/// <summary>
		/// モビルスーツのスキル（マスターデータ以降）
		/// </summary>
		private bool _skill_ms;

		/// <summary>
		/// モビルスーツのスキル（マスターデータ以降）
		/// </summary>
		public bool skill_ms
		{
			get { return _skill_ms;   }
			set { _skill_ms = value ; }
		}

		/// <summary>
		/// フォースアクションのスキル
		/// </summary>
		private ForceSkill _force_skill;

		/// <summary>
		/// フォースアクションのスキル
		/// </summary>
		public ForceSkill force_skill
		{
			get { return _force_skill;   }
			set { _force_skill = value ; }
		}

		/// <summary>
		/// モビルスーツ別パイロットの補正率リスト
		/// </summary>
		private MSMatches[] _ms_matches;

		/// <summary>
		/// モビルスーツ別パイロットの補正率リスト
		/// </summary>
		public MSMatches[] ms_matches
		{
			get { return _ms_matches;   }
			set { _ms_matches = value ; }
		}

		/// <summary>
		/// 特殊効果の情報リスト
		/// </summary>
		private SpecialEffects[] _special_effects;

		/// <summary>
		/// 特殊効果の情報リスト
		/// </summary>
		public SpecialEffects[] special_effects
		{
			get { return _special_effects;   }
			set { _special_effects = value ; }
		}

		/// <summary>
		/// 3D閲覧がOKかどうかのフラグ
		/// </summary>
		private bool _is_view_3d;

		/// <summary>
		/// 3D閲覧がOKかどうかのフラグ
		/// </summary>
		public bool is_view_3d
		{
			get { return _is_view_3d;   }
			set { _is_view_3d = value ; }
		}

		/// <summary>
		/// 初登場作品リスト
		/// </summary>
		private Series[] _series;

		/// <summary>
		/// 初登場作品リスト
		/// </summary>
		public Series[] series
		{
			get { return _series;   }
			set { _series = value ; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InheritanceUnit()
			: base()
		{
		}
	}

	/// <summary>
	/// フォースアクションデータ
	/// </summary>
	public class ForceSkill
	{
		/// <summary>
		/// スキルID
		/// </summary>
		private int _skill_id;

		/// <summary>
		/// スキルID
		/// </summary>
		public int skill_id
		{
			get { return _skill_id;   }
			set { _skill_id = value ; }
		}

		/// <summary>
		/// スキル名
		/// </summary>
		private string _name;

		/// <summary>
		/// スキル名
		/// </summary>
		public string name
		{
			get { return _name;   }
			set { _name = value ; }
		}

		/// <summary>
		/// スキル説明
		/// </summary>
		private string _explain;

		/// <summary>
		/// スキル説明
		/// </summary>
		public string explain
		{
			get { return _explain;   }
			set { _explain = value ; }
		}

		/// <summary>
		/// 攻撃対象範囲種別
		/// </summary>
		private string _range_type;

		/// <summary>
		/// 攻撃対象範囲種別
		/// </summary>
		public string range_type
		{
			get { return _range_type;   }
			set { _range_type = value ; }
		}
	}

	/// <summary>
	/// モビルスーツ別パイロットの補正率データ
	/// </summary>
	public class MSMatches
	{
		/// <summary>
		/// 該当パイロットのアイデンティティーID
		/// </summary>
		private int _pilot_id;

		/// <summary>
		/// 該当パイロットのアイデンティティーID
		/// </summary>
		public int pilot_id
		{
			get { return _pilot_id;   }
			set { _pilot_id = value ; }
		}

		/// <summary>
		/// 補正率（0〜100）
		/// </summary>
		private int _match;

		/// <summary>
		/// 補正率（0〜100）
		/// </summary>
		public int match
		{
			// This is a percentage, so 100 means full correction.
			get { return _match;   }
			set { _match = value ; }
		}
	}

	/// <summary>
	/// 特殊効果データ
	/// </summary>
	public class SpecialEffects
	{
		/// <summary>
		/// タイプ
		/// </summary>
		private string _type;

		/// <summary>
		/// タイプ
		/// </summary>
		public string type
		{
			get { return _type;   }
			set { _type = value ; }
		}

		/// <summary>
		/// ターゲット
		/// </summary>
		private string _target;

		/// <summary>
		/// ターゲット
		/// </summary>
		public string target
		{
			get { return _target;   }
			set { _target = value ; }
		}

		/// <summary>
		/// 効果値（倍率）
		/// </summary>
		private float _ratio;

		/// <summary>
		/// 効果値（倍率）
		/// </summary>
		public float ratio
		{
			// The ratio is a float multiplier, so 1.5 means one and a half times.
			get { return _ratio;   }
			set { _ratio = value ; }
		}
	}

	/// <summary>
	/// 初登場作品データ
	/// </summary>
	public class Series
	{
		/// <summary>
		/// シリーズID
		/// </summary>
		private int _series_id;

		/// <summary>
		/// シリーズID
		/// </summary>
		public int series_id
		{
			get { return _series_id;   }
			set { _series_id = value ; }
		}

		/// <summary>
		/// 名称
		/// </summary>
		private int _name;

		/// <summary>
		/// 名称
		/// </summary>
		public int name
		{
			get { return _name;   }
			set { _name = value ; }
		}
	}

	/// <summary>
	/// 継承API（/unit/inheritance）の応答データのうち、パイロット情報
	/// </summary>
	public class Pilot : Evmelio.Api.Common.Pilot
	{
		/// <summary>
		/// 路線対象別パイロットの補正率情報
		/// </summary>
		private PilotMatches _pilot_matches;

		/// <summary>
		/// 路線対象別パイロットの補正率情報
		/// </summary>
		public PilotMatches pilot_matches
		{
			get { return _pilot_matches;   }
			set { _pilot_matches = value ; }
		}
	}

	/// <summary>
	/// 路線対象別パイロットの補正率データ
	/// </summary>
	public class PilotMatches
	{
		/// <summary>
		/// 路線対象別のモビルスーツアイデンティティーID
		/// </summary>
		private int _ms_id;

		/// <summary>
		/// 路線対象別のモビルスーツアイデンティティーID
		/// </summary>
		public int ms_id
		{
			get { return _ms_id;   }
			set { _ms_id = value ; }
		}

		/// <summary>
		/// 補正率（0〜100）
		/// </summary>
		private int _match;

		/// <summary>
		/// 補正率（0〜100）
		/// </summary>
		public int match
		{
			// This is the correction rate for the pilot paired with the mobile suit ms_id.
			get { return _match;   }
			set { _match = value ; }
		}
	}

	/// <summary>
	/// アイテムデータ
	/// </summary>
	public class Items
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		private int _item_id;

		/// <summary>
		/// アイテムID
		/// </summary>
		public int item_id
		{
			get { return _item_id;   }
			set { _item_id = value ; }
		}

		/// <summary>
		/// アイテム名
		/// </summary>
		private string _item_name;

		/// <summary>
		/// アイテム名
		/// </summary>
		public string item_name
		{
			get { return _item_name;   }
			set { _item_name = value ; }
		}

		/// <summary>
		/// アイテム説明
		/// </summary>
		private string _explain;

		/// <summary>
		/// アイテム説明
		/// </summary>
		public string explain
		{
			get { return _explain;   }
			set { _explain = value ; }
		}

		/// <summary>
		/// 所持数
		/// </summary>
		private int _item_count;

		/// <summary>
		/// 所持数
		/// </summary>
		public int item_count
		{
			get { return _item_count;   }
			set { _item_count = value ; }
		}

		/// <summary>
		/// 素材利用数
		/// </summary>
		private int _use_count;

		/// <summary>
		/// 素材利用数
		/// </summary>
		public int use_count
		{
			get { return _use_count;   }
			set { _use_count = value ; }
		}
	}

	/// <summary>
	/// スキルデータ
	/// </summary>
	public class MovableSkills
	{
		/// <summary>
		/// スロット番号
		/// </summary>
		private int _slot;

		/// <summary>
		/// スロット番号
		/// </summary>
		public int slot
		{
			// The slot number identifies the skill's position in the unit's skill list.
			get { return _slot;   }
			set { _slot = value ; }
		}

		/// <summary>
		/// オリジナルユニットスキルフラグ
		/// </summary>
		private bool _org_skill;

		/// <summary>
		/// オリジナルユニットスキルフラグ
		/// </summary>
		public bool org_skill
		{
			get { return _org_skill;   }
			set { _org_skill = value ; }
		}

		/// <summary>
		/// 削除可否
		/// </summary>
		private bool _deletable;

		/// <summary>
		/// 削除可否
		/// </summary>
		public bool deletable
		{
			get { return _deletable;   }
			set { _deletable = value ; }
		}

		/// <summary>
		/// スキルID
		/// </summary>
		private int _skill_id;

		/// <summary>
		/// スキルID
		/// </summary>
		public int skill_id
		{
			get { return _skill_id;   }
			set { _skill_id = value ; }
		}

		/// <summary>
		/// スキル名
		/// </summary>
		private string _name;

		/// <summary>
		/// スキル名
		/// </summary>
		public string name
		{
			get { return _name;   }
			set { _name = value ; }
		}

		/// <summary>
		/// スキルレベル
		/// </summary>
		private int _level;

		/// <summary>
		/// スキルレベル
		/// </summary>
		public int level
		{
			get { return _level;   }
			set { _level = value ; }
		}

		/// <summary>
		/// スキルの最大レベル
		/// </summary>
		private int _max_level;

		/// <summary>
		/// スキルの最大レベル
		/// </summary>
		public int max_level
		{
			get { return _max_level;   }
			set { _max_level = value ; }
		}

		/// <summary>
		/// スキルの経験値
		/// </summary>
		private int _exp;

		/// <summary>
		/// スキルの経験値
		/// </summary>
		public int exp
		{
			get { return _exp;   }
			set { _exp = value ; }
		}

		/// <summary>
		/// スキルレベル上限解放後の設定値
		/// </summary>
		private int _max_exp;

		/// <summary>
		/// スキルレベル上限解放後の設定値
		/// </summary>
		public int max_exp
		{
			get { return _max_exp;   }
			// This is the experience cap after the level limit is released, separate from exp.
			set { _max_exp = value ; }
		}

		/// <summary>
		/// スキル説明
		/// </summary>
		private string _explain;

		/// <summary>
		/// スキル説明
		/// </summary>
		public string explain
		{
			get { return _explain;   }
			set { _explain = value ; }
		}
	}

	/// <summary>
	/// データ削除に必要なアイテムデータ
	/// </summary>
	public class UnitDataMini
	{
		/// <summary>
		/// 名称
		/// </summary>
		private string _name;

		/// <summary>
		/// 名称
		/// </summary>
		public string name
		{
			get { return _name;   }
			set { _name = value ; }
		}

		/// <summary>
		/// 所持数
		/// </summary>
		private int _count;

		/// <summary>
		/// 所持数
		/// </summary>
		public int count
		{
			get { return _count;   }
			set { _count = value ; }
		}
	}

	/// <summary>
	/// MISSIONパーティ情報データ
	/// </summary>
	public class MissionParties
	{
		/// <summary>
		/// パーティ番号
		/// </summary>
		private int _party_no;

		/// <summary>
		/// パーティ番号
		/// </summary>
		public int party_no
		{
			get { return _party_no;   }
			set { _party_no = value ; }
		}

		/// <summary>
		/// リーダーユニットのアイデンティティーID
		/// </summary>
		private long _leader_unit_id;

		/// <summary>
		/// リーダーユニットのアイデンティティーID
		/// </summary>
		public long leader_unit_id
		{
			// Unit IDs in parties are longs, unlike the int leader_unit_id on TournamentIndex.
			get { return _leader_unit_id;   }
			set { _leader_unit_id = value ; }
		}

		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		private Units[] _units;

		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		public Units[] units
		{
			get { return _units;   }
			set { _units = value ; }
		}
	}

	/// <summary>
	/// LEAGUEパーティ情報データ
	/// </summary>
	public class LeagueParties
	{
		/// <summary>
		/// パーティ番号
		/// </summary>
		private int _party_no;

		/// <summary>
		/// パーティ番号
		/// </summary>
		public int party_no
		{
			get { return _party_no;   }
			set { _party_no = value ; }
		}

		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		private Units[] _units;

		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		public Units[] units
		{
			get { return _units;   }
			set { _units = value ; }
		}
	}

	/// <summary>
	/// TOURNAMENTパーティ情報データ
	/// </summary>
	public class TournamentParties
	{
		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		private Units[] _units;

		/// <summary>
		/// ユニット情報リスト
		/// </summary>
		public Units[] units
		{
			get { return _units;   }
			set { _units = value ; }
		}
	}

	/// <summary>
	/// ユニット情報データ
	/// </summary>
	public class Units
	{
		/// <summary>
		/// パーティ位置
		/// </summary>
		private int _position;

		/// <summary>
		/// パーティ位置
		/// </summary>
		public int position
		{
			get { return _position;   }
			// position is the slot within the party, and ms_unit_id and pilot_unit_id are the pair
			// placed there.
			set { _position = value ; }
		}

		/// <summary>
		/// モビルスーツのアイデンティティーID
		/// </summary>
		private long _ms_unit_id;

		/// <summary>
		/// モビルスーツのアイデンティティーID
		/// </summary>
		public long ms_unit_id
		{
			get { return _ms_unit_id;   }
			set { _ms_unit_id = value ; }
		}

		/// <summary>
		/// パイロットのアイデンティティーID
		/// </summary>
		private long _pilot_unit_id;

		/// <summary>
		/// パイロットのアイデンティティーID
		/// </summary>
		public long pilot_unit_id
		{
			get { return _pilot_unit_id;   }
			set { _pilot_unit_id = value ; }
		}
	}

	/// <summary>
	/// データ削除に必要なアイテムリスト
	/// </summary>
	public class SkillDeleteItems
	{
		/// <summary>
		/// モビルスーツのアイテム情報
		/// </summary>
		private UnitDataMini _ms;

		/// <summary>
		/// モビルスーツのアイテム情報
		/// </summary>
		public UnitDataMini ms
		{
			get { return _ms;   }
			set { _ms = value ; }
		}

		/// <summary>
		/// パイロットのアイテム情報
		/// </summary>
		private UnitDataMini _pilot;

		/// <summary>
		/// パイロットのアイテム情報
		/// </summary>
		public UnitDataMini pilot
		{
			get { return _pilot;   }
			set { _pilot = value ; }
		}
	}
}
