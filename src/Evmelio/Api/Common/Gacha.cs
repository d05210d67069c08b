using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One gacha: id, banner image, link and its data (medals, texts, period).
	 /// </summary>
	 [Serializable]
	public class Gacha
	{
		public Gacha()
		{
		}

		 private int _id;

		 private string _link;

		 private string _banner;

		 private Data _datas;

		 public int id
		{
			get {return this._id;}
			set {this._id = value;}
		}

		 public string link
		{
			get {return this._link;}
			set {this._link = value;}
		}

		 public string banner
		{
			get {return this._banner;}
			set {this._banner = value;}
		}

		 public Data datas
		{
			get {return this._datas;}
			set {this._datas = value;}
		}
	}

}
