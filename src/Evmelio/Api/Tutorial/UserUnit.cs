/*
 * Response holding a single Common Unit array, exposed as unit and null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
	public class UserUnit : ResponseBase
	{
		private Evmelio.Api.Common.Unit[] _unit;

		public Evmelio.Api.Common.Unit[] unit{
			get{ return _unit;}
			set{_unit = value;}
		}
	}
}
