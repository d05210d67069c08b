using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	/// <summary>
	/// ロードデータを登録する（/viewer_contest/record_contest）
	/// </summary>
	public class record_contest : Evmelio.Api.Common.ResponseBase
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
			// This is an int flag, so 1 means distribution has started; it is not converted to
			// bool.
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
			// Each entry describes one reward by type, ID, name, count and explanation.
			get { return _present;   }
			set { _present = value ; }
		}
	}

	/// <summary>
	/// プレゼント情報のデータ
	/// </summary>
	public class ContestPresent
	{
		/// <summary>
		/// 種別
		/// </summary>
		private string _type;

		/// <summary>
		/// 種別
		/// </summary>
		public string type
		{
			get { return _type;   }
			set { _type = value ; }
		}
		

		/// <summary>
		/// ID
		/// </summary>
		private int _present_id;

		/// <summary>
		/// ID
		/// </summary>
		public int present_id
		{
			// Use present_id together with type, since the shown code alone does not bear out that
			// the ID is unique across types.
			get { return _present_id;   }
			set { _present_id = value ; }
		}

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
		/// 所持数（枚数など）
		/// </summary>
		private int _count;

		/// <summary>
		/// 所持数（枚数など）
		/// </summary>
		public int count
		{
			get { return _count;   }
			set { _count = value ; }
		}

		/// <summary>
		/// 解説文
		/// </summary>
		private string _explain;

		/// <summary>
		/// 解説文
		/// </summary>
		public string explain
		{
			get { return _explain;   }
			set { _explain = value ; }
		}
	}
}
