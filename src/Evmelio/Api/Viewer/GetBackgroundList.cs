using UnityEngine;

namespace Evmelio.Api.Viewer
{
	/// <summary>
	/// 背景一覧取得（/viewer/get_background_list）
	/// </summary>
	public class GetBackgroundList : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// 背景データ
		/// </summary>
		private BackgroundData[] _background_data;

		/// <summary>
		/// 背景データ
		/// </summary>
		public BackgroundData[] background_data
		{
			get { return _background_data;   }
			set { _background_data = value ; }
		}

		/// <summary>
		/// 3DモーションビューアーIDが設定された背景が存在するかどうかのフラグ
		/// </summary>
		private bool _is_view_3d_motion;

		/// <summary>
		/// 3DモーションビューアーIDが設定された背景が存在するかどうかのフラグ
		/// </summary>
		public bool is_view_3d_motion
		{
			// This is true when at least one background has a 3D motion viewer ID set.
			get { return _is_view_3d_motion;   }
			set { _is_view_3d_motion = value ; }
		}
	}
}
