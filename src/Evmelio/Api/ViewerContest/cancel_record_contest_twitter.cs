/*
 * Empty response type; only inherited ResponseBase fields get mapped.
 */
using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
public class cancel_record_contest_twitter  : Evmelio.Api.Common.ResponseBase
	{
	}
}
