/*
 * Carries recieve_counts keyed by string with long values; it is null until assigned.
 */
using Evmelio.Api.Common;
using System;
using System.Collections.Generic;



namespace Evmelio.Api.Present
{
	[Serializable]
	public class Receive : ResponseBase
	{
		public Dictionary<string, long> recieve_counts;

		public Receive()
		{
		}
	}
}
