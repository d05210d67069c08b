/*
 * Groups a start_bonus_id with its bonus list; SendPresent holds a list of these, and the bonus
 * list is null until assigned.
 */
using System.Collections.Generic;

namespace Evmelio.Api.StartBonus
{
    public class SendBonus
    {
        private int _start_bonus_id;
        private List<Bonus> _bonus;

        public int start_bonus_id
        {
            get { return _start_bonus_id; }
            set { _start_bonus_id = value; }
        }

        public List<Bonus> bonus
        {
            get { return _bonus; }
            set { _bonus = value; }
        }
    }
}
