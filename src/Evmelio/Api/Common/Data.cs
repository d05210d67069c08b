using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Data of one gacha: the medals it gives, its texts and its period.
	 /// </summary>
	 [Serializable]
	public class Data
	{
		public Data()
		{
		}

		 private Medals[] _medals;

		 private TextSet _text;

		 private Period _period;

		 public Medals[] medals
		{
			get {return this._medals;}
			set {this._medals = value;}
		}

		 public TextSet text
		{
			get {return this._text;}
			set {this._text = value;}
		}

		 public Period period
		{
			get {return this._period;}
			set {this._period = value;}
		}
	}

}
