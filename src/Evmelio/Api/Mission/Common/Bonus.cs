using System;

namespace Evmelio.Api.Mission.Common
{
	 /// <summary>
	 /// Base of the mission bonuses: the name and count of what is given.
	 /// </summary>
	 [Serializable]
	public class Bonus
	{
		public Bonus()
		{
		}

		 private string _name;

		 private int _count;

		 public string name
		{
			get {return this._name;}
			set {this._name = value;}
		}

		 public int count
		{
			get {return this._count;}
			set {this._count = value;}
		}
	}

}
