/*
 * Pairs a start_bonus_id with is_complete and is_send_present flags stored as ints, plus the bonus
 * list.
 */
using System.Collections.Generic;

namespace Evmelio.Api.StartBonus
{
    public class Complete
    {
        private int _start_bonus_id;
        private int _is_complete;
        private int _is_send_present;
        /// <summary>
        /// The list defaults to null, not empty, until set, so loop over it only after a null
        /// check.
        /// </summary>
        private List<Bonus> _bonus;

        public int start_bonus_id
        {
            get { return _start_bonus_id; }
            set { _start_bonus_id = value; }
        }

        public int is_complete
        {
            get { return _is_complete; }
            set { _is_complete = value; }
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
