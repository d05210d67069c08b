using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One line spoken during a mission: when it is spoken (timing), who speaks, their portrait image
	 /// and the speech.
	 /// </summary>
	 [Serializable]
	public class Conversation
	{
		public Conversation()
		{
		}

		 private int _timing;

		 private string _name;

		 private string _img;

		 private string _speech;

		 public int timing
		{
			get {return this._timing;}
			set {this._timing = value;}
		}

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		 public string img
		{
			get {return this._img;}
			set {this._img = value;}
		}

		 public string speech
		{
			get {return this._speech;}
			set {this._speech = value;}
		}
	}

}
