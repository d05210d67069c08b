using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	/// <summary>
	/// ロードデータを取消す（/viewer_contest/cancel_record_contest）
	/// </summary>
	public class cancel_record_contest : Evmelio.Api.Common.ResponseBase
	{
	}
}
