/*
 * Pairs a pilot id with a match value; RentalUnit.ms_matches uses it as its element type.
 */
namespace Evmelio.Api.Events.Chronicle {
public class MsMatches
{
	private int _pilot_id;
	private int _match;

	public MsMatches ()
	{
	}

	public int pilot_id {
		get {
			return this._pilot_id;
		}
		set {
			this._pilot_id = value;
		}
	}

	public int match {
		get {
			return this._match;
		}
		set {
			this._match = value;
		}
	}
}

}
