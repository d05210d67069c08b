/*
 * A serializable record of one mission item; each property stores and returns its field as given,
 * so item_count and bp_cure_point take any int, including zero or negative, without checks.
 */
using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// An item usable during a mission, with the BP it restores.
	 /// </summary>
	 [Serializable]
	public class Items
	{
		public Items()
		{
		}

		 private int _item_id;

		 private string _item_name;

		 private int _item_count;

		 private int _bp_cure_point;

		 public int item_id
		{
			get {return this._item_id;}
			set {this._item_id = value;}
		}

		 public string item_name
		{
			get {return this._item_name;}
			set {this._item_name = value;}
		}

		 public int item_count
		{
			get {return this._item_count;}
			set {this._item_count = value;}
		}

		 public int bp_cure_point
		{
			get {return this._bp_cure_point;}
			set {this._bp_cure_point = value;}
		}
	}

}
