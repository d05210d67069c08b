/*
 * Holds one page of presents, together with event and campaign info.
 */
using Evmelio.Api.Common;
using System;

namespace Evmelio.Api.Present
{
	[Serializable]
	public class Index : ResponseBase
	{
		private int _page;
		private int _maxPage;
		private PresentItemData[] _messages;
		private EventInfo _eventInfo;
		private CampaignInfo _campaignInfo;

		public Index()
		{
		}

		#region Json Parameter
		public int page
		{
			get { return _page; }
			set { _page = value; }
		}
		public int maxPage
		{
			get { return _maxPage; }
			set { _maxPage = value; }
		}

		public PresentItemData[] messages
		{
			get { return _messages; }
			set { _messages = value; }
		}

		/// <summary>
		/// An auto-property separate from maxPage and its _maxPage field. Setting one leaves the
		/// other at its own value, which is zero by default.
		/// </summary>
		public int max_page { get; set; }

		public EventInfo event_info
		{
			get { return _eventInfo; }
			set { _eventInfo = value; }
		}

		public CampaignInfo campaign_info
		{
			get { return _campaignInfo; }
			set { _campaignInfo = value; }
		}
		#endregion
	}
}
