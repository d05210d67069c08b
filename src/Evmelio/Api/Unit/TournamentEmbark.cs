/*
 * Same shape as Embark: one InheritanceUnit and one Pilot, each null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class TournamentEmbark : ResponseBase
	{
		private InheritanceUnit _unit; 		
		private Pilot _pilot;
		
		public InheritanceUnit unit{
			get{ return _unit;}
			set{_unit = value;}
		}
		public Pilot pilot{
			get{ return _pilot;}
			set{_pilot = value;}
		}
	}
}
