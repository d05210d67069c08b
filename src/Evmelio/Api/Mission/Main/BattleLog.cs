/*
 * Holds the data a battle playback needs: the battle number, field and music resource names, the
 * units, pilot and object lists, the sequence list, battle parameters, party data, a log version,
 * a display flag, a sequence count and achievement conditions. Only units and display_3d have
 * initial values: units starts as an empty array and display_3d as 1, so a response that never
 * sets them still yields those values. Every other reference member is null until assigned.
 */
using Evmelio.Api.Common;
using MiniJSON;
using System.Collections.Generic;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Mission.Main
{
	public class BattleLog : ResponseBase
	{
		private string _battle_no;
		private string _field_name;
		private string _field_type;
		private string _bgm_name;
		private Evmelio.Api.Common.Unit[] _units = new Evmelio.Api.Common.Unit[0];
		private string[] _unit_list;
		/// <summary>
		/// pilot_list maps string keys to string values and is not created here, so lookups need a
		/// null check first.
		/// </summary>
		private Dictionary<string, string> _pilot_list;
		private string[] _object_list;
		/// <summary>
		/// Kept as a string array in received order; nothing here sorts or validates the entries.
		/// </summary>
		private string[] _sequence_list;
		private ArgmentList _argment_list;
		private MemInfo _mem_info;
		private int _log_ver;
		private int _display3d = 1; // 画面の奥行方向を有効にするかどうかのフラグ
		/// <summary>
		/// Defaults to zero when the response does not set it.
		/// </summary>
		private int _shortenMaxSequences;
		private Achievement _achievement;

		public BattleLog()
		{
		}

		#region ParamData
		/// <summary>
		/// バトル番号
		/// </summary>
		public string battle_no
		{
			get { return _battle_no; }
			set { _battle_no = value; }
		}

		/// <summary>
		/// フィールドファイル名
		/// </summary>
		public string field_name
		{
			get { return _field_name; }
			set { _field_name = value; }
		}

		/// <summary>
		/// フィールドタイプ（リソースフォルダ情報）
		/// </summary>
		public string field_type
		{
			get { return _field_type; }
			set { _field_type = value; }
		}

		/// <summary>
		/// BGM名称
		/// </summary>
		public string bgm_name
		{
			get { return _bgm_name; }
			set { _bgm_name = value; }
		}

		public Evmelio.Api.Common.Unit[] units
		{
			get { return _units; }
			set { _units = value; }
		}

		/// <summary>
		/// ユニットリスト | ユニット識別ID
		/// </summary>
		public string[] unit_list
		{
			get { return _unit_list; }
			set { _unit_list = value; }
		}

		/// <summary>
		/// パイロットリスト | パイロットマスタ情報
		/// </summary>
		public Dictionary<string, string> pilot_list
		{
			get { return _pilot_list; }
			set { _pilot_list = value; }
		}

		/// <summary>
		/// オブジェクトリスト
		/// </summary>
		public string[] object_list
		{
			get { return _object_list; }
			set { _object_list = value; }
		}

		/// <summary>
		/// シーケンスリスト
		/// </summary>
		public string[] sequence_list
		{
			get { return _sequence_list; }
			set { _sequence_list = value; }
		}
		/// <summary>
		/// バトルパラメータ
		/// </summary>
		public ArgmentList argment_list
		{
			get { return _argment_list; }
			set { _argment_list = value; }
		}

		/// <summary>
		/// パーティデータ
		/// </summary>
		public MemInfo mem_info
		{
			get { return _mem_info; }
			set { _mem_info = value; }
		}

		/// <summary>
		/// ログバージョン番号
		/// </summary>
		public int log_ver
		{
			get { return _log_ver; }
			set { _log_ver = value; }
		}

		/// <summary>
		/// 3D機能フラグ
		/// </summary>
		public int display_3d
		{
			// The initial 1 comes from the field initializer; any other int passes through the
			// setter unchanged.
			get { return _display3d; }
			set { _display3d = value; }
		}
			
		/// <summary>
		/// リザルト引き延ばし用
		/// </summary>
		public int shorten_max_sequences
		{
			get { return _shortenMaxSequences; }
			set { _shortenMaxSequences = value; }
		}

		/// <summary>
		/// 達成条件
		/// </summary>
		public Achievement achieve_list
		{
			get { return _achievement; }
			set { _achievement = value; }
		}

		#endregion
	}
}
