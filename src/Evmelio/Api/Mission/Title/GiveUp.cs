/*
 * Carries only an int verify on top of ResponseBase; it is zero until set.
 */
using Evmelio.Api.Common;
using MiniJSON;

namespace Evmelio.Api.Mission.Title
{
	public class GiveUp : ResponseBase
	{
		private int _verify;

		public GiveUp()
		{
		}

		#region ParamData
		public int verify
		{
			get { return _verify; }
			set { _verify = value; }
		}
		#endregion
	}
}
