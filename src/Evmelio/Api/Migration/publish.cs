/*
 * Response holding a code user id, a serial flag, a migration status and a limit given both as a
 * day count and as a time string. The two limit values sit side by side, and nothing here keeps
 * them consistent with each other.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Migration
{
	public class publish : ResponseBase
	{
		private string _code_user_id;
		private bool _serial_flag;
		private int _migration_status;
		private int _limit_day;
		private string _limit_time;
		public publish () {}
		
		public string code_user_id {
			get {
				return this._code_user_id;
			}
			set {
				_code_user_id = value;
			}
		}
		
		public bool serial_flag {
			get {
				return this._serial_flag;
			}
			set {
				_serial_flag = value;
			}
		}
		
		public int migration_status {
			get {
				return this._migration_status;
			}
			set {
				_migration_status = value;
			}
		}
		
		public int limit_day {
			get {
				return this._limit_day;
			}
			set {
				_limit_day = value;
			}
		}
		
		
		public string limit_time {
			get {
				return this._limit_time;
			}
			set {
				_limit_time = value;
			}
		}
	}
}
