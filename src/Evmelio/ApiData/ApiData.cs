/*
 * Serializable data records used for API data. Most of them inherit an integer id from
 * ApiDataBase. StageRaidInfo extends StageInfo with raid boss data and health values.
 */
using System;

namespace Evmelio.ApiData
{
	public abstract class ApiDataBase
	{
		public int id;
	}

	[Serializable]
	public class BonusDropItemData : ApiDataBase
	{
		public int type;
		public int count;
		public int drop_id;
		public string name;
		public int point;
	}

	[Serializable]
	public class ItemData : ApiDataBase
	{
		public int item_id;
		public string item_name;
		public int item_count;
	}

	[Serializable]
	public class RaidBoss : ApiDataBase
	{
		public int raid_boss_id;
		public int raid_level;
		public int hp;
		public int hp_max;
	}

	[Serializable]
	public class Ranking : ApiDataBase
	{
		public int rank;
		public string point;
	}

	[Serializable]
	public class StageInfo
	{
		public int stage_id;
		public string stage_name;
		public string mission_level;
		public int gain_exp;
		public int use_energy;
		public int is_new;
		public int @field;
		public int drop2_acquired;
		public int drop3_acquired;
		public int drop4_acquired;
		public int use_bp;
		public string raid_name;
		/// <summary>
		/// Defaults to 1, unlike the other drop flags, which default to 0.
		/// </summary>
		public int drop1_acquired = 1;
		/// <summary>
		/// Starts as an empty array, so it is never null unless it is overwritten.
		/// </summary>
		public Evmelio.Api.Common.Raids[] raids = new Evmelio.Api.Common.Raids[0];
	}

	[Serializable]
	public class StageRaidInfo : StageInfo
	{
		/// <summary>
		/// These redeclare base fields with new, so a StageRaidInfo seen through a StageInfo
		/// reference shows the base fields, including raids as a Raids array.
		/// </summary>
		public new int use_bp;
		public new string raid_name;
		public new RaidBoss[] raids;
		public int hp;
		public int hp_max;
		public int rest_sec;
		public int user_mission_raid_id;
	}

	[Serializable]
	public class Status : ApiDataBase
	{
		public int status_code;
		public string status_message;
	}
}
