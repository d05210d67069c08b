using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// An officer item of the home screen: what it is, how many are held, its target and
	 /// whether (item_is_used above zero) and until when it is in use.
	 /// </summary>
	 [Serializable]
	public class Officer
	{
		public Officer()
		{
		}

		 private int _item_id;

		 private string _item_name;

		 private int _item_count;

		 private string _item_target;

		 private string _item_info_short;

		 private string _item_info_detail;

		 private int _item_is_used;

		 private string _item_end_date;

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

		 public string item_target
		{
			get {return this._item_target;}
			set {this._item_target = value;}
		}

		 public string item_info_short
		{
			get {return this._item_info_short;}
			set {this._item_info_short = value;}
		}

		 public string item_info_detail
		{
			get {return this._item_info_detail;}
			set {this._item_info_detail = value;}
		}

		 public int item_is_used
		{
			get {return this._item_is_used;}
			set {this._item_is_used = value;}
		}

		 public string item_end_date
		{
			get {return this._item_end_date;}
			set {this._item_end_date = value;}
		}
	}

}
