/*
 * Describes one start bonus entry: an id, action and url strings, an image name, explain text, an
 * order_num string, two int flags and the bonus list. Index holds a list of these.
 */
using System.Collections.Generic;

namespace Evmelio.Api.StartBonus
{
    public class StartBonus
    {
        private int _start_bonus_id;
        private string _action;
        private string _url;
        private string _img;
        private string _explain;
        /// <summary>
        /// order_num is a string, so ordering by it as text puts "10" before "9"; parse it to an
        /// int for numeric order.
        /// </summary>
        private string _order_num;
        /// <summary>
        /// is_cleard and is_send_present are ints, not bools, so test them against the expected
        /// value rather than treating any non-zero as true.
        /// </summary>
        private int _is_cleard;
        private int _is_send_present;
        private List<Bonus> _bonus;

        public int start_bonus_id
        {
            get { return _start_bonus_id; }
            set { _start_bonus_id = value; }
        }

        public string action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string img
        {
            get { return _img; }
            set { _img = value; }
        }

        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }

        public string order_num
        {
            get { return _order_num; }
            set { _order_num = value; }
        }

        public int is_cleard
        {
            get { return _is_cleard; }
            set { _is_cleard = value; }
        }

        public int is_send_present
        {
            get { return _is_send_present; }
            set { _is_send_present = value; }
        }

        public List<Bonus> bonus
        {
            get { return _bonus; }
            set { _bonus = value; }
        }
    }
}
