/*
 * Groups present items by string key in view_map, with an int per key in view_text_map. Both are
 * public fields and null until assigned, unlike the message_count property.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api.Common;

namespace Evmelio.Api.Present
{
	[Serializable]
	public class BundleAll : ResponseBase
	{
		public BundleAll()
		{
		}

		#region Json Property
		public int message_count { get; set; }

		public Dictionary<string, List<PresentItemData>> view_map;
        public Dictionary<string, int> view_text_map;
		#endregion
	}
}
