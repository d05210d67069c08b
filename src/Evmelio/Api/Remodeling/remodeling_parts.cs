/*
 * A part entry with a count and after_ values for cost, attack, defense and speed, where
 * have_remodeling_parts and parts carry up_ amounts instead. Both remodeling_itemlist and
 * remodeling_use hold arrays of it.
 */
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class remodeling_parts
    {
        private int _type;
        private int _item_id;
        private string _name;
        /// <summary>
        /// count is a plain int; zero or negative values are stored without complaint.
        /// </summary>
        private int _count;
        private string _explain;
        /// <summary>
        /// The after_ fields hold totals as given; nothing here computes them, so after_attack 115
        /// is not derived from a before_attack of 100 plus an up amount of 15.
        /// </summary>
        private int _after_cost;
        private int _after_attack;
        private int _after_defense;
        private int _after_speed;
        public int type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        public int item_id
        {
            get { return this._item_id; }
            set { this._item_id = value; }
        }
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        public string explain
        {
            get { return this._explain; }
            set { this._explain = value; }
        }

        public int after_cost
        {
            get { return this._after_cost; }
            set { this._after_cost = value; }
        }

        public int after_attack
        {
            get { return this._after_attack; }
            set { this._after_attack = value; }
        }

        public int after_defense
        {
            get { return this._after_defense; }
            set { this._after_defense = value; }
        }

        public int after_speed
        {
            get { return this._after_speed; }
            set { this._after_speed = value; }
        }

    }
}
