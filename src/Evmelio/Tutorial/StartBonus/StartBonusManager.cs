/*
 * Drives the start-bonus screen. A single live instance, set in Awake and cleared in OnDestroy,
 * backs the static helpers that other start-bonus parts call for dialogue, popups and reward
 * animations. Talk text arrives through StartbonusDataResponse into a static cache, which
 * GetStartbonusStateTalkData filters, sorts and personalises. Upper-bar data is stored by
 * InitializeUpBar and used later by HideRoot.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Adventure;
using Evmelio.Api.StartBonus;
using Evmelio.Api.Common;
using FenvaTo.ServerRequest;
using FenvaTo;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusManager : StateHandler
	{
		public const string PREFS_FIRST_TIME = "StartBonusEnteredFirstTime";

		/// <summary>
		/// Static cache shared by all instances; StartbonusDataResponse refills it and
		/// GetStartbonusStateTalkData reads it.
		/// </summary>
		static List<TalkData> startbonusTalkDataList = new List<TalkData>();

//Scene Object Resources
		[SerializeField]
		private CanvasGroup RootCanvasGroup;
		[SerializeField]
		private StartBonusPanelDescription PanelDescription;
		[SerializeField]
		private StartBonusRewardDetails rewardDetail;
		[SerializeField]
		private StartBonusRewardAnimation RewardAnimation;
		[SerializeField]
		private TalkController TalkController;
		[SerializeField]
		private UICamera[] NGUICamera;
		private GameObject UpperBar;

		/// <summary>
		/// Set by either InitializeUpBar overload; HideRoot passes it to the upper bar it creates.
		/// </summary>
		private IDictionary UpperBarJsonData;
		private IList NoticeJsonData;

		/// <summary>
		/// STATE_010 is the entry state set in Awake; OnClickedBack leaves the scene from it and
		/// returns to it from 20 or 30.
		/// </summary>
		public enum STATE
		{
			NONE,
			STATE_010 = 10,
			STATE_020 = 20,
			STATE_030 = 30,
		}

		public static List<Evmelio.Api.StartBonus.StartBonus> allRewardsList;
		public static List<Complete> completeReward;

		/// <summary>
		/// Reset to null in OnDestroy; every static helper that goes through Instance throws a
		/// NullReferenceException while it is null.
		/// </summary>
		private static StartBonusManager _instance = null;

		public static int HACK = 0;

#region Property
		public static StartBonusManager Instance
		{
			get
			{
				return _instance;
			}
		}
#endregion
#region Event handler
		/// <summary>
		/// One-shot handler: it unregisters itself, and it clears the cache before checking the
		/// response. The error branch runs only when the code is nonzero and a message is present;
		/// a nonzero code with an empty message still adds any data.
		/// </summary>
		public static void StartbonusDataResponse(ResponseBase response_)
		{
			startbonusTalkDataList.Clear();

			ApiManager.RemoveResponseListener<GetStartbonusAdventure>(StartbonusDataResponse);

			GetStartbonusAdventure res = response_ as GetStartbonusAdventure;

			if (0 != res.error.error_code && !string.IsNullOrEmpty(res.error.error_message))
			{
			}
			else
			{
				if (res.startbonus_adventure_data != null)
				{
					startbonusTalkDataList.AddRange (res.startbonus_adventure_data);
				}
			}
		}
#endregion
		/// <summary>
		/// Only the first state_id element is matched. The placeholder is replaced inside the
		/// cached TalkData objects, so once an entry has been returned, a later call with another
		/// username keeps the first name.
		/// </summary>
		static public List<TalkData> GetStartbonusStateTalkData(int state, string username = "") 
		{
			List<TalkData> ret = new List<TalkData>();

			foreach (TalkData i in startbonusTalkDataList)
			{
				if (i.state_id[0] == state)
				{
					i.text = ReplaceAdventureText(i.text, username);
					ret.Add(i);
				}
			}

			//chappter順にソート
			ret.Sort ( delegate (TalkData a,TalkData b) {
				return a.adventure_id - b.adventure_id;
			}
			);

			return ret;
		}

		// 台詞置換
		static public string ReplaceAdventureText(string sdventureText, string username = "")
		{
			// Every _username_ is replaced; an empty username just removes it, so "Hi _username_!"
			// becomes "Hi !".
			StringBuilder sb = new StringBuilder(sdventureText);
			sb.Replace("_username_", username);
			return sb.ToString();
		}

		static public string[] GetStartbonusStateString(int state)
		{
			List<TalkData> raw = GetStartbonusStateTalkData(state);
			string[] ret = new string[raw.Count];
			for (int i = 0; i < raw.Count; ++i)
			{
				ret[i] = raw[i].text;
			}

			return ret;
		}

		private void FinishStartBonus()
		{
		}

		protected override void Awake ()
		{
			// 初期ステート
			this._lastState = (int)StartBonusManager.STATE.NONE;

			// 生成時のステート
			this._newState = (int)StartBonusManager.STATE.STATE_010;

			// 現在のステートID
			this._currentState = (int)StartBonusManager.STATE.STATE_010;

			// ローカル変数初期化
			this.EnumStates = System.Enum.GetValues(typeof(StartBonusManager.STATE));

			//Initialize loading
			if (!LoadingManager.Instance.IsLoading)
				LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab");

			SoundManager.Instance.LoadAndPlayBGM(
				SoundDiv.BGM_MYPAGE.GetSoundName(),
				AudioClipLoader.Instance);

			// Assigned before base.Awake so code reached from it can already use Instance.
			_instance = this;

			base.Awake();

		}

		protected override void OnDestroy()
		{
			_instance = null;

			base.OnDestroy();
		}

		/// <summary>
		/// Every case plays the click sound; states other than 10, 20 and 30 do nothing else.
		/// </summary>
		public void OnClickedBack()
		{
			switch (_currentState)
			{
			case (int)StartBonusManager.STATE.STATE_010:
				LoadTarget("unity:HomeScene");
				break;
			case (int)StartBonusManager.STATE.STATE_020:
			case (int)StartBonusManager.STATE.STATE_030:
				ChangeState((int)StartBonusManager.STATE.STATE_010);
				break;
			default:
				break;
			}

			PlaySFXClicked();
		}

		public static void OpenDialogue (string name, string[] dialogue, UnityAction endCallback, UnityAction inbetweenCallback = null, GameObject Image = null)
		{
			Instance.TalkController.Initialize (name, dialogue, endCallback, inbetweenCallback, Image);
		}

		public static void HideAllDialogue ()
		{
			Instance.TalkController.Hide ();
		}

		/// <summary>
		/// MISSION_TYPE is set before Init, so a later FinishMission on the panel sends this type.
		/// </summary>
		public static void ShowRewardDescription(string title, string description, string mission_text, string url, List<Bonus> bonuses, UnityAction<string> OnGotoMission, STARTBONUS_TYPES type)
		{
			Instance.PanelDescription.MISSION_TYPE = type;
			Instance.PanelDescription.Init(title, description, mission_text, url, bonuses, OnGotoMission);
		}

		public static void ShowRewardDetails (string _name, string _description, Sprite sprite)
		{
			Instance.rewardDetail.Init (_name, _description, sprite);
		}

		public static void ShowBasicRewardAnimation (UnityAction OnFinishAnimation)
		{
			Instance.RewardAnimation.PlayBasicRewardAnimation (OnFinishAnimation);
		}

		public static void ShowCompletedAllRewardAnimation (UnityAction OnFinishAnimation)
		{
			Instance.RewardAnimation.PlayCompletedAllRewardAnimation (OnFinishAnimation);
		}

		/// <summary>
		/// Unlike SetVisible, it leaves alpha unchanged.
		/// </summary>
		public void SetTouchActive(bool value)
		{
			this.RootCanvasGroup.blocksRaycasts = value;
			this.RootCanvasGroup.interactable = value;
		}

		public static void SaveFirstTime(int value)
		{
			PlayerPrefs.SetInt(PREFS_FIRST_TIME, value);
		}

		/// <summary>
		/// Returns 0 when nothing was saved or after ResetFirstTime.
		/// </summary>
		public static int GetFirstTime()
		{
			return PlayerPrefs.GetInt(PREFS_FIRST_TIME, 0);
		}

		public void ResetFirstTime()
		{
			PlayerPrefs.DeleteKey(PREFS_FIRST_TIME);
		}

		public void ShowRoot()
		{
			SetVisible(true);
		}

		/// <summary>
		/// The upper bar is built only on this instance's first call and filled from
		/// UpperBarJsonData, so an InitializeUpBar overload should have run first.
		/// </summary>
		public void HideRoot()
		{
			SetVisible(false);
			
			if (UpperBar == null)
			{
				UpperBar = Instantiate(Resources.Load("Prefabs/Common/UpperBarRoot")) as GameObject;
				UpperBar.transform.Find("NoticeMessage").gameObject.SetActive(true);
				UpperBarJSON script = UpperBar.GetComponentInChildren<UpperBarJSON>();
				script.SetDataFromJson(UpperBarJsonData);
			}
		}

		/// <summary>
		/// A null argument keeps the previously stored value.
		/// </summary>
		public static void InitializeUpBar(IDictionary user, IList notices)
		{
			if (user != null)
			{
				Instance.UpperBarJsonData = (IDictionary)user;
			}

			if(notices != null)
			{
				Instance.NoticeJsonData = (IList)notices;
			}
		}

		/// <summary>
		/// OnFinishedCallback runs only after a successful response has stored the user and notice
		/// data, and missing entries become null through the as casts. On failure the loading
		/// overlay is dismissed, and confirming the error returns to the home scene.
		/// </summary>
		public static void InitializeUpBar(UnityAction OnFinishedCallback)
		{
			// initalize ui data
			ServerRequestJson homeReq = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/user/index");

			homeReq.SuccessRequestEvent +=
				(ServerRequestJson req, IDictionary jsonResponse) =>
			{
				OverallData.Instance.SetData(jsonResponse);
				Instance.UpperBarJsonData = jsonResponse["user"] as IDictionary;
				Instance.NoticeJsonData = jsonResponse["notices"] as IList;
				OnFinishedCallback();
			};

			homeReq.FailRequestEvent +=
				(IServerRequest req, string reason) =>
			{
				// Dismiss loading
				LoadingManager.Instance.Dismiss();
				ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, string.Empty, reason, () =>
				                                {
					LoadTarget("unity:HomeScene");
				});
			};

			homeReq.SuppressError(new int[] { 303, 101 });
			// The coroutine runs on Instance, so destroying the manager stops the request.
			Instance.StartCoroutine(homeReq.Request());
		}

		public static void EnableNGUIInput(bool state)
		{
			for (int i = 0; i < Instance.NGUICamera.Length; i++) 
			{
				Instance.NGUICamera[i].enabled = state;
			}
		}

		public void SetVisible(bool value)
		{
			this.RootCanvasGroup.alpha = value ? 1.0f : 0.0f;
			this.RootCanvasGroup.blocksRaycasts = value;
			this.RootCanvasGroup.interactable = value;
		}

		public static void PlaySFXClicked()
		{
			SoundManager.Instance.LoadAndPlayUISE(
				SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(),
				AudioClipLoader.Instance);
		}

		public static void LoadTarget(string path)
		{
			Instance.FinishStartBonus();
			LoadTargetControl.LoadTarget(path);
		}

		/// <summary>
		/// True while either popup has nonzero alpha; both popups call this from SetVisible. For
		/// example, closing the description while the details popup stays open keeps NGUI input
		/// off.
		/// </summary>
		public static bool CheckPopDialog()
		{
			if (Instance.PanelDescription.GetComponent<CanvasGroup> ().alpha != 0.0f
				|| Instance.rewardDetail.GetComponent<CanvasGroup> ().alpha != 0.0f)
			{
				return true;
			}
			return false;
		}
	}
}
