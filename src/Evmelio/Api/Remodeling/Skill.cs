/*
 * Describes one skill on a unit: slot position, flags, identity, level and experience counters,
 * text, and two integer type codes, all plain properties with no validation. Both remodeling unit
 * types hold arrays of it.
 */
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class Skill
    {
        private int _slot;
        /// <summary>
        /// org_skill and deletable are independent flags; nothing here stops both being true or
        /// both false.
        /// </summary>
        private bool _org_skill;
        private bool _deletable;
        private int _skill_id;
        private string _name;
        /// <summary>
        /// Nothing ties level to max_level or exp to max_exp, so a level above max_level is stored
        /// as given and any cap must come from the caller.
        /// </summary>
        private int _level;
        private int _max_level;
        private int _exp;
        private int _max_exp;
        private string _explain;
        private int _icon_type;
        private int _skill_type;

        public int slot
        {
            get { return _slot; }
            set { _slot = value; }
        }

        public bool org_skill
        {
            get { return _org_skill; }
            set { _org_skill = value; }
        }

        public bool deletable
        {
            get { return _deletable; }
            set { _deletable = value; }
        }

        public int skill_id
        {
            get { return _skill_id; }
            set { _skill_id = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        public int max_level
        {
            get { return _max_level; }
            set { _max_level = value; }
        }

        public int exp
        {
            get { return _exp; }
            set { _exp = value; }
        }

        public int max_exp
        {
            get { return _max_exp; }
            set { _max_exp = value; }
        }

        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }

        public int icon_type
        {
            get { return _icon_type; }
            set { _icon_type = value; }
        }

        public int skill_type
        {
            get { return _skill_type; }
            set { _skill_type = value; }
        }
    }
}
