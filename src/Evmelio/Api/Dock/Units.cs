/*
 * Holds two long arrays, forward and back, both null until set; each PartyData holds one of these.
 */
namespace Evmelio.Api.Dock
{
	 public class Units
	{
		public Units()
		{
		}

		 private long[] _forward;

		 private long[] _back;

		 public long[] forward
		{
			get {return this._forward;}
			set {this._forward = value;}
		}

		 public long[] back
		{
			get {return this._back;}
			set {this._back = value;}
		}
	}

}
