/*
 * Response that carries only a migration_status int, which is zero until set; publish has the same
 * field.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Migration
{
	public class input_pass : ResponseBase
	{
		private int _migration_status;
		public input_pass () {}
		
		public int migration_status {
			get {
				return this._migration_status;
			}
			set {
				_migration_status = value;
			}
		}
	}
}
