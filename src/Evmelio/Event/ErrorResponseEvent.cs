/*
 * A UnityEvent that hands each listener an Error from Evmelio.Api.Common.
 */
using UnityEngine.Events;
using Evmelio.Api.Common;

namespace Evmelio.Event
{
	public class ErrorResponseEvent : UnityEvent<Error> {}
}
