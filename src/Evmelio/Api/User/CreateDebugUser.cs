using UnityEngine;

namespace Evmelio.Api.User
{
	public class CreateDebugUser : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// ユーザーID
		/// </summary>
		private long _userId;

		/// <summary>
		/// ユーザーID
		/// </summary>
		public long user_id
		{
			// The JSON key is user_id, the property name, not the backing field's name.
			get { return _userId;   }
			set { _userId = value ; }
		}
	}
}
