/*
 * Holds one first-clear reward as a type name, an id and a rarity on top of Bonus. It has the same
 * members as CompleteBonus, and the ints default to zero.
 */
using MiniJSON;

using Evmelio.Api.Common;

namespace Evmelio.Api.Mission.Common
{
	public class FirstBonus : Bonus
	{
		private string _type_name;
		private int _id;
		private int _rarity;

		public FirstBonus()
		{
		}

		#region ParamData
		public string type_name
		{
			get { return _type_name; }
			set { _type_name = value; }
		}

		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		public int rarity
		{
			get { return _rarity; }
			set { _rarity = value; }
		}
		#endregion
	}
}
