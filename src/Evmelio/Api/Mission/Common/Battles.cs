/*
 * Wraps a ShortBattle array that starts null; the Serializable attribute marks the class for .NET
 * serialization.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common
{
	[System.Serializable]
	public class Battles
    {
		private ShortBattle[] _short_battle;

		public Battles ()
		{}

		public ShortBattle[] short_battle {
			get {
				return this._short_battle;
			}
			set {
				this._short_battle = value;
			}
		}
	}
}
