using Evmelio.Api.Common;

namespace Evmelio.Api.Events.Chronicle
{
	/// <summary>
	/// ドッキングユニット保存 / Api
	/// </summary>
	public class DockUnit : ResponseBase
	{
		public DockUnit ()
		{
		}
	}
}
