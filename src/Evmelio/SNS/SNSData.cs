/*
 * Plain data classes for SNS contests and posts: a Contest owns an array of Category entries and
 * can flatten their names into a list, while the interim record classes carry a photo string and
 * tweet or title text.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evmelio.SNS
{
    public class Category
    {
        private int _category_id;
        private int _contest_id;
        private string _name;
        private int _state;

        public int category_id { get { return _category_id; } set { _category_id = value; } }
        public int contest_id { get { return _contest_id; } set { _contest_id = value; } }
        public string name { get { return _name; } set { _name = value; } }
        public int state { get { return _state; } set { _state = value; } }
    }

    public class Contest
    {
        private int _contest_id;
        private string _name;
        private int _campaign_id;
        private int _state;

        private Category[] _categories;

        public int contest_id { get { return _contest_id; } set { _contest_id = value; } }
        public string name { get { return _name; } set { _name = value; } }
        public int campaign_id { get { return _campaign_id; } set { _campaign_id = value; } }
        public int state { get { return _state; } set { _state = value; } }
        public Category[] categories { get { return _categories; } set { _categories = value; } }

        /// <summary>
        /// カテゴリー名のリストを返す
        /// </summary>
        public List<string> GetCategoryListData()
        {
            List<string> dataList = new List<string>();

            // Names are copied in array order, keeping duplicates and nulls, so categories named
            // A, B, A give [A, B, A]; categories must be set, or the foreach throws.
            foreach(Category cate in categories)
            {
                dataList.Add(cate.name);
            }
            return dataList;
        }
    }

    public class InterimRecordData
    {
        public long user_unit_id;
        public int contest_id;
        /// <summary>
        /// These string fields start as empty strings, so a record whose text is never set yields
        /// "" rather than null.
        /// </summary>
        public string photo_data = string.Empty;
        public string user_tweet_text = string.Empty;
        public string user_contest_title = string.Empty;
        
    }

    public class InterimRecordTweetPhotoPatern
    {
        /// <summary>
        /// These fields have no initializer, unlike those in InterimRecordData, and start as null.
        /// </summary>
        public string photo_data;
        public string user_tweet_text;
    }

    public class InterimRecordDataTwitter
    {
        public string user_tweet_text = string.Empty;
    }

}
