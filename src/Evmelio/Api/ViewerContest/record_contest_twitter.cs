using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	/// <summary>
	/// ロードデータを登録する（/viewer_contest/record_contest_twitter）
	/// </summary>
	public class record_contest_twitter : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// 報酬配布開始されたかどうかのフラグ
		/// </summary>
		private int _is_send_present;

		/// <summary>
		/// 報酬配布開始されたかどうかのフラグ
		/// </summary>
		public int is_send_present
		{
			// This is an int flag, so 1 means distribution has started, the same as
			// record_contest.
			get { return _is_send_present;   }
			set { _is_send_present = value ; }
		}

		/// <summary>
		/// プレゼント情報タイトル文言
		/// </summary>
		private string _present_title;

		/// <summary>
		/// プレゼント情報タイトル文言
		/// </summary>
		public string present_title
		{
			get { return _present_title;   }
			set { _present_title = value ; }
		}

		/// <summary>
		/// プレゼント情報説明文
		/// </summary>
		private string _present_explain;

		/// <summary>
		/// プレゼント情報説明文
		/// </summary>
		public string present_explain
		{
			get { return _present_explain;   }
			set { _present_explain = value ; }
		}

		/// <summary>
		/// プレゼント情報
		/// </summary>
		private ContestPresent[] _present;

		/// <summary>
		/// プレゼント情報
		/// </summary>
		public ContestPresent[] present
		{
			// The reward list reuses ContestPresent from record_contest.
			get { return _present;   }
			set { _present = value ; }
		}
	}
}
