using Evmelio.Api.Common;

namespace FenvaTo
{
	/// <summary>
	/// One unit of a force on the battle map: its mobile suit, pilot, position in the force and
	/// strength, and its life during the mission.
	/// </summary>
	[System.Serializable]
	public class GameUnitData
	{
		public int m_force_unit_id;		/// 部隊内ユニットID
		public int m_unit_id;			/// ユニットマスターID
		public string m_name;			/// MS名
		public PilotBase m_pilot;		/// パイロット
		public int m_position;			/// 部隊内の配置
		public int m_strength;			/// 攻撃力
		public int m_life;				/// 耐久力
		public int m_max_life;			/// 最大耐久力
		public RangeType rangeType;		/// 射程タイプ
		public int MovementSpeed;		/// 移動力

		public RangeType Range
		{
			get { return rangeType; }
		}

		/// <summary>
		/// ミッションのユニット情報から初期化
		/// </summary>
		public void Initialize(Unit unit)
		{
			m_force_unit_id = unit.force_unit_id;
			m_unit_id = unit.unit_id;
			m_name = unit.ms_name;
			m_pilot = unit.pilot;
			m_position = unit.position;
			m_strength = unit.strength;
			m_life = unit.life;
			m_max_life = unit.max_life;
			// ms_type holds the range type (2 close to 7 MA).
			rangeType = (RangeType)unit.ms_type;
		}

		/// <summary>
		/// 盤上のユニットとして初期化 (terrain, usage and cell size do not change the unit's data)
		/// </summary>
		public void Initialize(string name, RangeType newRangeType, TERRAIN_TYPE terrainType, int attack, int life, int moveCount, int maxLife, PilotBase pilot, DATA_USAGE usage, float cellDiameter)
		{
			m_name = name;
			rangeType = newRangeType;
			m_strength = attack;
			m_life = life;
			MovementSpeed = moveCount;
			m_max_life = maxLife;
			m_pilot = pilot;
		}
	}
}
