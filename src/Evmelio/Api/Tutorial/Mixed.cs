/*
 * Response returning a Common Unit array and a next_scene; next_scene starts as string.Empty, so
 * it reads as empty rather than null unless null is assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class Mixed : ResponseBase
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
