/*
 * Response wrapping a RentalUnit array, which stays null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle {
public class Rental : ResponseBase
{
	private RentalUnit[] _rental_units;
	
	public Rental()
	{
	}

	public RentalUnit[] rental_units {
		get {
			return this._rental_units;
		}
		set {
			this._rental_units = value;
		}
	}
}
}
