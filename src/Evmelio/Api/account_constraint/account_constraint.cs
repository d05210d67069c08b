/*
 * Response that adds an array of Constraint entries to the ResponseBase envelope.
 */
namespace Evmelio.Api.account_constraint
{
	 public class account_constraint : Common.ResponseBase
	{
		public account_constraint()
		{
		}

		 private Constraint[] _constraint;

		 public Constraint[] constraint
		{
			get {return this._constraint;}
			set {this._constraint = value;}
		}
	}

}
