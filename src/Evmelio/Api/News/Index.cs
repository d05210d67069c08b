/*
 * Holds one page of news: the page number, the last page and the entries. Each NewsData entry
 * carries a title, a type code, read state, date, banner data and a preview.
 */
using System;
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.News
{
	[Serializable]
	public class Index : ResponseBase
	{
		public Index()
		{
		}

		#region Json Property
		public int page { get; set; }
		public int max_page { get; set; }
		public NewsData[] news_list { get; set; }
		#endregion
	}

	[Serializable]
	public class NewsData
	{
		public NewsData()
		{
		}

		/// <summary>
		/// Kinds of news entry, as the type field gives them.
		/// </summary>
		public enum NewsType
		{
			NOTICE,
			EVENT,
			GACHA,
			CAMPAIGN,
			MENTE,
		}

		#region Json Property
		public int id { get; set; }
		public string title { get; set; }
		/// <summary>
		/// type is an int. NewsType members take implicit values 0 to 4 in declaration order, so
		/// NOTICE is 0, and reordering or inserting members shifts the mapping.
		/// </summary>
		public int type { get; set; }
		public bool is_read { get; set; }
		public string date { get; set; }
		public string banner_main_url { get; set; }
		public string banner_image_path { get; set; }
		public string banner_text { get; set; }
		public string preview { get; set; }
		public bool has_composation { get; set; }
		#endregion
	}

}
