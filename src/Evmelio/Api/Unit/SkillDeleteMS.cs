/*
 * Same delete_item_count, skill_delete_items and delete_skill members as SkillDelete, but the
 * final member is an InheritanceUnit named unit instead of a Pilot.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class SkillDeleteMS : ResponseBase
	{
		private	int _delete_item_count;
		private SkillDeleteItems _skill_delete_items;
		private	MovableSkills _delete_skill;
		private	InheritanceUnit _unit;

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

		public InheritanceUnit unit{
			get{ return _unit;}
			set{_unit = value;}
		}
	}
}
