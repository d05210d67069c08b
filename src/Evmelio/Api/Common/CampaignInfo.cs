using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// The campaign banners and whether they scroll by themselves: the same shape as the events'.
	 /// </summary>
	 [Serializable]
	public class CampaignInfo : EventInfo
	{
	}

}
