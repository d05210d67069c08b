using Evmelio.Api.Common;
using UnityEngine;

namespace Evmelio.Api.User
{
	/// <summary>
	/// トップ画面表示API
	/// </summary>
	public class Index : Evmelio.Api.Common.ResponseBase
	{
		/// <summary>
		/// ゲームユーザー情報
		/// </summary>
		private Evmelio.Api.Common.GameUser _user;

		/// <summary>
		/// 管理ユニット一覧情報リスト
		/// </summary>
		private Evmelio.Api.Common.Unit[] _units = new Evmelio.Api.Common.Unit[0];

		/// <summary>
		/// 管理ユニット一覧情報リストを設定・取得します。
		/// </summary>
		/// <value>
		/// The ma_units.
		/// </value>
		public Evmelio.Api.Common.Unit[] ma_units {
			// Defaults to an empty array, so an absent key yields no units rather than null.
			get { return _units; }
			set { _units = value; }
		}

		/// <summary>
		/// 次遷移先画面
		/// </summary>
		private string _nextScene;

		/// <summary>
		/// お知らせ情報リスト
		/// </summary>
		private Evmelio.Api.Common.News[] _news;

		/// <summary>
		/// オフィサー設定情報リスト
		/// </summary>
		private Evmelio.Api.Common.Officer[] _officers;

		/// <summary>
		/// アナウンス情報リスト
		/// </summary>
		private Evmelio.Api.Common.Notice[] _notices;

		/// <summary>
		/// メニュー情報リスト
		/// </summary>
		private Evmelio.Api.Common.Menu[] _menues;

		/// <summary>
		/// PVP情報
		/// </summary>
		private Evmelio.Api.Common.PvpInfo _pvpInfo;

		/// <summary>
		/// キャンペーン情報リスト
		/// </summary>
		private Evmelio.Api.Mission.Common.Campaign[] _campaigns;

		/// <summary>
		/// 週替わりイベント情報
		/// </summary>
		private Evmelio.Api.Common.EventInfo _eventInfo;

		/// <summary>
		/// リーダー変更情報
		/// </summary>
		private Evmelio.Api.Unit.LeaderInfo _leaderInfo;

		/// <summary>
		/// ガシャ情報
		/// </summary>
		private Evmelio.Api.Common.GachaInfo _gachaInfo;

		/// <summary>
		/// 導入ボーナス進捗情報
		/// </summary>
		private Evmelio.Api.Common.BonusTutorial _bonusTutorial;

		/// <summary>
		/// 導入ボーナス情報リスト
		/// </summary>
		private Evmelio.Api.Common.StartBonus[] _startBonus;

		/// <summary>
		/// フォースタブ情報
		/// </summary>
		private Evmelio.Api.Common.ForceInfo _forceInfo;

		/// <summary>
		/// フッダーに表示する個数情報
		/// </summary>
		private Evmelio.Api.Common.FooterStatus _footerStatus = new Evmelio.Api.Common.FooterStatus();

		/// <summary>
		/// ゲームユーザー情報
		/// </summary>
		public Evmelio.Api.Common.GameUser user
		{
			get { return _user;   }
			set { _user = value ; }
		}

		/// <summary>
		/// 次遷移先画面
		/// </summary>
		public string next_scene
		{
			// The next screen name is passed through unvalidated, and it is null when absent.
			get { return _nextScene;   }
			set { _nextScene = value ; }
		}

		/// <summary>
		/// お知らせ情報リスト
		/// </summary>
		public Evmelio.Api.Common.News[] news
		{
			get { return _news;   }
			set { _news = value ; }
		}

		/// <summary>
		/// オフィサー設定情報リスト
		/// </summary>
		public Evmelio.Api.Common.Officer[] officer
		{
			// The JSON key is officer, the property name, although the field holds a list.
			get { return _officers;   }
			set { _officers = value ; }
		}

		/// <summary>
		/// アナウンス情報リスト
		/// </summary>
		public Evmelio.Api.Common.Notice[] notices
		{
			get { return _notices;   }
			set { _notices = value ; }
		}

		/// <summary>
		/// メニュー情報リスト
		/// </summary>
		public Evmelio.Api.Common.Menu[] menu
		{
			// The JSON key is menu, the property name.
			get { return _menues;   }
			set { _menues = value ; }
		}

		/// <summary>
		/// PVP情報
		/// </summary>
		public Evmelio.Api.Common.PvpInfo pvp_info
		{
			get { return _pvpInfo;   }
			set { _pvpInfo = value ; }
		}

		/// <summary>
		/// キャンペーン情報リスト
		/// </summary>
		public Evmelio.Api.Mission.Common.Campaign[] campaigns
		{
			get { return _campaigns;   }
			set { _campaigns = value ; }
		}

		/// <summary>
		/// 週替わりイベント情報
		/// </summary>
		public Evmelio.Api.Common.EventInfo event_info
		{
			get { return _eventInfo;   }
			set { _eventInfo = value ; }
		}

		/// <summary>
		/// リーダー変更情報
		/// </summary>
		public Evmelio.Api.Unit.LeaderInfo leader_info
		{
			get { return _leaderInfo;   }
			set { _leaderInfo = value ; }
		}

		/// <summary>
		/// ガシャ情報
		/// </summary>
		public Evmelio.Api.Common.GachaInfo gacha_info
		{
			get { return _gachaInfo;   }
			set { _gachaInfo = value ; }
		}

		/// <summary>
		/// 導入ボーナス進捗情報
		/// </summary>
		public Evmelio.Api.Common.BonusTutorial bonus_tutorial
		{
			get { return _bonusTutorial;   }
			set { _bonusTutorial = value ; }
		}

		/// <summary>
		/// 導入ボーナス情報リスト
		/// </summary>
		public Evmelio.Api.Common.StartBonus[] start_bonus
		{
			get { return _startBonus;   }
			set { _startBonus = value ; }
		}

		/// <summary>
		/// フォースタブ情報
		/// </summary>
		public Evmelio.Api.Common.ForceInfo force_info
		{
			get { return _forceInfo;   }
			set { _forceInfo = value ; }
		}

		/// <summary>
		/// フッダーに表示する個数情報
		/// </summary>
		public Evmelio.Api.Common.FooterStatus footer_status
		{
			// Defaults to a fresh instance, so footer counts are non-null even when the key is
			// absent.
			get { return _footerStatus;   }
			set { _footerStatus = value ; }
		}
	}
}
