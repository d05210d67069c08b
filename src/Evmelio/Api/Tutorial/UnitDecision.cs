/*
 * Tutorial response pairing a Common Unit array with next_scene, which reads as an empty string
 * until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class UnitDecision : ResponseBase
    {
		private Evmelio.Api.Common.Unit[] _unit;
		private string _next_scene = string.Empty;

		public Evmelio.Api.Common.Unit[] unit{
			get{ return _unit;}
			set{_unit = value;}
		}
		public string next_scene{
			get{ return _next_scene;}
			set{_next_scene = value;}
		}
	}
}
