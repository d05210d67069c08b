/*
 * Holds two readonly limits fixed at construction, 90 and 50 unless other values are passed, plus
 * two mutable bounds that start at 10 and 20.
 */
using System;

namespace Evmelio.ApiData
{
	[Serializable]
	public class MemoryInfo : ApiDataBase
	{
		public readonly int total_limit = 90;
		public readonly int app_limit = 50;

		public int d3_required_min = 10;
		public int d3_required_max = 20;

		public MemoryInfo(int totalLimit=90, int appLimit=50)
		{
			total_limit = totalLimit;
			app_limit = appLimit;
		}
	}
}
