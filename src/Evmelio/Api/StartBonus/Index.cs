/*
 * Holds a start-bonus response, with the user, notices, start bonus entries, completion records
 * and a top image name, and turns two of them into plain dictionaries. GetNoticesIList copies each
 * notice's text and link into its own dictionary, and GetUserDictionary copies a fixed set of user
 * fields into one dictionary keyed by field name. Both build new collections on each call.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api.Common;
using LitJson;
using UnityEngine;
using System.Collections;

namespace Evmelio.Api.StartBonus
{
    public class Index : ResponseBase
    {
        private GameUser _user;
        private List<Notices> _notices;
        private List<StartBonus> _start_bonus;
        private List<Complete> _complete;
        private string _top_image;

        public GameUser user
        {
            get { return _user; }
            set { _user = value; }
        }
        public List<Notices> notices
        {
            get{return _notices;}
            set{_notices = value;}
        }
        public List<StartBonus> start_bonus
        {
            get{return _start_bonus;}
            set{_start_bonus = value;}
        }
        public List<Complete> complete
        {
            get{ return _complete;}
            set{_complete= value;}
        }
        public string top_image
        {
            get { return _top_image; }
            set { _top_image = value; }
        }

        /// <summary>
        /// notices must be set first: a null list makes the foreach throw a NullReferenceException,
        /// while an empty list yields an empty result.
        /// </summary>
        public IList GetNoticesIList()
        {
            // The list is typed as List<Dictionary<string, object>> but handled through the
            // non-generic IList, so Add accepts only Dictionary<string, object> values and throws
            // ArgumentException for anything else.
            IList nl = new List<Dictionary<string, object>>();
            foreach (Notices notice in notices)
            {
                // Each notice gets two fixed keys, so Add can never hit a duplicate; two notices
                // yield two separate dictionaries, in list order.
                Dictionary<string, object> notice_dict = new Dictionary<string, object>();
                notice_dict.Add("text", notice.text);
                notice_dict.Add("link", notice.link);
                nl.Add(notice_dict);
            }

            return nl;
        }

        /// <summary>
        /// GameUserをDictionary化します。
        /// </summary>
        /// <returns>The user dictionary.</returns>
        public IDictionary GetUserDictionary()
        {
            IDictionary a = new Dictionary<string, object>();
            // When user is null the method returns an empty dictionary instead of throwing.
            if (user != null)
            {
                // Twenty-three keys are added, each named after the GameUser member it copies;
                // value-type members are boxed as copies at this point.
                a.Add("name", user.name);
                a.Add("level", user.level);
                a.Add("energy", user.energy);
                a.Add("energy_max", user.energy_max);
                a.Add("attack_energy", user.attack_energy);
                a.Add("attack_energy_max", user.attack_energy_max);
                a.Add("defense_energy", user.defense_energy);
                a.Add("defense_energy_max", user.defense_energy_max);
                a.Add("exp", user.exp);
                a.Add("next_level_exp", user.next_level_exp);
                a.Add("friend", user.friend);
                a.Add("friend_max", user.friend_max);
                a.Add("yeen", user.yeen);
                a.Add("param_point", user.param_point);
                a.Add("bp_time_one", user.bp_time_one);
                a.Add("bp_time_max", user.bp_time_max);
                a.Add("bp_max", user.bp_max);
                a.Add("bp_max_over", user.bp_max_over);
                a.Add("level_up_number", user.level_up_number);
                a.Add("bp", user.bp);
                a.Add("bpTimeOneDate", user.bpTimeOneDate);
                a.Add("bpTimeMaxDate", user.bpTimeMaxDate);
                a.Add("timeZoneInfo", user.timeZoneInfo);
            }
            return a;
        }

    }
}
