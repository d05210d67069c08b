/*
 * Tutorial response holding a Common Unit array and a next_scene that reads as an empty string,
 * not null, until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class LimitBreak : ResponseBase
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
