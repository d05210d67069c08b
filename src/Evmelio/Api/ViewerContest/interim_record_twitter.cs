using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	/// <summary>
	/// ロードデータを仮登録する（/viewer_contest/interim_record_twitter）
	/// </summary>
	public class interim_record_twitter : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// ロードツイッターID
		/// </summary>
		private int _twitter_data_id;

		/// <summary>
		/// ロードツイッターID
		/// </summary>
		public int twitter_data_id
		{
			// This ID identifies the provisional Twitter record for a later record or cancel call.
			get { return _twitter_data_id;   }
			set { _twitter_data_id = value ; }
		}
	}
}
