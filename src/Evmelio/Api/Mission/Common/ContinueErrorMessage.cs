using System;

namespace Evmelio.Api.Mission.Common
{
	 /// <summary>
	 /// Messages shown when a mission cannot be continued: time is over, or no item is left.
	 /// </summary>
	 [Serializable]
	public class ContinueErrorMessage
	{
		public ContinueErrorMessage()
		{
		}

		 private string _time_over;

		 private string _no_item;

		 public string time_over
		{
			get {return this._time_over;}
			set {this._time_over = value;}
		}

		 public string no_item
		{
			get {return this._no_item;}
			set {this._no_item = value;}
		}
	}

}
