using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One announcement line with the link it opens.
	 /// </summary>
	 [Serializable]
	public class Notice
	{
		public Notice()
		{
		}

		 private string _text;

		 private string _link;

		 public string text
		{
			get {return this._text;}
			set {this._text = value;}
		}

		 public string link
		{
			get {return this._link;}
			set {this._link = value;}
		}
	}

}
