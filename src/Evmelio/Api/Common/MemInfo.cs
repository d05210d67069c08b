using System;
using Evmelio.ApiData;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Memory limits sent with a mission (mem_info); the fields and their defaults come from
	 /// MemoryInfo. The constructor without arguments is the one the JSON decoder uses.
	 /// </summary>
	 [Serializable]
	public class MemInfo : MemoryInfo
	{
		public MemInfo()
		{
		}

		public MemInfo(int total_limit, int app_limit) : base(total_limit, app_limit)
		{
		}
	}

}
