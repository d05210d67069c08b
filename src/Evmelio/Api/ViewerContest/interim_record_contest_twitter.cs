using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
/// <summary>
	/// ロードデータを仮登録する（/viewer_contest/interim_record_contest_twitter）
	/// </summary>
	public class interim_record_contest_twitter : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// ロードコンテストID
		/// </summary>
		private int _contest_data_id;

		/// <summary>
		/// ロードコンテストID
		/// </summary>
		public int contest_data_id
		{
			// This ID and twitter_data_id below identify the provisional registration, for a later
			// record or cancel call.
			get { return _contest_data_id;   }
			set { _contest_data_id = value ; }
		}

		/// <summary>
		/// ロードツイッターID
		/// </summary>
		private int _twitter_data_id;

		/// <summary>
		/// ロードツイッターID
		/// </summary>
		public int twitter_data_id
		{
			get { return _twitter_data_id;   }
			set { _twitter_data_id = value ; }
		}
	}
}
