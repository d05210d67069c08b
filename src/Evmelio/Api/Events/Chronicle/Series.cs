/*
 * Pairs a series id with its name; RentalUnit keeps a list of these, and the members default to
 * zero and null.
 */
using System;

namespace Evmelio.Api.Events.Chronicle {

public class Series
{
	private int _series_id;
	private String _name;

	public Series ()
		{
		}

	public int series_id {
		get {
			return this._series_id;
		}
		set {
			this._series_id = value;
		}
	}

	public String name {
		get {
			return this._name;
		}
		set {
			this._name = value;
		}
	}
}
}
