using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// A period from one date string to another.
	 /// </summary>
	 [Serializable]
	public class Period
	{
		public Period()
		{
		}

		 private string _from;

		 private string _to;

		 public string from
		{
			get {return this._from;}
			set {this._from = value;}
		}

		 public string to
		{
			get {return this._to;}
			set {this._to = value;}
		}
	}

}
