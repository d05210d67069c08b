using System;

namespace Evmelio.Api.Adventure
{
	 /// <summary>
	 /// One line of a story: the states it belongs to, its order (adventure_id) and its text.
	 /// </summary>
	 [Serializable]
	public class TalkData
	{
		public TalkData()
		{
		}

		 private int _adventure_id;

		 private int[] _state_id;

		 private string _text;

		 public int adventure_id
		{
			get {return this._adventure_id;}
			set {this._adventure_id = value;}
		}

		 public int[] state_id
		{
			get {return this._state_id;}
			set {this._state_id = value;}
		}

		 public string text
		{
			get {return this._text;}
			set {this._text = value;}
		}
	}

}
