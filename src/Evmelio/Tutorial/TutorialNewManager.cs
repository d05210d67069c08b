/*
 * Runs the new-player tutorial flow as a scene singleton built on StateHandler. Its static helpers
 * route calls to the shutter, talk, dock, popup, arrow and blackout objects wired in the
 * Inspector. It also pulls per-state dialogue text out of a shared talk list, and it stages the
 * mix animation and mix result scenes, building the MixResultResponse dictionary they read. It
 * starts and unloads the additive tutorial battle scene and then moves to the next state. Each
 * static helper dereferences Instance, so it only works between OnEnable and OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.Common;
using Evmelio.Api;

using FenvaTo.ServerRequest;
using Evmelio.Api.Adventure;


namespace Evmelio.Tutorial
{
	public class TutorialNewManager : StateHandler
	{
		/// <summary>
		/// PlayerPrefs key shared by SaveUnitID, GetSavedUnitID and ResetUnitID. It is the only
		/// value here that outlives the scene.
		/// </summary>
		public const string PREFS_UNIT_ID = "TutorialNewManagerUnitId";
		[SerializeField]
		private TutorialShutterTrigger Shutter;
		[SerializeField]
		private TalkController TalkController;
		[SerializeField]
		private TalkFlowController TalkFlow;
		[SerializeField]
		private TutorialNGUIDockController FakeDockController;
		[SerializeField]
		private TutorialInfoPopup InfoPopup;
		[SerializeField]
		private TutorialDialog popUpDialog;

		/// <summary>
		/// Stored by LoadMixAnimationManager and run later by CallOnFinishedDockTutorial.
		/// </summary>
		[SerializeField]
		private UnityEngine.Events.UnityAction OnFinishedDockTutorial;

		/// <summary>
		/// Set together with UserUnitIdData by SetUnitData, so the two always describe the same
		/// unit.
		/// </summary>
		private Evmelio.Api.Common.Unit UnitData;
		private long UserUnitIdData;
		private string userName = string.Empty;
		[SerializeField] BlackoutScreen blackoutScreen;
		[SerializeField] ArrowObject arrowObject;
		/// <summary>
		/// The arrow currently on screen. ArrowPop destroys it before making a new one, so at most
		/// one exists.
		/// </summary>
		ArrowObject createArrow;
		/// <summary>
		/// Created on first use by either blackout helper and reused after that.
		/// </summary>
		BlackoutScreen createScreen;
		[SerializeField] TutorialState100Controller limitBreakController;
		[SerializeField] TutorialState070Controller reinforcementController;
		//強化中継しか使っていないところ
		public static IDictionary MixResultResponse = null;
		/// <summary>
		/// Pool of every tutorial talk line. The GetTutorialStateTalkData overloads filter it by
		/// state_id.
		/// </summary>
		public static List<Evmelio.Api.Adventure.TalkData> tutorialTalkDataList = new List<Evmelio.Api.Adventure.TalkData>();
		private List<Evmelio.Api.Common.TutorialGachaGetUnit> getGachaUnitsData = new List<Evmelio.Api.Common.TutorialGachaGetUnit>();

		/// <summary>
		/// The named aliases at the end reuse the numbered values, so FIRST_BATTLE equals
		/// STATE_030. ParseNextState accepts either name.
		/// </summary>
		public enum STATE
		{
			NONE = 0,
			STATE_010 = 10, //プロローグ
			STATE_020 = 20, //バトル説明
			STATE_030 = 30, //バトルチュートリアルハロ⇒ユニット獲得
			STATE_040 = 40, //ハロ始動⇒ミッションクリア
			STATE_050 = 50, //アセンブル欄説明⇒ガンダム搭乗
			STATE_060 = 60, //ガチャ
			STATE_070 = 70, //強化（強化中継）
			STATE_080 = 80, //強化結果
			STATE_090 = 90, //改修
			STATE_100 = 100, //改修結果（強化中継を流用）
			STATE_110 = 110, //他キャラ獲得説明
			STATE_120 = 120, //他キャラ売却
			STATE_125 = 125,
			STATE_130 = 130, //ショップ購入
			STATE_140 = 140, //ハロ始動説明
			STATE_150 = 150, //ハロ始動説明（30-040-150-200に飛ぶ処理）
			STATE_160 = 160, //マップ選択
			STATE_170 = 170, //歓迎CP クエスト
			STATE_175 = 175,
			STATE_180 = 180, //チュートリアル終了CP
			STATE_190 = 190, //チュートリアルのガチャ報酬を入手したので合成
			STATE_FINISH = 999, //チュートリアル終了
			HARO_ENTRANCE = STATE_010,
			FIRST_BATTLE_INTRODUCTION = STATE_020,
			FIRST_BATTLE = STATE_030,
			DUMMY = STATE_040,
			LIMITBREAK_ENTRANCE = STATE_050,
			LIMITBREAK_MIXED = STATE_060,
			LIMITBREAK_LOSEUP = STATE_070,
			LIMITBREAK_EVOLVED = STATE_080,
			LIMITBREAK_COMPLETE = STATE_090,
			LIMITBREAK_FINISHED = STATE_100,
		}

		/// <summary>
		/// Matches entries whose whole state_id array equals the argument, so {30, 1} does not
		/// match {30}. A null argument gives an empty list.
		/// </summary>
		private static List<Evmelio.Api.Adventure.TalkData> GetTutorialStateTalkData(int[] state, string username = "")
		{
			List<Evmelio.Api.Adventure.TalkData> talkdata = new List<Evmelio.Api.Adventure.TalkData>();
			if(state == null)
				return talkdata;

			foreach (var item in tutorialTalkDataList)
			{
				if (state.SequenceEqual(item.state_id))
				{
					// The substituted text is written back into the shared entry, so later lookups
					// see the name already filled in.
					item.text = ReplaceTutorialText(item.text, username);
					talkdata.Add(item);
				}
			}

			// Sorts by adventure_id in ascending order. For ids 12 and 7, the delegate returns 5,
			// so 7 comes first.
			talkdata.Sort(delegate (Evmelio.Api.Adventure.TalkData a, Evmelio.Api.Adventure.TalkData b)
			{
				return a.adventure_id - b.adventure_id;
			});

			return talkdata;
		}

		/// <summary>
		/// Matches only on the first element of state_id. State 30 therefore picks up both {30, 1}
		/// and {30, 2}.
		/// </summary>
		private static List<Evmelio.Api.Adventure.TalkData> GetTutorialStateTalkData(int state, string username = "")
		{
			List<Evmelio.Api.Adventure.TalkData> talkdata = new List<Evmelio.Api.Adventure.TalkData>();
			foreach (var item in tutorialTalkDataList)
			{
				if (item.state_id[0] == state)
				{
					item.text = ReplaceTutorialText(item.text, username);
					talkdata.Add(item);
				}
			}

			// sort list based on adventure id
			talkdata.Sort(delegate (Evmelio.Api.Adventure.TalkData a, Evmelio.Api.Adventure.TalkData b)
			{
				return a.adventure_id - b.adventure_id;
			});

			return talkdata;

		}

		private static string ReplaceTutorialText(string sdventureText, string username = "")
		{
			// Replaces every "_username_" token. With an empty username, the token is simply
			// removed.
			StringBuilder sb = new StringBuilder(sdventureText);
			sb.Replace("_username_", username);
			return sb.ToString();
		}

		/// <summary>
		/// Gives just the texts, in the adventure_id order set by GetTutorialStateTalkData.
		/// </summary>
		public static string[] GetTutorialStateString(int state, string username = "")
		{
			List<Evmelio.Api.Adventure.TalkData> talkdata = TutorialNewManager.GetTutorialStateTalkData(state, username);
			string[] dialogs = new string[talkdata.Count];
			for (int i = 0; i < talkdata.Count; i++)
			{
				dialogs[i] = talkdata[i].text;
			}
			return dialogs;
		}

		public static string[] GetTutorialStateString(int[] state, string username = "")
		{
			List<Evmelio.Api.Adventure.TalkData> talkdata = TutorialNewManager.GetTutorialStateTalkData(state, username);
			string[] dialogs = new string[talkdata.Count];
			for (int i = 0; i < talkdata.Count; i++)
			{
				dialogs[i] = talkdata[i].text;
			}
			return dialogs;
		}

		//Singleton setup
		static TutorialNewManager _instance = null;
		/// <summary>
		/// Null until OnEnable runs and again after OnDestroy.
		/// </summary>
		static public TutorialNewManager Instance
		{
			get
			{
				return _instance;
			}
		}

		//Initializing
		void OnEnable()
		{
			// Assigned here rather than in Awake, so re-enabling the object makes it the singleton
			// again.
			_instance = this;
			SingletonMonoBehaviour<AudioClipLoader>.Instance.PreLoadTutorialAudioClips(null);
			_lastState = (int)STATE.NONE;
			// Both the new and current state start at STATE_010, and the last state starts at
			// NONE.
			_newState = (int)STATE.STATE_010;
			_currentState = (int)STATE.STATE_010;
			EnumStates = Enum.GetValues(typeof(STATE));
			MixResultResponse = null;
			// The loading overlay stays up with a 60-second timeout until a ShutterOpen dismisses
			// it.
			SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
		}

		override protected void Awake()
		{
			base.Awake();
		}

		override protected void OnDestroy()
		{
			_instance = null;
			base.OnDestroy();
		}

		//Use this for initialization
		override protected void Start()
		{
			base.Start();
		}

		void Update()
		{
		}


		static public void ShowInfoPopup(string msg, UnityEngine.Events.UnityAction callback = null)
		{
			Instance.InfoPopup.Init(msg, callback);
		}

		static public void OpenTalkFlow(string name, GameObject[] listImages, string[] dialogues, UnityEngine.Events.UnityAction endCallback)
		{
			Instance.TalkFlow.OpenTalkFlow(name, listImages, dialogues, endCallback, Instance.TalkController);
		}

		static public void OpenDialogue(string name, string[] dialogue, UnityEngine.Events.UnityAction endCallback, UnityEngine.Events.UnityAction inbetweenCallback = null, GameObject Image = null)
		{
			Instance.TalkController.Initialize(name, dialogue, endCallback, inbetweenCallback, Image);
		}

		static public void HideAllDialogue()
		{
			Instance.TalkController.Hide();
		}

		static public void ShutterOpen(UnityEngine.Events.UnityAction callback = null, float delay = 0f, bool dismissLoading = true)
		{
			if (callback == null)
				Debug.LogWarning("ShutterOpen callback is null");

			// A delay of 0 opens at once. Any other delay runs the same call from a coroutine on
			// the singleton after that many seconds.
			if (delay == 0f)
				Instance.Shutter.ShutterOpen(callback, dismissLoading);
			else
				Instance.StartCoroutine(Instance.DelayedShutter(delay, () =>
				{
					Instance.Shutter.ShutterOpen(callback, dismissLoading);
				}
				));
		}

		static public void ShutterClose(UnityEngine.Events.UnityAction callback = null, float delay = 0f, bool showLoading = true,
			bool showTimeout = true)
		{
			if (callback == null)
				Debug.LogWarning("ShutterClose callback is null");

			// Same delay rule as ShutterOpen.
			if (delay == 0f)
				Instance.Shutter.ShutterClose(callback, showLoading, showTimeout, true);
			else
				Instance.StartCoroutine(Instance.DelayedShutter(delay, () =>
				{
					Instance.Shutter.ShutterClose(callback, showLoading, showTimeout, true);
				}
				));
		}

		static public void SetupDock(Evmelio.Api.Common.Unit unit, string name, string[][] dialogues, Evmelio.Api.Tutorial.Materials Item = null)
		{
			Instance.FakeDockController.Setup(unit, name, dialogues, Item);
		}
		static public void SetupDock(Evmelio.Api.Common.Unit unit, string name, string[][] PopupMessage, string[][] dialogues, Evmelio.Api.Tutorial.Materials Item = null)
		{
			Instance.FakeDockController.Setup(unit, name, PopupMessage, dialogues, Item);

		}

		static public void ShowDock(UnityEngine.Events.UnityAction callback)
		{
			Instance.FakeDockController.Show(callback);
		}


		static public void HideDock()
		{
			Instance.FakeDockController.Hide();
		}

		static public void UnloadMixScenes()
		{
			Instance.StartCoroutine(Instance.DeferredUnloadScene("DockMixResultTutorial"));
		}

		static public void LoadMixResultManager()
		{
			Instance.StartCoroutine(Instance.DeferredUnloadScene("MixAnimationTutorial"));
			SceneManager.LoadScene("DockMixResultTutorial", LoadSceneMode.Additive);
			// The limit-break controller gets the result popup in STATE_100, and the reinforcement
			// controller gets it in every other state.
			if (Instance._newState == (int)STATE.STATE_100)
			{
				Instance.limitBreakController.PopupDialog();
			}
			else
			{
				Instance.reinforcementController.PopupDialog();
			}
		}

		//CPが働かなかった時用のコールバック。とりあえずpublic実装。
		static public void LoadMixAnimationManager(UnityEngine.Events.UnityAction<AsyncOperation> OnSceneLoadedCallback, UnityEngine.Events.UnityAction _OnFinishedDockTutorial, Evmelio.Api.Common.ResponseBase _response, string material_pass, Evmelio.Api.Common.Unit oldUnit = null, long baseUnit = 3067)
		{
			// These statics configure MixAnimationManager before its scene loads. baseUnit
			// defaults to 3067 when not given.
			MixAnimationManager.baseUnitId = baseUnit.ToString();
			MixAnimationManager.materialUnitId = material_pass;
			MixAnimationManager.isValid = true;
			MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_MS;


			//シャッター処理
			AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("MixAnimationTutorial", LoadSceneMode.Additive);
			// With activation held back, the load stops at progress 0.9. The callback receives the
			// operation so it can choose when to activate the scene.
			asyncLoad.allowSceneActivation = false;

			Instance.OnFinishedDockTutorial = _OnFinishedDockTutorial;
			Instance.StartCoroutine(Instance.WaitForOperation(asyncLoad, OnSceneLoadedCallback));

			//Reinforce。第一引数はマージするやつ（ゴミをマージしたらupdate_및max_levelは両方0が返る）
			if (_response.GetType() == typeof(Evmelio.Api.Tutorial.Mixed))
			{
				Evmelio.Api.Tutorial.Mixed _res = _response as Evmelio.Api.Tutorial.Mixed;
				Dictionary<string, object> mixDict = new Dictionary<string, object>();
				// Reflection copies every public instance property of the new unit into a
				// dictionary. The skills entry is then replaced with a List copy of the skills.
				Dictionary<string, object> unitdict = _res.unit[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(prop => prop.Name, prop => prop.GetValue(_res.unit[0], null));
				// oldUnit is dereferenced in both branches, so it must be non-null whenever the
				// response is Mixed or LimitBreak.
				Dictionary<string, object> dict2 = oldUnit.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(prop => prop.Name, prop => prop.GetValue(oldUnit, null));
				if (unitdict.ContainsKey("skills"))
					unitdict.Remove("skills");
				unitdict.Add("skills", _res.unit[0].skills.ToList());
				mixDict.Add("unit", unitdict);
				mixDict.Add("success_rank", 1);//これに1にしていたら0の表示はMixAnimationParamで書いている見栄
				// Both deltas are computed as new minus old. Level 10 against old level 1 gives
				// upper_level 9, and max_level 40 against 20 gives upper_limit 20.
				mixDict.Add("upper_level", _res.unit[0].level - oldUnit.level);
				mixDict.Add("upper_limit", _res.unit[0].max_level - oldUnit.max_level);
				MixResultResponse = mixDict;

				// The pre-mix unit snapshot is kept under "ms_up_unit". FinishTutorial removes
				// this key again.
				SingletonMonoBehaviour<ProvisionalData>.Instance.SetData("ms_up_unit", dict2);
			}

			//1回目の改修（強化は先に行なっていると信じてます）
			else if (_response.GetType() == typeof(Evmelio.Api.Tutorial.LimitBreak))
			{
				Evmelio.Api.Tutorial.LimitBreak _res = _response as Evmelio.Api.Tutorial.LimitBreak;

				Dictionary<string, object> mixDict = new Dictionary<string, object>();
				Dictionary<string, object> dict1 = _res.unit[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(prop => prop.Name, prop => prop.GetValue(_res.unit[0], null));
				Dictionary<string, object> dict2 = oldUnit.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(prop => prop.Name, prop => prop.GetValue(oldUnit, null));
				if (dict1.ContainsKey("skills"))
					dict1.Remove("skills");
				dict1.Add("skills", _res.unit[0].skills.ToList());
				mixDict.Add("unit", dict1);
				mixDict.Add("success_rank", 1);//これに1にしていたら0の表示はMixAnimationParamで書いている見栄
				mixDict.Add("upper_level", _res.unit[0].level - oldUnit.level);
				mixDict.Add("upper_limit", _res.unit[0].max_level - oldUnit.max_level);
				MixResultResponse = mixDict;

				SingletonMonoBehaviour<ProvisionalData>.Instance.SetData("ms_up_unit", dict2);

			}
		}

		/// <summary>
		/// Fails unless LoadMixAnimationManager has stored an action first.
		/// </summary>
		static public void CallOnFinishedDockTutorial()
		{
			Instance.OnFinishedDockTutorial();
		}

		private IEnumerator DeferredUnloadScene(string sceneName)
		{
			// The unload is deferred to the end of the current frame.
			yield return new WaitForEndOfFrame();
			// Released capsule resources
			SceneManager.UnloadScene(sceneName);
		}

		IEnumerator DelayedShutter(float delay, UnityEngine.Events.UnityAction function)
		{
			yield return new WaitForSeconds(delay);
			if (function != null)
				function();
		}

		private IEnumerator WaitForOperation(AsyncOperation op, UnityEngine.Events.UnityAction<AsyncOperation> callback)
		{
			// Polls once per frame until the load reaches 0.9, the point where a load with
			// activation held stops. It then waits one more second before the callback.
			while (op.progress < 0.9f)
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds(1.0f);
			if (callback != null)
				callback(op);
		}

		public static void FinishTutorial()
		{
			// Clears the mix result, the saved unit id and both ProvisionalData unit snapshots
			// before leaving the scene.
			MixResultResponse = null;
			Instance.ResetUnitID();
			SingletonMonoBehaviour<ProvisionalData>.Instance.RemoveData("ms_up_unit");
			SingletonMonoBehaviour<ProvisionalData>.Instance.RemoveData("pr_up_unit");
			FenvaTo.ServerRequest.ServerRequestJson _request = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + "/api/user/index", ResponseType.Text, 0, 30f, true);
			// A "comeback" value of 1 goes to HomeScene and any other stored value goes to
			// StartBonus_ugui. A missing key also goes to HomeScene.
			if (PlayerPrefs.HasKey("comeback"))
			{
				if (PlayerPrefs.GetInt("comeback") == 1)
					LoadTargetControl.LoadTarget("unity:HomeScene", false, true, true);
				else
					LoadTargetControl.LoadTarget("unity:StartBonus_ugui", false, true, true);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:HomeScene", false, true, true);
			}
		}

		//チュートリアル期間中のUnit持ち回り処理用函数
		public static void SetUnitData(Evmelio.Api.Common.Unit _unit)
		{
			Instance.UnitData = _unit;
			Instance.UserUnitIdData = _unit.user_unit_id;
		}
		public static void SetUserName(string _name)
		{
			Instance.userName = _name;
		}
		public static string GetUserName()
		{
			return Instance.userName;
		}
		public static long GetUserUnitData()
		{
			return Instance.UserUnitIdData;
		}
		public static Evmelio.Api.Common.Unit GetUnitData()
		{
			return Instance.UnitData;
		}
		public static void SetGachaGetUnitData(List <Evmelio.Api.Common.TutorialGachaGetUnit> _units)
		{
			Instance.getGachaUnitsData = _units;
		}
		public static List<Evmelio.Api.Common.TutorialGachaGetUnit> GetGachaGetUnitData()
		{
			return Instance.getGachaUnitsData;
		}
		//final save
		public static void SaveUnitID(string unit_id)
		{
			PlayerPrefs.SetString(PREFS_UNIT_ID, unit_id);
		}
		public static string GetSavedUnitID()
		{
			// Returns "0" when no unit id has been saved.
			return PlayerPrefs.GetString(PREFS_UNIT_ID, "0");
		}
		public void ResetUnitID()
		{
			PlayerPrefs.DeleteKey(PREFS_UNIT_ID);
		}
		public static void EnableNGUIInput(bool enable = true, bool interruption = false)
		{
			Instance.FakeDockController.EnableNGUIInput(enable, interruption);
		}
		public static void PlaySFX()
		{
			SoundManager.Instance.LoadAndPlayUISE(
				SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(),
				SingletonMonoBehaviour<AudioClipLoader>.Instance
				);
		}

		public static void PopUpDialogView(string text, System.Action okAction, System.Action noAction = null)
		{
			Instance.popUpDialog.SetDialogInit(text, okAction, noAction);
			Instance.popUpDialog.gameObject.SetActive(true);
		}
		public static void PopUpDialogClose()
		{
			Instance.popUpDialog.gameObject.SetActive(false);
		}

		public static STATE ParseNextState(string next_scene)
		{
			STATE rtn = STATE.NONE;
			if (!string.IsNullOrEmpty(next_scene))
			{
				string[] split_args = next_scene.Split(':');
				// Takes the third colon-separated part as the enum name, so "a:b:STATE_060" gives
				// STATE_060. Fewer than three parts throws, and an empty or null string gives
				// NONE.
				rtn = (STATE)Enum.Parse(typeof(STATE), split_args[2]);
			}
			return rtn;
		}

		//タブレットの広い画面に画面全体を暗くする演出を書きたかったので黒塗りを前面に出すだけの実装。
		public static void BlackoutScreenCreate(GameObject parent = null, Action action = null)
		{
			// Lazily instantiates the blackout prefab once, then replays the action on the same
			// instance.
			if (Instance.createScreen == null){
				Instance.createScreen = Instantiate(Instance.blackoutScreen);
			}
			Instance.createScreen.BlackoutAction(parent, action);
		}
		public static void BlackoutClearScreenCreate(GameObject parent = null, Action action = null)
		{
			if (Instance.createScreen == null)
			{
				Instance.createScreen = Instantiate(Instance.blackoutScreen);
			}
			Instance.createScreen.BlackoutClearAction(parent, action);
		}

		public static void ArrowPop(GameObject parent, Vector3 fastPos)
		{
			// Removes any existing arrow first, and the dialogue is hidden after the new arrow
			// appears.
			ArrowTurnOut();

			Instance.createArrow = Instantiate(Instance.arrowObject);
			Instance.createArrow.ArrowInit(parent, fastPos);
			HideAllDialogue();
		}

		public static void ArrowTurnOut()
		{
			if (Instance.createArrow != null)
			{
				Destroy(Instance.createArrow.gameObject);
			}
		}

		public static void StartBattle(Evmelio.Api.Mission.Main.BattleLog json_)
		{
			Instance.StartCoroutine(Instance.EnumStartBattle(json_));
		}

		IEnumerator EnumStartBattle(Evmelio.Api.Mission.Main.BattleLog jsonData_)
		{
			// Battle data, the return scene tag and the shutter must be set before the additive
			// battle scene loads.
			BattleTransitionManager.SetBattleData(jsonData_);
			BattleTransitionManager.SetFromScene("Tutorial_ugui:030");
			BattleTransitionManager.SetShutterProxy(Shutter);
			AsyncOperation loadOperation = SceneManager.LoadSceneAsync("Tutorial_Battle", LoadSceneMode.Additive);
			yield return loadOperation;
		}

		public static void OnFinishBattleTutorial(string nextState)
		{
			Instance.StartCoroutine(Instance.EnumOnFinishBattleTutorial(nextState));
		}

		IEnumerator EnumOnFinishBattleTutorial(string nextState)
		{
			string[] args = nextState.Split(new string[] { ":" }, System.StringSplitOptions.None);
			// Reads the number after the first colon, so "x:040" gives 40. With no colon it falls
			// back to 30.
			int _nextState = int.Parse((args.Length > 1) ? args[1] : "030");

			yield return new WaitForSeconds(1.0f);

			SceneManager.UnloadScene("Tutorial_Battle");

			RenderSettings.skybox = null;

			// Started before ChangeState runs, so the cleanup continues over the following frames
			// while the next state begins.
			StartCoroutine(ClearBattleMemory());
			ChangeState(_nextState);
		}

		IEnumerator ClearBattleMemory()
		{
			SingletonMonoBehaviour<Evmelio.Manager.Battle.ObjectPoolManager>.DestroyInstance();
			
			SingletonMonoBehaviour<Evmelio.Manager.Battle.BattleSequenceManager>.DestroyInstance();
			// Waiting one frame lets the destroyed singletons finish being removed before draw
			// calls are released and unused assets are unloaded.
			yield return null;
			UIDrawCall.ReleaseAll();
			Resources.UnloadUnusedAssets();
		}
		void DebugLogAllImagesAtlasInfo()
		{
			// This is sometimes used for debugging which atlas sheets are  being used with a text in the scene,
			// for example usually prints the atlas name but it doesnt say which gameobject is using the atlas

			UnityEngine.UI.Image[] images = transform.GetComponentsInChildren<UnityEngine.UI.Image>(true);
			string msg = string.Empty;


			// Atlases that are constantly used or are unrelated
			string[] rule = {
					 "MSGachaAtlas",
					 "MSGachaAtlas2",
					 "ms_gacha_result" , "tutorial_ugui_Atlas",
					 "ss_1" , "ss_2", "ss_3" , "ss_4" , "ss_5"
			 };

			// Skips images with no sprite or with a texture named in rule. For each remaining
			// image, it logs the sheet name and a path from the image up to the root.
			foreach (UnityEngine.UI.Image image in images)
			{
				if (image.sprite == null)
					continue;

				bool continueFlag = false;
				for (int i = 0; i < rule.Length; i++)
				{
					if (image.sprite.texture.name == rule[i])
					{
						continueFlag = true;
						break;
					}
				}
				if (continueFlag) continue;

				msg += string.Format("Image sheet: {0} \n", image.sprite != null ? image.sprite.texture.name : null);

				string heirarchy = string.Format("→ {0}", image.transform.name);
				Transform temp = image.transform.parent;

				do
				{
					heirarchy += string.Format("→ {0}", temp.name);
					temp = temp.parent;
				}
				while (temp != null);

				msg += string.Format("Image hierarchy: {0}\n\n", heirarchy);
			}
			Debug.Log(string.Format("Final: \n {0}", msg));
		}
	}
}
