/*
 * Response after a sale: the GameUser and a SellResult holding the sale_price.
 */
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{
    public class Sell : ResponseBase
    {
		private GameUser _user;
		private SellResult _sell_result;
		public GameUser user{
			get{ return _user;}
			set{_user = value;}
		}
		public SellResult sell_result{
			get{ return _sell_result;}
			set{_sell_result = value;}
		}
	}

	public class SellResult
	{
		/// <summary>
		/// int here, while unit_data and pilot_data store sale_price as long, so copying from those
		/// needs a narrowing cast.
		/// </summary>
		private	int _sale_price;
		public	int sale_price{
			get{ return _sale_price;}
			set{_sale_price = value;}
		}
	}

}
