/*
 * Pairs two UnitDataMini records, one under ms and one under pilot; the Tournament response embeds
 * this Common version.
 */
namespace Evmelio.Api.Common
{
	 public class SkillDeleteItems
	{
		public SkillDeleteItems()
		{
		}

		 private Evmelio.Api.Unit.UnitDataMini _ms;

		 private Evmelio.Api.Unit.UnitDataMini _pilot;

		 public Evmelio.Api.Unit.UnitDataMini ms
		{
			get {return this._ms;}
			set {this._ms = value;}
		}

		 public Evmelio.Api.Unit.UnitDataMini pilot
		{
			get {return this._pilot;}
			set {this._pilot = value;}
		}
	}

}
