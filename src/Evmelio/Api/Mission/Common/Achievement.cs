/*
 * Holds atk and def string arrays, both starting zero-length so they can be iterated before any
 * value is set.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common {

public class Achievement : ResponseBase
{
	private String[] _atk = new String[0];
	private String[] _def = new String[0];

	public Achievement ()
	{
	}

	public String[] atk {
		get {
			return this._atk;
		}
		set {
			this._atk = value;
		}
	}

	public String[] def {
		get {
			return this._def;
		}
		set {
			this._def = value;
		}
	}
}

}
