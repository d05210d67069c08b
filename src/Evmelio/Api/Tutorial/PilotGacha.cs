/*
 * Returns a Pilot array, null until assigned, together with a next_scene defaulting to an empty
 * string.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class PilotGacha : ResponseBase
    {
		private Pilot[] _pilots;
		private string _next_scene = string.Empty;

		public Pilot[] pilots{
			get{ return _pilots;}
			set{_pilots = value;}
		}
		public string next_scene{
			get{ return _next_scene;}
			set{_next_scene = value;}
		}
	}
}
