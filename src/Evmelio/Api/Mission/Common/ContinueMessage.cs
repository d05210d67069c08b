using System;

namespace Evmelio.Api.Mission.Common
{
	 /// <summary>
	 /// Messages offering to continue a mission with BP or with an item.
	 /// </summary>
	 [Serializable]
	public class ContinueMessage
	{
		public ContinueMessage()
		{
		}

		 private string _bp_continue;

		 private string _item_continue;

		 public string bp_continue
		{
			get {return this._bp_continue;}
			set {this._bp_continue = value;}
		}

		 public string item_continue
		{
			get {return this._item_continue;}
			set {this._item_continue = value;}
		}
	}

}
