/*
 * Describes a remodeling part as held in unit_data.remodeling_parts: a type code, item id, name
 * and explain text, plus four integer up_ amounts for cost, attack, defense and speed.
 */
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class have_remodeling_parts
    {
        private int _type;
        private int _item_id;
        private string _name;
        private string _explain;
        /// <summary>
        /// up_cost and the up_base_ values are plain ints; negative values are stored as given.
        /// </summary>
        private int _up_cost;
        /// <summary>
        /// It has the same eight members as parts, yet the two are distinct types, so moving data
        /// from one to the other means copying each property.
        /// </summary>
        private int _up_base_attack;
        private int _up_base_defense;
        private int _up_base_speed;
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
        public string explain
        {
            get { return this._explain; }
            set { this._explain = value; }
        }
        public int up_cost
        {
            get { return this._up_cost; }
            set { this._up_cost = value; }
        }

        public int up_base_attack
        {
            get { return this._up_base_attack; }
            set { this._up_base_attack = value; }
        }

        public int up_base_defense
        {
            get { return this._up_base_defense; }
            set { this._up_base_defense = value; }
        }
        public int up_base_speed
        {
            get { return this._up_base_speed; }
            set { this._up_base_speed = value; }
        }
    }
}
