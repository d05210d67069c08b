/*
 * Gacha response holding a TutorialGachaGetUnit array, null until assigned, and a next_scene that
 * defaults to an empty string.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class MsGacha : ResponseBase
    {
		private TutorialGachaGetUnit[] _units;
		private string _next_scene = string.Empty;

		public TutorialGachaGetUnit[] units{
			get{ return _units;}
			set{_units = value;}
		}
		public string next_scene{
			get{ return _next_scene;}
			set{_next_scene = value;}
		}
	}
}
