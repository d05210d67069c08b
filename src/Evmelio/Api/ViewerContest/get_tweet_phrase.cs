using UnityEngine;
using System.Collections.Generic;

namespace Evmelio.Api.ViewerContest
{
	public class get_tweet_phrase : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// Twitter投稿句
		/// </summary>
		private string _phrase_text;

		/// <summary>
		/// Twitter投稿句
		/// </summary>
		public string phrase_text
		{
			get { return _phrase_text;   }
			set { _phrase_text = value ; }
		}

		/// <summary>
		/// This is kept as an int, so the int-to-bool importer does not apply. Compare it against
		/// 1, not against true.
		/// </summary>
		private int _contest_is_held;

		/// <summary>
		/// コンテスト開催中かどうかのフラグ
		/// </summary>
		public int contest_is_held
		{
			get { return _contest_is_held;   }
			set { _contest_is_held = value ; }
		}

		private Contest _contest;

		/// <summary>
		/// The contest details accompany the phrase, and the field is null when the key is absent.
		/// </summary>
		public Contest contest
		{
			get { return _contest;   }
			set { _contest = value ; }
		}


	}


	public class Contest
	{
		/// <summary>
		/// シーズンID
		/// </summary>
		private int _contest_id;

		/// <summary>
		/// シーズンID
		/// </summary>
		public int contest_id
		{
			get { return _contest_id;   }
			set { _contest_id = value ; }
		}

		/// <summary>
		/// シーズン名称
		/// </summary>
		private string _name;

		/// <summary>
		/// シーズン名称
		/// </summary>
		public string name
		{
			get { return _name;   }
			set { _name = value ; }
		}

		/// <summary>
		/// キャンペーンフラグ
		/// </summary>
		private int _campaign_id;

		/// <summary>
		/// キャンペーンフラグ
		/// </summary>
		public int campaign_id
		{
			get { return _campaign_id;   }
			set { _campaign_id = value ; }
		}

		/// <summary>
		/// 状態
		///   Released   公開時のフラグ
		///   未使用   非公開時のフラグ（あれば）
		/// </summary>
		private int _state;

		/// <summary>
		/// 状態
		///   Released   公開時のフラグ
		///   未使用   非公開時のフラグ（あれば）
		/// </summary>
		public int state
		{
			get { return _state;   }
			set { _state = value ; }
		}


		/// <summary>
		/// 表示カテゴリ
		/// </summary>
		private List<Category> _categories;


		/// <summary>
		/// 表示カテゴリ
		/// </summary>
		public List<Category> categories
		{
			get { return _categories;   }
			set { _categories = value ; }
		}

		/// <summary>
		/// Returns the category names in list order, duplicates included. A null categories list
		/// throws on the foreach.
		/// </summary>
		public List<string> GetCategoryListData()
		{
			List<string> result = new List<string>();
			foreach (var category in categories)
			{
				// Only the name is copied, so a category's ID and state are lost in the result.
				result.Add(category.name);
			}
			return result;
		}
	}

	public class Category
	{
		/// <summary>
		/// カテゴリID
		/// </summary>
		private int _category_id;

		/// <summary>
		/// カテゴリID
		/// </summary>
		public int category_id
		{
			get { return _category_id;   }
			set { _category_id = value ; }
		}

		/// <summary>
		/// カテゴリ名
		/// </summary>
		private string _name;

		/// <summary>
		/// カテゴリ名
		/// </summary>
		public string name
		{
			get { return _name;   }
			set { _name = value ; }
		}

		/// <summary>
		/// シーズンID
		/// </summary>
		private int _contest_id;

		/// <summary>
		/// シーズンID
		/// </summary>
		public int contest_id
		{
			get { return _contest_id;   }
			set { _contest_id = value ; }
		}

		/// <summary>
		/// 状態
		///   Released   公開時のフラグ
		///   未使用   非公開時のフラグ（あれば）
		/// </summary>
		private int _state;

		/// <summary>
		/// 状態
		///   Released   公開時のフラグ
		///   未使用   非公開時のフラグ（あれば）
		/// </summary>
		public int state
		{
			get { return _state;   }
			set { _state = value ; }
		}

	}

}
