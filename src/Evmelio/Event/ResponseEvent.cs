/*
 * A UnityEvent that hands each listener a ResponseBase from Evmelio.Api.Common.
 */
using LitJson;
using UnityEngine.Events;
using Evmelio.Api.Common;

namespace Evmelio.Event
{
	public class ResponseEvent : UnityEvent<ResponseBase> {}
}
