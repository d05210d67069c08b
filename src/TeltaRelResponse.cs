using System;

/// <summary>
/// Player status data; field names follow the serialized data, so renaming one breaks the mapping.
/// </summary>
[Serializable]
public class TeltaRelResponse
{
	public string name;
	// 名前

	public int level;
	// ユーザーレベル

	public int energy;
	// エネルギー
	public int energy_max;
	// エネルギー最大値
	public int attack_energy;
	// 攻撃エネルギー
	public int attack_energy_max;
	// 攻撃エネルギー最大値
	public int defense_energy;
	// 防御エネルギー
	public int defense_energy_max;
	// 防御エネルギー最大値

	public int exp;
	// 経験値
	public int next_level_exp;
	// 次のレベルまでの経験値

	public int friend;
	// フレンド数
	public int friend_max;
	// フレンド数最大値

	public long yeen;
	// エン

	public int param_point;
	// パラポイント数

	public int bp;
	// BP値

	public DateTime bp_time_max;

	public TimeZoneInfo timeZoneInfo;

	public int bp_max;

	public int bp_max_over;

	/// <summary>
	/// Starts at UNIX_EPOCH rather than DateTime's default value.
	/// </summary>
	public DateTime bp_time_one = FenvaTo.GameConfig.UNIX_EPOCH;
}
