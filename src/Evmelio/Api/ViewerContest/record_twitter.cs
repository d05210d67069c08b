using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	/// <summary>
	/// ロードデータを登録する（/viewer/record_twitter）
	/// </summary>
	public class record_twitter : Evmelio.Api.Common.ResponseBase
	{
	}
}
