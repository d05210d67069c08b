/*
 * Confirmation response with the user's name and level, both stored as strings, so the level is
 * not numeric here.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Migration
{
	public class migration_confirm : ResponseBase
	{
		private string _user_name;
		private string _user_level;
		public migration_confirm () {}
		
		public string user_name {
			get {
				return this._user_name;
			}
			set {
				_user_name = value;
			}
		}
		
		public string user_level {
			get {
				return this._user_level;
			}
			set {
				_user_level = value;
			}
		}
	}
}
