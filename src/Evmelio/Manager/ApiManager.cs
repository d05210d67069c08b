/*
 * Maps each request type to a server path and sends JSON requests for it. It keeps the last
 * decoded response and a set of listeners for each type. StartRequest<T> looks up T's path in
 * _BindApiDic, caches the full URL, and posts the serialized body with the latest nonce. On
 * success it passes the raw reply to Api.Utils.DecodeJsonAsync<T> through a Thread Ninja
 * coroutine, then either shows an error window or stores the response and invokes T's listeners.
 * GetUnitIndex skips the type table and writes its reply into DockResponseManager. The nonce and
 * the URL, response and listener tables are static and shared by every request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Event;
using FenvaTo;
using FenvaTo.ServerRequest;
using FenvaTo.Util;
using LitJson;
using MiniJSON;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Api;
using Evmelio.Api.Unit;
using Evmelio.Api.Item;
using Evmelio.Api.Mission;
using Evmelio.Api.Mission.Main;
using Evmelio.Api.Mission.Title;
using Evmelio.Api.Mission.Skill;
using Evmelio.Api.Mission.Briefing;
using Evmelio.Api.Tutorial;
using Evmelio.Api.User;

namespace Evmelio.Manager {
	/// <summary>
	/// A Unity singleton component whose Instance hosts the request coroutines started by the
	/// static methods below.
	/// </summary>
	public class ApiManager : SingletonMonoBehaviour<ApiManager> {
		/// <summary>
		/// Holds the most recent non-empty nonce from any decoded response, and StartRequest sends
		/// it as post_nonce on the next request. A request issued before an earlier reply has been
		/// decoded therefore carries the older value.
		/// </summary>
		public static string Nonce = string.Empty;
		/// <summary>
		/// Every StartRequest call overwrites this with its _unescape argument, so it holds the
		/// flag of the latest call rather than that of any particular pending request.
		/// </summary>
		public static bool isUnescape = false;
	
		/// <summary>
		/// Holds the full request URL for each type, built on first use as ServerDomain + "/" +
		/// bound path and reused after that. A later change to GameConfig.ServerDomain does not
		/// affect types already cached. The cached string still contains any {n} placeholders,
		/// which are filled on each call.
		/// </summary>
		protected static Dictionary<Type,string> _ApiUrlDic = new Dictionary<Type, string>();
	
		/// <summary>
		/// Binds each request type T to its relative path. StartRequest&lt;T&gt; throws
		/// KeyNotFoundException for a type missing here, so paths defined below but not listed,
		/// such as the login, payment and greeting ones, cannot be sent through it. The keys also
		/// decide which types AddToAllResponseListeners subscribes to.
		/// </summary>
		protected static readonly Dictionary<Type,string> _BindApiDic = new Dictionary<Type, string>(){
			//Adventure
			{typeof(Api.Adventure.GetTutorialAdventure),API_ADVENTURE_GET_TUTORIAL_ADVENTURE},
			{typeof(Api.Adventure.GetStartbonusAdventure),API_ADVENTURE_GET_STARTBONUS_ADVENTURE},
			
			//Debug
			{typeof(Api.Debug.TutorialReset),API_DEBUG_TUTORIAL_RESET},
			{typeof(Api.Debug.UserReset),API_DEBUG_USER_RESET},
			
			//Dock
			{typeof(Api.Dock.League.League),API_DOCK_LEAGUE},
			{typeof(Api.Dock.League.LeagueAutoOrder),API_DOCK_LEAGUE_AUTO_IRDER},
			{typeof(Api.Dock.League.LeagueUnit),API_DOCK_LEAGUE_UNIT},
			{typeof(Api.Dock.Mission.Mission),API_DOCK_MISSION},
			{typeof(Api.Dock.Mission.MissionAutoOrder),API_DOCK_MISSION_AUTO_ORDER},
			{typeof(Api.Dock.Mission.MissionUnit),API_DOCK_MISSION_UNIT},
			{typeof(Api.Dock.Tournament.Tournament),API_DOCK_TOURNAMENT},
			{typeof(Api.Dock.Tournament.TournamentAutoOrder),API_DOCK_TOURNAMENT_AUTO_ORDER},
			{typeof(Api.Dock.Tournament.TournamentUnit),API_DOCK_TOURNAMENT_UNIT},
            {typeof(Api.Dock.Party),API_DOCK_PARTY},
			
			//Unit
			{typeof(Api.Unit.UnitAwake),API_UNIT_AWAKE},
			{typeof(Api.Unit.ChangeLeader),API_UNIT_CHANGE_LEADER},
			{typeof(Api.Unit.Embark),API_UNIT_EMBARK},
			{typeof(Api.Unit.Index),API_UNIT_INDEX},
			{typeof(Api.Unit.MixMS),API_UNIT_MIX_MS},
			{typeof(Api.Unit.MixPilot),API_UNIT_MIX_PILOT},
			{typeof(Api.Unit.Priority),API_UNIT_PRIORITY},
			{typeof(Api.Unit.Sell),API_UNIT_SELL},
			{typeof(Api.Unit.SkillDelete),API_UNIT_SKILL_DELETE},
			{typeof(Api.Unit.SkillDeleteMS),API_UNIT_SKILL_DELETE_MS},
			{typeof(Api.Unit.SkillDeletePilot),API_UNIT_SKILL_DELETE_PILOT},
			{typeof(Api.Unit.Text),API_UNIT_TEXT},
			{typeof(Api.Unit.TournamentEmbark),API_UNIT_TOURNAMENT_EMBARK},
			{typeof(Api.Unit.TournamentIndex),API_UNIT_TOURNAMENT_INDEX},
			
			//Event/Chronicle
			{typeof(Api.Events.Chronicle.AutoOrder),API_EVENT_CHRONICLE_AUTO_ODER},
			{typeof(Api.Events.Chronicle.Dock),API_EVENT_CHRONICLE_DOCK},
			{typeof(Api.Events.Chronicle.DockUnit),API_EVENT_CHRONICLE_DOCK_UNIT},
			{typeof(Api.Events.Chronicle.Index),API_EVENT_CHRONICLE_INDEX},
			{typeof(Api.Events.Chronicle.Rental),API_EVENT_CHRONICLE_RENTAL},
			{typeof(Api.Events.Chronicle.RentalUnit),API_EVENT_CHRONICLE_RENTAL_UNIT},
			{typeof(Api.Events.Chronicle.Create),API_EVENT_CHRONICLE_CREATE},
			{typeof(Api.Events.Chronicle.Retry),API_EVENT_CHRONICLE_RETRY},
			{typeof(Api.Events.Chronicle.Release),API_EVENT_CHRONICLE_RELEASE},
			{typeof(Api.Events.Chronicle.Battle),API_EVENT_CHRONICLE_BATTLE},
			{typeof(Api.Events.Chronicle.Top),API_EVENT_CHRONICLE_TOP},

            // Rebuild
            {typeof(Api.Rebuild.Index),API_REBUILD_INDEX},
            {typeof(Api.Rebuild.Start),API_REBUILD_START},
            {typeof(Api.Rebuild.Check),API_REBUILD_CHECK},
            {typeof(Api.Rebuild.Consume),API_REBUILD_CONSUME},
            {typeof(Api.Rebuild.Unlock),API_REBUILD_UNLOCK},

            // Item
            {typeof(Api.Item.UseItem),API_ITEM_USE_ITEM},

            // Sns
            {typeof(Api.Sns.Twitter.SaveTweet),API_SNS_TWITTER_SAVE_TWEET},
            {typeof(Api.Sns.Twitter.GetTweetPhrase),API_SNS_TWITTER_GET_TWEET_PHRASE},
            {typeof(Api.Sns.Twitter.InterimRecordTweet),API_SNS_TWITTER_INTERIM_RECORD_TWEET},
            {typeof(Api.Sns.Twitter.CancelRecordTweet),API_SNS_TWITTER_CANCEL_RECORD_TWEET},
            {typeof(Api.Sns.Twitter.RecordTweet),API_SNS_TWITTER_RECORD_TWEET},

			//Viewer
			{typeof(Api.Viewer.GetBackgroundList),API_VIEWER_GET_BACKGROUND},

			#region Mission
			{typeof(Api.Mission.Briefing.Index), API_MISSION_BRIEFING_INDEX},
			{typeof(Api.Mission.Main.BattleLog), API_MISSION_MAIN_BATTLE_LOG},
			{typeof(Api.Mission.Main.Create), API_MISSION_MAIN_CREATE},
			{typeof(Api.Mission.Main.Execute), API_MISSION_MAIN_EXECUTE},
			{typeof(Api.Mission.Main.Index), API_MISSION_MAIN_INDEX},
			{typeof(Api.Mission.Main.Result), API_MISSION_MAIN_RESULT},
			{typeof(Api.Mission.Main.Retry), API_MISSION_MAIN_RETRY},
			{typeof(Api.Mission.Skill.AttackArea), API_MISSION_SKILL_ATTACK_AREA},
			{typeof(Api.Mission.Skill.AttackableArea), API_MISSION_SKILL_ATTACKABLE_AREA},
			{typeof(Api.Mission.Title.GiveUp), API_MISSION_TITLE_GIVEUP},
			{typeof(Api.Mission.Title.Index), API_MISSION_TITLE_INDEX},
			#endregion

			//Tournament
			{typeof(Api.Tournament.Info),API_TOURNAMENT_INFO},

            //News
            {typeof(Api.News.Index), API_NEWS_INDEX},

			#region Tutorial->BeginTutorial
			{typeof(Api.User.Terms), API_USER_TERM},
			{typeof(Api.User.Index), API_USER_INDEX},
			{typeof(Api.User.RandomName), API_TUTORIAL_RANDOM_NAME},
			{typeof(Api.User.ChangeName), API_TUTORIAL_CHANGE_NAME},
			{typeof(Api.Tutorial.GetMaterials), API_TUTORIAL_GET_MATERIALS},
			{typeof(Api.Tutorial.LimitBreak), API_TUTORIAL_LIMIT_BREAK},
			{typeof(Api.Tutorial.Mixed), API_TUTORIAL_MIXED},
			{typeof(Api.Tutorial.MsGacha), API_TUTORIAL_MS_GACHA},
			{typeof(Api.Tutorial.PilotGacha), API_TUTORIAL_PILOT_GACHA},
			{typeof(Api.Tutorial.Reward), API_TUTORIAL_REWARD},
			{typeof(Api.Tutorial.UnitDecision), API_TUTORIAL_UNIT_DECISION},
			{typeof(Api.Tutorial.Units), API_TUTORIAL_UNITS},
			{typeof(Api.Tutorial.UserUnit), API_TUTORIAL_USER_UNIT},
			{typeof(Api.Tutorial.BattleLog), API_TUTORIAL_BATTLE_LOG},
			#endregion

            #region startbonus
            {typeof(Api.StartBonus.Index), API_STARTBONUS_INDEX },
            {typeof(Api.StartBonus.Finish), API_STARTBONUS_FINISH },
            {typeof(Api.StartBonus.SendPresent), API_STARTBONUS_SENDPRESENT },
            #endregion

			#region Migration
			{typeof(Evmelio.Api.Migration.Chaptcha),API_USER_DATA_MIGRATION_CAPTCHA},
			{typeof(Evmelio.Api.Migration.input_pass),API_USER_DATA_MIGRATION_INPUT_PASS},
			{typeof(Evmelio.Api.Migration.migration),API_USER_DATA_MIGRATION},
			{typeof(Evmelio.Api.Migration.migration_confirm),API_USER_DATA_MIGRATION_MIGRATION_CONFIRM},
			{typeof(Evmelio.Api.Migration.publish),API_USER_DATA_MIGRATION_PUBLISH},
			#endregion

            {typeof(Api.account_constraint.account_constraint),API_ACCOUNT_CONSTRATIONT},

			// 抽選懸賞
            {typeof(Evmelio.Api.ViewerContest.cancel_record_contest), API_CONTEST_CANCEL_RECORD_CONTEST },
			{typeof(Evmelio.Api.ViewerContest.cancel_record_contest_twitter), API_CONTEST_CANCEL_RECORD_CONTEST_TWITTER },
			{typeof(Evmelio.Api.ViewerContest.cancel_record_twitter), API_CONTEST_CANCEL_RECORD_TWITTER },
			{typeof(Evmelio.Api.ViewerContest.get_tweet_phrase), API_CONTEST_GET_TWEET_PHRASE },
			{typeof(Evmelio.Api.ViewerContest.interim_record_contest_twitter), API_CONTEST_INTERIM_RECORD_CONTEST_TWITTER },
			{typeof(Evmelio.Api.ViewerContest.interim_record_twitter), API_CONTEST_INTERIM_RECORD_TWITTER },
			{typeof(Evmelio.Api.ViewerContest.record_contest), API_CONTEST_RECORD_CONTEST },
			{typeof(Evmelio.Api.ViewerContest.record_contest_twitter), API_CONTEST_RECORD_CONTEST_TWITTER },
			{typeof(Evmelio.Api.ViewerContest.record_twitter), API_CONTEST_RECORD_TWITTER },


			// 限界突破
			{typeof(Evmelio.Api.TrainingItem.training_itemlist), API_TRAINING_ITEMLIST },
			{typeof(Evmelio.Api.TrainingItem.training_unit), API_TRAINING_UNIT },

			// 改造
			{typeof(Evmelio.Api.Remodeling.remodeling_itemlist), API_REMODELING_ITEMLIST },
			{typeof(Evmelio.Api.Remodeling.remodeling_use), API_REMODELING_USE },
			{typeof(Evmelio.Api.Remodeling.remodeling_delete), API_REMODELING_DELETE },

            // 支配
			{typeof(Evmelio.Api.Dominate.Map), API_DOMINATE_MAP },
			{typeof(Evmelio.Api.Dominate.MapReset), API_DOMINATE_MAP_RESET },
		};
	
		#region ApiUrlString

		/// <summary>
		/// Paths are relative and have no leading slash, because StartRequest inserts the slash
		/// when it joins them to the server domain.
		/// </summary>
		public static string API_ADVENTURE_GET_TUTORIAL_ADVENTURE {
			get { return "api/adventure/get_tutorial_adventure"; }
		}

		public static string API_ADVENTURE_GET_STARTBONUS_ADVENTURE {
			get { return "api/adventure/get_startbonus_adventure"; }
		}
	
		public static string API_DEBUG_TUTORIAL_RESET {
			get { return "api/debug/tutorial_reset"; }
		}
	
		public static string API_DEBUG_USER_RESET {
			get { return "api/debug/user_reset"; }
		}
	
		public static string API_DOCK_LEAGUE {
			get { return "api/dock/league"; }
		}
	
		public static string API_DOCK_LEAGUE_AUTO_IRDER {
			get { return "api/dock/league_auto_order"; }
		}
	
		public static string API_DOCK_LEAGUE_UNIT {
			get { return "api/dock/league_unit"; }
		}
	
		public static string API_DOCK_MISSION {
			get { return "api/dock/mission"; }
		}
	
		public static string API_DOCK_MISSION_AUTO_ORDER {
			get { return "api/dock/mission_auto_order"; }
		}
	
		public static string API_DOCK_MISSION_UNIT {
			get { return "api/dock/mission_unit"; }
		}
	
		public static string API_DOCK_TOURNAMENT {
			get { return "api/dock/tournament"; }
		}
	
		public static string API_DOCK_TOURNAMENT_AUTO_ORDER {
			get { return "api/dock/tournament_auto_order"; }
		}
	
		public static string API_DOCK_TOURNAMENT_UNIT {
			get { return "api/dock/tournament_unit"; }
		}

        public static string API_DOCK_PARTY {
            get { return "api/dock/party"; }
        }
	
		public static string API_GP_CHECKPAYMENT {
			get { return "api/gp/android/checkPayment"; }
		}
	
		public static string API_GP_ANDROID_GETGPLIST {
			get { return "api/gp/android/getgplist"; }
		}
	
		public static string API_GP_IPHONE_CHECKPAYMENT {
			get { return "api/gp/iphone/checkPayment"; }
		}
	
		public static string API_GP_IPHONE_GETGPLIST {
			get { return "api/gp/iphone/getgplist"; }
		}
	
		public static string API_GP_SETBIRTHDAY {
			get { return "api/gp/setBirthday"; }
		}
	
		public static string API_GREETING_INDEX {
			get { return "api/greeting/index"; }
		}
	
		public static string API_GREETING_SEND {
			get { return "api/greeting/send"; }
		}
	
		public static string API_ITEM_USE_ITEM {
			// Has three placeholders, so args_ needs at least three elements. {1} and {2} are
			// joined with no separator, so args {10, 3, ""} give api/item/use_item/10/3.
			get { return "api/item/use_item/{0}/{1}{2}"; }
		}
	
		public static string API_LOGIN_ANDROID {
			get { return "api/login/android"; }
		}
	
		public static string API_LOGIN_IPHONE {
			get { return "api/login/iphone"; }
		}
	
		public static string API_LOGIN_USERS {
			get { return "api/login/users"; }
		}
	
		public static string API_MIGRATION_EXECUTE {
			get { return "api/migration/execute"; }
		}
	
		public static string API_MISSION_BRIEFING_INDEX {
			get { return "api/mission/briefing/index"; }
		}
	
		public static string API_MISSION_MAIN_BATTLE_LOG {
			get { return "api/mission/main/battle_log"; }
		}
	
		public static string API_MISSION_MAIN_CREATE {
			// Needs four args. Only {0} and {1} are separated by a slash, so args {12, 3, "", ""}
			// yield api/mission/main/create/12/3, and any text in {2} or {3} is appended directly.
			get { return "api/mission/main/create/{0}/{1}{2}{3}"; }
		}
	
		public static string API_MISSION_MAIN_EXECUTE {
			// Args {5} give api/mission/main/execute/5. With args_ null, string.Format receives an
			// empty array and throws FormatException for the {0}.
			get { return "api/mission/main/execute/{0}"; }
		}
	
		public static string API_MISSION_MAIN_INDEX {
			get{ return "api/mission/main/index"; }
		}
	
		public static string API_MISSION_MAIN_RESULT {
			get{ return "api/mission/main/result"; }
		}
	
		public static string API_MISSION_MAIN_RETRY {
			get{ return "api/mission/main/retry"; }
		}
	
		public static string API_MISSION_SKILL_ATTACK_AREA {
			get{ return "api/mission/skill/attack_area"; }
		}
	
		public static string API_MISSION_SKILL_ATTACKABLE_AREA {
			get{ return "api/mission/skill/attackable_area"; }
		}
	
		public static string API_MISSION_TITLE_GIVEUP {
			get{ return "api/mission/title/giveup"; }
		}
	
		public static string API_MISSION_TITLE_INDEX {
			get{ return "api/mission/title/index"; }
		}

		public static string API_EVENT_CHRONICLE_AUTO_ODER {
			get {return "api/event/chronicle/auto_order"; }
		}

		public static string API_EVENT_CHRONICLE_DOCK {
			get {return "api/event/chronicle/dock"; }
		}

		public static string API_EVENT_CHRONICLE_DOCK_UNIT {
			get {return "api/event/chronicle/dock_unit"; }
		}

		public static string API_EVENT_CHRONICLE_INDEX {
			get {return "api/event/chronicle/index"; }
		}

		public static string API_EVENT_CHRONICLE_RENTAL {
			get {return "api/event/chronicle/rental"; }
		}

		public static string API_EVENT_CHRONICLE_RENTAL_UNIT {
			get {return "api/event/chronicle/rental_unit"; }
		}

		/// <summary>
		/// パラメータに "/" が必要なので固定のAPIとしてとりまわせないので
		/// </summary>
		public static string API_EVENT_CHRONICLE_CREATE {
			// Args {3, 7} format to api/event/chronicle/create/3/7/, and the trailing slash is
			// kept.
			get {return "api/event/chronicle/create/{0}/{1}/"; }
		}

		public static string API_EVENT_CHRONICLE_RETRY {
			get {return "api/event/chronicle/retry"; }
		}

		public static string API_EVENT_CHRONICLE_RELEASE {
			get {return "api/event/chronicle/release"; }
		}

		public static string API_EVENT_CHRONICLE_BATTLE {
			get {return "api/event/chronicle/battle_log"; }
		}

		public static string API_EVENT_CHRONICLE_TOP {
			get {return "api/event/chronicle/top"; }
		}

        public static string API_REBUILD_INDEX {
            get { return "api/rebuild/index"; }
        }

        public static string API_REBUILD_START {
            get { return "api/rebuild/start"; }
        }

        public static string API_REBUILD_CHECK {
            get { return "api/rebuild/check"; }
        }

        public static string API_REBUILD_CONSUME {
            get { return "api/rebuild/consume"; }
        }

        public static string API_REBUILD_UNLOCK {
            get { return "api/rebuild/unlock"; }
        }

        public static string API_SNS_TWITTER_SAVE_TWEET{
            get {return "api/sns/twitter/save_tweet";}
        }

        public static string API_SNS_TWITTER_INTERIM_RECORD_TWEET {
            get { return "api/sns/twitter/interim_record_tweet"; }
        }

        public static string API_SNS_TWITTER_CANCEL_RECORD_TWEET {
            get { return "api/sns/twitter/cancel_record_tweet"; }
        }

        public static string API_SNS_TWITTER_RECORD_TWEET {
            get { return "api/sns/twitter/record_tweet"; }
        }

        public static string API_SNS_TWITTER_GET_TWEET_PHRASE {
            get { return "api/sns/twitter/get_tweet_phrase"; }
        }

        public static string API_VIEWER_GET_BACKGROUND {
            get { return "api/viewer/get_background_list";}
        }

		/// <summary>
		/// The tutorial beginner and start paths are defined here but have no binding in
		/// _BindApiDic.
		/// </summary>
		public static string API_TUTORIAL_BEGINNER_CLEAR {
			get { return "api/tutorial/beginner/clear"; }
		}
		
		public static string API_TUTORIAL_BEGINNER_INDEX {
			get { return "api/tutorial/beginner/index"; }
		}
		
		public static string API_TUTORIAL_START_INDEX {
			get { return "api/tutorial/start/index"; }
		}
		
		public static string API_TUTORIAL_LOG_TALK {
			get { return "api/tutorial/start/log_talk"; }
		}
		
		public static string API_TUTORIAL_START_next {
			get { return "api/tutorial/start/next"; }
		}
		
		public static string API_UNIT_AWAKE {
			get { return "api/unit/awake"; }
		}
		
		public static string API_UNIT_CHANGE_LEADER {
			get { return "api/unit/change_leader"; }
		}
		
		public static string API_UNIT_EMBARK {
			get { return "api/unit/embark"; }
		}
		
		public static string API_UNIT_INDEX {
			get { return "api/unit/index"; }
		}
		
		public static string API_UNIT_MIX_MS {
			get { return "api/unit/mix_ms"; }
		}
		
		public static string API_UNIT_MIX_PILOT {
			get { return "api/unit/mix_pilot"; }
		}
		
		public static string API_UNIT_PRIORITY {
			get { return "api/unit/priority"; }
		}
		
		public static string API_UNIT_SELL {
			get { return "api/unit/sell"; }
		}
		
		public static string API_UNIT_SKILL_DELETE {
			get { return "api/unit/skill_delete"; }
		}
		
		public static string API_UNIT_SKILL_DELETE_MS {
			get { return "api/unit/skill_delete_ms"; }
		}
		
		public static string API_UNIT_SKILL_DELETE_PILOT {
			get { return "api/unit/skill_delete_pilot"; }
		}
		
		public static string API_UNIT_TEXT {
			get { return "api/unit/text"; }
		}
		
		public static string API_UNIT_TOURNAMENT_EMBARK {
			get { return "api/unit/tournament_embark"; }
		}
		
		public static string API_UNIT_TOURNAMENT_INDEX {
			get { return "api/unit/tournament_index"; }
		}
	
		public static string API_USER_INDEX {
			get { return "api/user/index";}
		}

		public static string API_USER_CHANGE_NAME {
			get { return "api/user/change_name"; }
		}
		
		public static string API_USER_LIMITED_LOGIN_BONUS {
			get { return "api/user/limited_login_bonus"; }
		}
		
		public static string API_USER_LOGIN_BONUS {
			get { return "api/user/login_bonus"; }
		}
		
		public static string API_USER_PARAM {
			get { return "api/user/param"; }
		}
		
		public static string API_USER_RANDOM_NAME {
			get { return "api/user/random_name"; }
		}

		public static string API_USER_TERM {
			get { return "api/user/term"; }
		}
	
		public static string API_TOURNAMENT_INFO {
			get { return "api/tournament/info"; }
		}
	
		public static string API_TOURNAMENT_BATTLE_LOG {
			get { return "api/tournament/battle_log"; }
		}

		public static string API_NEWS_INDEX {
			// Has one placeholder, filled from args_[0].
			get { return "api/news/index/{0}"; }
		}
	
		#region Tutorial->BeginTutorial
		/// <summary>
		/// Returns the same path as API_USER_RANDOM_NAME, and Api.User.RandomName is bound through
		/// this property, not that one.
		/// </summary>
		public static string API_TUTORIAL_RANDOM_NAME {
			get { return "api/user/random_name"; }
		}
	
		/// <summary>
		/// Returns the same path as API_USER_CHANGE_NAME, and Api.User.ChangeName is bound through
		/// this property.
		/// </summary>
		public static string API_TUTORIAL_CHANGE_NAME {
			get { return "api/user/change_name"; }
		}
	
		public static string API_TUTORIAL_LIMIT_BREAK {
			get { return "api/tutorial/limit_break"; }
		}
	
		public static string API_TUTORIAL_MIXED {
			get { return "api/tutorial/mixed"; }
		}
	
		public static string API_TUTORIAL_MS_GACHA {
			get { return "api/tutorial/ms_gacha"; }
		}
	
		public static string API_TUTORIAL_PILOT_GACHA {
			get { return "api/tutorial/pilot_gacha"; }
		}
	
		public static string API_TUTORIAL_REWARD {
			get { return "api/tutorial/reward"; }
		}
	
		public static string API_TUTORIAL_UNIT_DECISION {
			get { return "api/tutorial/unit_decision"; }
		}
	
		public static string API_TUTORIAL_UNITS {
			get { return "api/tutorial/units"; }
		}
	
		public static string API_TUTORIAL_USER_UNIT {
			get { return "api/tutorial/user_unit"; }
		}
	
		public static string API_TUTORIAL_BATTLE_LOG {
			get { return "api/tutorial/battle"; }
		}
	
		public static string API_TUTORIAL_GET_MATERIALS {
			get { return "api/tutorial/get_materials"; }
		}
		#endregion

        #region StartBonus
        public static string API_STARTBONUS_INDEX {
            get { return "api/start_bonus/index"; }
        }

        public static string API_STARTBONUS_FINISH {
            get { return "api/start_bonus/finish"; }
        }

        public static string API_STARTBONUS_SENDPRESENT {
            get { return "api/start_bonus/send_present"; }
        }
        #endregion

		public static string API_USER_DATA_MIGRATION_CAPTCHA {
			get { return "api/user_data_migration_api/captcha"; }
		}
		
		public static string API_USER_DATA_MIGRATION_INPUT_PASS {
			get { return "api/user_data_migration_api/input_pass"; }
		}
		
		public static string API_USER_DATA_MIGRATION {
			get { return "api/user_data_migration_api/migration"; }
		}
		
		public static string API_USER_DATA_MIGRATION_MIGRATION_CONFIRM {
			get { return "api/user_data_migration_api/migration_confirm"; }
		}
		
		public static string API_USER_DATA_MIGRATION_PUBLISH {
			get { return "api/user_data_migration_api/publish"; }
		}

		public static string API_ACCOUNT_CONSTRATIONT {
			get {  return "api/user/account_constraint"; }
		}

		public static string API_CONTEST_CANCEL_RECORD_CONTEST { 
			get { return "api/viewer_contest/cancel_record_contest"; }
		}

		public static string API_CONTEST_CANCEL_RECORD_CONTEST_TWITTER { 
			get { return "api/viewer_contest/cancel_record_contest_twitter"; }
		}
		
		public static string API_CONTEST_CANCEL_RECORD_TWITTER { 
			get { return "api/viewer_contest/cancel_record_twitter"; }
		}

		public static string API_CONTEST_GET_TWEET_PHRASE {
			get { return "api/viewer_contest/get_tweet_phrase"; }
		}

		public static string API_CONTEST_INTERIM_RECORD_CONTEST_TWITTER {
			get { return "api/viewer_contest/interim_record_contest_twitter";}
		}

		public static string API_CONTEST_INTERIM_RECORD_TWITTER {
			get { return "api/viewer_contest/interim_record_twitter"; }
		}

		public static string API_CONTEST_RECORD_CONTEST{
			get { return "api/viewer_contest/record_contest";}
		}

		public static string API_CONTEST_RECORD_CONTEST_TWITTER {
			get { return "api/viewer_contest/record_contest_twitter";}
		}

		public static string API_CONTEST_RECORD_TWITTER {
			get { return "api/viewer_contest/record_twitter";}
		}
		
		public static string API_TRAINING_ITEMLIST {
			get { return "api/unit/LimitBreakItemList"; }
		}

		public static string API_TRAINING_UNIT {
			get { return "api/unit/useLimitBreakItem"; }
		}

		public static string API_REMODELING_ITEMLIST {
			get { return "api/unit/remodelingPartsList"; }
		}

		public static string API_REMODELING_USE {
			get { return "api/unit/useRemodelingParts"; }
		}
		
		public static string API_REMODELING_DELETE {
			get { return "api/unit/deleteRemodelingParts"; }
		}

        public static string API_DOMINATE_MAP {
            get { return "api/dominate/map" ;}
        }

        public static string API_DOMINATE_MAP_RESET {
            get { return "api/dominate/map_reset"; }
        }
		#endregion
	
		protected static ResponseEvent _ResponseEventAll = new ResponseEvent();
		/// <summary>
		/// Holds one ResponseEvent per request type, created lazily by the Add listener methods.
		/// StartRequest reads it with the indexer, which throws if no entry was ever created for T.
		/// </summary>
		protected static Dictionary<Type,ResponseEvent> _ResponseEvent = new Dictionary<Type, ResponseEvent>();
	
		/// <summary>
		/// Holds the last accepted response for each type. StartRequest inserts a null placeholder
		/// on the first call for a type and replaces it only when a reply passes the error check.
		/// </summary>
		protected static Dictionary<Type ,ResponseBase> _ResponseDic = new Dictionary<Type, ResponseBase>();
		
		/// <summary>
		/// Adds to all response listeners.
		/// </summary>
		public static void AddToAllResponseListeners(UnityAction<ResponseBase> action_){
			// Walks only the bound types and creates any missing events. A type that was
			// registered through AddResponseListener but is not bound is left untouched.
			var keys = _BindApiDic.Keys;
			foreach(var type in keys){
				if(!_ResponseEvent.ContainsKey(type)){
					_ResponseEvent.Add(type, new ResponseEvent());
				}
				_ResponseEvent[type].AddListener(action_);
			}
		}
	
		public static void RemoveFromAllResponseListeners(UnityAction<ResponseBase> action_){
			var keys = _BindApiDic.Keys;
			foreach(var type in keys){
				// A type with no event yet is skipped here, not created.
				if(_ResponseEvent.ContainsKey(type)){
					_ResponseEvent[type].RemoveListener(action_);
				}
			}
		}
	
		/// <summary>
		/// Accepts any T, bound or not, but only a bound T can produce responses through
		/// StartRequest.
		/// </summary>
		public static void AddResponseListener<T>(UnityAction<ResponseBase> action_){
			var type = typeof(T);
			if(!_ResponseEvent.ContainsKey(type)){
				_ResponseEvent.Add(type, new ResponseEvent());
			}
			_ResponseEvent[type].AddListener(action_);
		}
		
		public static void RemoveResponseListener<T>(UnityAction<ResponseBase> action_){
			var type = typeof(T);
			if(_ResponseEvent.ContainsKey(type)){
				_ResponseEvent[type].RemoveListener(action_);
			}
		}
	
		public static T GetResponse<T>() where T: ResponseBase{
			// Returns null in three cases: T was never requested, its placeholder is still null
			// after an error or while a request is pending, or the stored object is not a T.
			if(_ResponseDic.ContainsKey(typeof(T))){
				return _ResponseDic[typeof(T)] as T;
			}
			return null;
		}
	
		public static void SetResponse<T>(T model_) where T: ResponseBase{
			var type = typeof(T);
			// Remove followed by Add overwrites any existing entry. The key is the static type T,
			// so SetResponse<ResponseBase>(x) stores x under ResponseBase, not under x's runtime
			// type.
			_ResponseDic.Remove(type);
			_ResponseDic.Add(type,model_);
		}
	
		public static Coroutine GetUnitIndex() {
			ServerRequestJson request;
			// Builds the URL directly from API_UNIT_INDEX instead of going through the type table,
			// and shows no loading overlay.
			request = (ServerRequestJson)ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/" + API_UNIT_INDEX, ResponseType.Text, 0, 30f, true);
			request.SuccessRequestEvent += delegate(ServerRequestJson req, System.Collections.IDictionary jsonResponse) {
				// A fresh DockResponse replaces the previous one before parsing, so readers see
				// only the error part until SetData runs for a zero code.
				DockResponseManager.m_response = new DockResponse();
				DockResponseManager.m_response.error = new Error();
				IDictionary error = jsonResponse["error"] as IDictionary;
				// This unboxing cast succeeds only if the parsed value is a boxed long. Any other
				// numeric type stored there throws InvalidCastException.
				DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
				DockResponseManager.m_response.error.error_message = (string)error["error_message"];
				// Only a zero code loads the unit data and clears needToGetUnitsData. On any other
				// code the flag stays set and m_response keeps only the error.
				if(DockResponseManager.m_response.error.error_code == 0)
				{
					DockResponseManager.SetData(jsonResponse);
					DockResponseManager.needToGetUnitsData=false;
				}
			};
			// Failure and timeout are only logged, and m_response and needToGetUnitsData keep
			// whatever they held before.
			request.FailRequestEvent += delegate(FenvaTo.ServerRequest.IServerRequest loginRequest, string reason) {
				var error = "GetUnitIndex:FailRequestEvent: " + loginRequest.url;
				Debug.LogError (error);
			};
			request.TimeoutEvent += delegate (FenvaTo.ServerRequest.IServerRequest loginRequest) {
				var timeouterror = "GetUnitIndex:TimeoutEvent: " + loginRequest.url;
				Debug.LogWarning(timeouterror);
			};
			// Passing null means no form body is posted. The returned Coroutine lets a caller
			// yield until the request coroutine ends.
			return Instance.StartCoroutine(request.Request(null));
		}
		
		/// <summary>
		/// Sends the request bound to T and returns its coroutine. Results reach callers only
		/// through the listeners registered for T and through GetResponse&lt;T&gt;. obj_ becomes
		/// the JSON input field, args_ fills the URL placeholders, and suppressErrors_ lists error
		/// codes that are handled like success.
		/// </summary>
		public static Coroutine StartRequest<T> (
			object obj_ = null ,
			object[] args_ = null ,
			bool showLoading_ = true,
			bool isLoadingBackgroundVisible_ = true,
			bool forceError = false,
			bool showTimeout = true,
			int[] suppressErrors_=null,
			bool _unescape = false
		) {

			isUnescape = _unescape;

			var type = typeof(T);
			// 特定IDのエラーをスルーする場合に設定。
			suppressErrors_ = suppressErrors_?? new int[0];
			// Throws KeyNotFoundException here if T has no entry in _BindApiDic.
			if(!_ApiUrlDic.ContainsKey(type)){
				_ApiUrlDic.Add(type,string.Format("{0}/{1}",GameConfig.ServerDomain,_BindApiDic[type]));
			}
	
			// Adds a placeholder so that GetResponse<T> finds the key. It stays null until a reply
			// without an unsuppressed error arrives.
			if(!_ResponseDic.ContainsKey(type)){
				_ResponseDic.Add(type,null);
			}
	
			// The cached URL is formatted with args_ on every call, so API_NEWS_INDEX with args
			// {2} becomes <domain>/api/news/index/2. Too few args throw FormatException here,
			// before any handler is attached or the overlay is shown.
			ServerRequestJson request_;
			request_ = (ServerRequestJson)ServerRequest.NewJsonRequest(
				string.Format(_ApiUrlDic[type],args_?? new object[0]), ResponseType.Text, 0, 30f, false);
	
			request_.SuccessRequestEvent += (ServerRequestJson request, System.Collections.IDictionary responseDictionary) =>
			{
				// The overlay is dismissed as soon as the raw text arrives and before decoding, so
				// any error window below appears without it.
				SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();

				try
				{
					ResponseBase response = null;
		
					// This callback receives the decoded T. It reads response.error and its
					// error_code without a null check, so the decoded object must carry an error
					// block.
					UnityAction<T> a =  delegate(T arg0) {
						response = arg0 as ResponseBase;
		
						var error = response.error;

						// An empty or null nonce leaves the previous value in place.
						if (!string.IsNullOrEmpty(response.nonce)) {
							Nonce = response.nonce;
						}

						// The window is shown when forceError is set or the code is nonzero,
						// unless the code is listed in suppressErrors_. With suppressErrors_ {5},
						// a reply with code 5 falls through and is stored and dispatched like a
						// success.
						if( forceError || error.error_code != 0 ){
							// suppressErrors_に含まれていないエラーならエラー表示
							if(Array.IndexOf(suppressErrors_,error.error_code)==-1){
								// The decoded error fields are overwritten in place, so listeners
								// invoked from the window receive the altered 404 error.
								if( forceError ){
									// デバッグ用 エラー強制発生
									error.error_code = 404;
									error.error_message = "forceError = true";
									error.error_title = "Test Error";
									SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
								}
								// エラーウィンドウを表示
								SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(error.error_code,error.error_title,error.error_message,delegate() {
									// Listeners are invoked from the window's callback rather than
									// immediately. _ResponseDic is not updated on this path, so
									// GetResponse<T> keeps its previous value.
									_ResponseEvent[type].Invoke(response);
								});
								// Returning here skips storing the response and the direct
								// invocation below.
								return;
							}
						}

						// 正常の場合はレスポンスイベントを発火させる。
						_ResponseDic[type] = response;
						// An exception thrown by any listener is logged instead of propagating
						// into the decode coroutine, and the stored response stays in place.
						try{
							_ResponseEvent[type].Invoke(response);
						}catch(Exception e){
							UnityEngine.Debug.LogError(e);
						}
					};
		
					// Decoding runs in a coroutine started on this manager, so the callback above
					// fires after this handler has already returned.
					ThreadNinjaMonoBehaviourExtensions.StartCoroutineAsync(
						SingletonMonoBehaviour<ApiManager>.instance ,
						Api.Utils.DecodeJsonAsync<T>(
							request.RawResponse,
							a));
				} 
				catch (JsonException e) 
				{
					// On these exceptions the handler only forces the overlay off and logs. No
					// listener is invoked, so anything waiting on T's event receives nothing.
					SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
					Debug.LogError (e);
				}
				catch (Exception e)
				{
					SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
					Debug.LogError (e);
				} 
			};
	
			request_.FailRequestEvent += (FenvaTo.ServerRequest.IServerRequest request, string reason) =>
			{
				// Failures and timeouts also invoke no listener. They only log and force the
				// loading overlay off, and _ResponseDic keeps its earlier value.
				string errorText = "StartRequest:FailRequestEvent: " + request.url + " reason: " + reason;
				Debug.LogWarning(errorText);
				SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
			};
	
			request_.TimeoutEvent += (FenvaTo.ServerRequest.IServerRequest request) =>
			{
				string timeouterror = "StartRequest:TimeoutEvent: " + request.url ;
				Debug.LogWarning(timeouterror);
				SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
			};
	
			WWWForm form = null;
	
			// A null body becomes an empty dictionary, which serializes to {}.
			if( obj_ == null ) {
				obj_ = new Dictionary<string, object>();
			}
			form = new WWWForm();
			string inputText = Json.Serialize(obj_);
			
			// post_nonce is left out entirely until some decoded response has supplied a nonce.
			if (!string.IsNullOrEmpty (Nonce)) {
				form.AddField ("post_nonce", Nonce == null ? string.Empty : Nonce);
			}
			// The whole body travels as one JSON string in the input form field.
			form.AddField("input", inputText);
	
			if( showLoading_ == true ) {
				// showTimeout chooses 60 or -1 as the overlay's last argument, and
				// isLoadingBackgroundVisible_ is passed through unchanged.
				SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, isLoadingBackgroundVisible_ , showTimeout ? 60 : -1 );
			}

			// The same list of codes is also handed to the request object itself.
			request_.SuppressError(suppressErrors_);
	
			// All handlers are attached before the coroutine starts, so the request cannot raise
			// an event before its handler exists.
			return Instance.StartCoroutine(request_.Request(form));
		}
	}
}
