using System.Globalization;

namespace Evmelio.Util
{
	/// <summary>
	/// The time the server sent with its last reply.
	/// </summary>
	public static class ServerTime
	{
		public static System.DateTime DateTime { get; set; }

		/// <summary>
		/// The server writes its time compactly, e.g. "20240101123000".
		/// </summary>
		public static void SetServerTimeFromString(string timestamp)
		{
			DateTime = System.DateTime.ParseExact(timestamp, "yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
		}
	}
}
