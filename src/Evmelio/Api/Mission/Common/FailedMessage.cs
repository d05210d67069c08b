using System;

namespace Evmelio.Api.Mission.Common
{
	 /// <summary>
	 /// Messages shown when a mission is lost: all parties down, or out of turns.
	 /// </summary>
	 [Serializable]
	public class FailedMessage
	{
		public FailedMessage()
		{
		}

		 private string _all_party_dead;

		 private string _turn_over;

		 public string all_party_dead
		{
			get {return this._all_party_dead;}
			set {this._all_party_dead = value;}
		}

		 public string turn_over
		{
			get {return this._turn_over;}
			set {this._turn_over = value;}
		}
	}

}
