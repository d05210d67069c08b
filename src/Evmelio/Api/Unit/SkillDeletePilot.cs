/*
 * Carries delete_item_count, skill_delete_items, a MovableSkills delete_skill and a Pilot,
 * matching SkillDelete member for member; all references stay null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class SkillDeletePilot : ResponseBase
	{
		private	int _delete_item_count;
		private SkillDeleteItems _skill_delete_items;
		private	MovableSkills _delete_skill;
		private	Pilot _pilot;

		public int delete_item_count{
			get{ return _delete_item_count;}
			set{_delete_item_count = value;}
		}
		public SkillDeleteItems skill_delete_items{
			get{ return _skill_delete_items;}
			set{_skill_delete_items = value;}
		}
		public MovableSkills delete_skill{
			get{ return _delete_skill;}
			set{_delete_skill = value;}
		}
		public Pilot pilot{
			get{ return _pilot;}
			set{_pilot = value;}
		}

	}
}
