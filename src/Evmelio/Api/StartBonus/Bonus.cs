/*
 * One bonus entry, with a string type, an integer bonus_id, a name, an integer count and explain
 * text, held in the bonus lists of StartBonus, Complete and SendBonus.
 */
namespace Evmelio.Api.StartBonus
{
    public class Bonus
    {
        /// <summary>
        /// type is a string here, unlike the int type codes elsewhere, so compare it as text.
        /// </summary>
        private string _type;
        private int _bonus_id;
        private string _name;
        private int _count;
        private string _explain;

        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int bonus_id
        {
            get { return _bonus_id; }
            set { _bonus_id = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int count
        {
            get { return _count; }
            set { _count = value; }
        }

        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }
    }
}
