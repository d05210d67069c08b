/*
 * Models a tournament response: Info lists TournamentBattle rounds plus a url, and each battle
 * names two UserMinimum players with integer flags that IsWin and IsCanOpen turn into bools.
 */
using System.Collections.Generic;
using Evmelio.Api.Common;

namespace Evmelio.Api.Tournament{
	public class Info : ResponseBase{
		public Info()
		{
		}

		public List<TournamentBattle> tournament_battles { get; set; }
		public string url { get; set; }
	}

    public class TournamentBattle
    {
        public TournamentBattle ()
        {
        }

        public long id { get; set; }
        public int round_num { get; set; }
        public string round_name{ get; set; }
        public int position { get; set; }
        public UserMinimum user { get; set; }
        public UserMinimum vs_user { get; set; }
        public int is_win { get; set; }
        public int can_open { get; set; }
        public long log_battle_id{ get; set; }

        /// <summary>
        /// 自身の勝敗結果からtrue or falseを戻す
        /// </summary>
        public bool IsWin()
        {
            // Only exactly 1 counts as a win; 0, 2 or -1 all return false.
            return is_win == 1;
        }

        /// <summary>
        /// 対戦を観戦できるかを戻す
        /// </summary>
        public bool IsCanOpen()
        {
            // Same rule: only can_open equal to 1 returns true.
            return can_open == 1;
        }
    }

    public class UserMinimum
    {
        public UserMinimum ()
        {
        }

        public long user_id { get; set; }

        public string name{ get; set; }

        public int level { get; set; }

        public int is_friend { get; set; }

        /// <summary>
        /// leader_unit_id is an int while user_id is a long.
        /// </summary>
        public int leader_unit_id{ get; set; }
    }
}
