using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One news entry of the top screen: title and link.
	 /// </summary>
	 [Serializable]
	public class News
	{
		public News()
		{
		}

		 private string _title;

		 private string _link;

		 public string title
		{
			get {return this._title;}
			set {this._title = value;}
		}

		 public string link
		{
			get {return this._link;}
			set {this._link = value;}
		}
	}

}
