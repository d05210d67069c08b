/*
 * Response exposing one Common Unit array named units, null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Tutorial
{
    public class Units : ResponseBase
    {
		/// <summary>
		/// Written in full since a bare Unit inside this namespace resolves to the Evmelio.Api.Unit
		/// namespace.
		/// </summary>
		private	Evmelio.Api.Common.Unit[] _units;
		public	Evmelio.Api.Common.Unit[] units{
			get{ return _units;}
			set{_units = value;}
		}
	}
}
