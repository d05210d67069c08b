using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Medals of one type and how many.
	 /// </summary>
	 [Serializable]
	public class Medals
	{
		public Medals()
		{
		}

		 private string _type;

		 private int _count;

		 public string type
		{
			get {return this._type;}
			set {this._type = value;}
		}

		 public int count
		{
			get {return this._count;}
			set {this._count = value;}
		}
	}

}
