using UnityEngine;

	public class RaidBossInfoData
	{
		public int enemy_id;							// レイドボス遭遇の該当IDをEnemyMasterから特定できる
		public string enemy_name;						// エネミーの名前
		/// <summary>
		/// Level is held as text. A value of "0" is shown as "???".
		/// </summary>
		public string enemy_level;					// エネミーのレベル
        public int is_destroyed;        // レイドボスが破壊されているか? 破壊/非破壊

	}
