namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Pairs the delete item for the unit with the one for the pilot; both are null until
	 /// assigned.
	 /// </summary>
	 public class SkillDeleteItems
	{
		public SkillDeleteItems()
		{
		}

		 private DeleteItem _ms;

		 private DeleteItem _pilot;

		 public DeleteItem ms
		{
			get {return this._ms;}
			set {this._ms = value;}
		}

		 public DeleteItem pilot
		{
			get {return this._pilot;}
			set {this._pilot = value;}
		}
	}

}
