using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// One drop of a result: its type, rarity, the acquired id and the detail of what was dropped.
	 /// </summary>
	 [Serializable]
	public class DropsBase
	{
		public DropsBase()
		{
		}

		 private int _type;

		 private int _rarity;

		 private int _acquired_id;

		 private Detail _detail;

		 public int type
		{
			get {return this._type;}
			set {this._type = value;}
		}

		 public int rarity
		{
			get {return this._rarity;}
			set {this._rarity = value;}
		}

		 public int acquired_id
		{
			get {return this._acquired_id;}
			set {this._acquired_id = value;}
		}

		 public Detail detail
		{
			get {return this._detail;}
			set {this._detail = value;}
		}

		 /// <summary>
		 /// What was dropped: its id, name, rarity and count.
		 /// </summary>
		 [Serializable]
		 public class Detail
		{
			 private int _drop_id;

			 private string _name;

			 private int _rarity;

			 private int _count;

			 public int drop_id
			{
				get {return this._drop_id;}
				set {this._drop_id = value;}
			}

			 public string name
			{
				get {return this._name;}
				set {this._name = value;}
			}

			 public int rarity
			{
				get {return this._rarity;}
				set {this._rarity = value;}
			}

			 public int count
			{
				get {return this._count;}
				set {this._count = value;}
			}
		}
	}

}
