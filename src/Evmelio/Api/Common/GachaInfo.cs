using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// The gachas on offer and how many gold draws of each kind can be played.
	 /// </summary>
	 [Serializable]
	public class GachaInfo
	{
		public GachaInfo()
		{
		}

		 private Gacha[] _gachas;

		 private int _playable_ms_count;

		 private int _playable_pilot_count;

		 public Gacha[] gachas
		{
			get {return this._gachas;}
			set {this._gachas = value;}
		}

		 public int playable_ms_count
		{
			get {return this._playable_ms_count;}
			set {this._playable_ms_count = value;}
		}

		 public int playable_pilot_count
		{
			get {return this._playable_pilot_count;}
			set {this._playable_pilot_count = value;}
		}
	}

}
