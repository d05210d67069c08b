using UnityEngine;

namespace Evmelio.Api.User
{
	/// <summary>
	/// ゲームユーザー名変更
	/// </summary>
	public class ChangeName : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// ゲームユーザー名
		/// </summary>
		private string _name = string.Empty;

		/// <summary>
		/// ゲームユーザー名
		/// </summary>
		public string name
		{
			// The name defaults to an empty string, so it is never null when the key is absent.
			get { return _name;   }
			set { _name = value ; }
		}
	}
}
