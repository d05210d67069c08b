using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Fields shared by the item models: id, name and the count held.
	 /// </summary>
	 [Serializable]
	public class ItemBase
	{
		public ItemBase()
		{
		}

		 private int _item_id;

		 private string _item_name;

		 private int _item_count;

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
	}

}
