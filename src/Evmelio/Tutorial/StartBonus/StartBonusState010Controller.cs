/*
 * Drives the start-bonus top screen, state 10. On entry it requests the start-bonus index and,
 * when that succeeds, a second request for adventure data; only after both succeed does it fill
 * the mission panels from the cached index response. Each response handler removes its own
 * listener, and an error in either request sends the player to the home scene. If cleared missions
 * have unsent presents, they are claimed with SendPresent, the claimed list is stored for state 20
 * and the view switches there. Otherwise the panel is shown, with a dialogue on the first visit
 * only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Api;
using Evmelio.Api.StartBonus;
using Evmelio.Api.Common;
using Evmelio.Api.Adventure;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusState010Controller : BaseStateViewController
	{
		[SerializeField]
		private CanvasGroup		Root;
		[SerializeField]
		private Transform 		RootPanelGrid;
		[SerializeField]
		private StartBonusPanelItem 			PrefabPanelItem;
		[SerializeField]
		private Sprite[] 						PanelImages;
		[SerializeField]
		private StartBonusPanelItem[]			PanelItems;
		[SerializeField]
		private Image							HeaderImage;
		/// <summary>
		/// Cleared missions whose present is not yet sent; handed to state 20 once SendPresent
		/// succeeds.
		/// </summary>
		private List<Api.StartBonus.StartBonus> RewardsList;
		/// <summary>
		/// Ids sent in the SendPresent request: those of RewardsList plus, when pending, the
		/// all-clear reward id.
		/// </summary>
		private List<int>  RewardsListIds;
		/// <summary>
		/// Every entry of the index response, in response order; shared through StartBonusManager
		/// and handed to state 30.
		/// </summary>
		private List<Api.StartBonus.StartBonus> allRewardsList;
		string[] PANEL_MESSAGES = new string[] {
			"新しいMSを入手せよ",
			"パイロットを搭乗させよ",
			"ミッションを遂行せよ",
			"部隊ポイント割り振れ",
			"MSを強化せよ",
			"明日もログインせよ",
		};
		string[] PANEL_DESCRIPTION = new string[] {
			"（仮）私は結果とにかくその煩悶論という事の時を云ったまし。ぷんぷん時間で始末帰りはあにその真似なたまでに上げよてしまいないへは答弁しないうて、さらにには知れですだますた。尻で考えます事もちゃんと結果が向後でなた。\n",
			"（仮）例えばこう三年は途がなるからほかが勢い思いですでしょとしから高いましでてするとご約束にあれたた。人の今に、わが仕合せで前を迂など、今度中をちょっと以前五二三日とあるじゃの自身が、ここかしん誘惑をつけ加えです時分はいよいよ根ざしせ事うて、もうさっそく行に好いと、どんなのを帰っのが不安たないきまっななら。\n",
			"（仮）またはよく毎日一五一人に繰っまでは陥りたに従ってでたらめない留学でなるから、生徒からどんなためこの上にしていだろ事な。ひょろひょろに差をテンいるり二十日場合を通じて、それかあっなてみるたによって",
			"（仮）香がは大変なかっやはりしがくるせよず場合の大牢へきまっとか、個人を繰っとか、そうして金力を教えとなっ自分に聴く作物、重宝ですて、よく閉じて好い先生をいうあると叱るが、個性で知れて窮屈とも書物までに会っ義務はなろませ。",
			"（仮）または場合あいにく当否で見せるているますですて、束縛に無論教育のようです。それほどご矛盾で知れようです相違は嫌ういるないて、その訳に小向う種類に済んです。その自分はこれ上が食わせばほかなど知れがみのか見えるうなが",
			"（仮）今いういるお主義から二人熊本自分を幸をしと、がた代りが域わした頃、非常間接をしたが、さっそく種類の招待もつまらない、金力だけずるをありて防をする時分が信ずるものに上った、仕方なかろを一本は私に云え好いた様子人を家けあるば",
		};
		protected override void OnEnable()
		{
			// States 20 and 30 come back here with ChangeState(10), which repeats the whole
			// request chain.
			_state = 10;
			_stateManager = StartBonusManager.Instance;
			base.OnEnable();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		protected override void OnStateEnter(int state_)
		{
			// The overlay stays up until the panel is shown, an error occurs, or state 20 finishes
			// building its list.
			if (LoadingManager.Instance.IsLoading == false) {
				LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab");
			}
			// The listener is added before the request starts so the handler is in place for the
			// response.
			ApiManager.AddResponseListener<Api.StartBonus.Index>(OnResponse);
			ApiManager.StartRequest<Api.StartBonus.Index>(null);

			base.OnStateEnter (state_);

		}
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit (state_);
			SetVisible(false, true);
		}
		private void OnResponse(ResponseBase _response)
		{
			var response = _response as Api.StartBonus.Index;
			// Success chains the adventure-data request, and the panels are built only when that
			// second response also succeeds.
			if (response.error.error_code == 0) {
				StartBonusManager.InitializeUpBar(response.GetUserDictionary(), response.GetNoticesIList());
				ApiManager.AddResponseListener<Api.Adventure.GetStartbonusAdventure>(OnResponseTalkData);
				ApiManager.StartRequest<Api.Adventure.GetStartbonusAdventure>(null, null, true, true, false, true, null, false);
			} else {
				StartBonusManager.LoadTarget("unity:HomeScene");
				LoadingManager.Instance.Dismiss();
			}
			// Removed on both paths so this handler runs for this one request.
			ApiManager.RemoveResponseListener<Api.StartBonus.Index>(OnResponse);
		}

		private void OnResponseTalkData(ResponseBase _response)
		{
			var response = _response as Api.Adventure.GetStartbonusAdventure;
			if (response.error.error_code == 0)
			{
				StartBonusManager.StartbonusDataResponse(response);
				StartCoroutine(LoadStartBonusItems());
			} else {
				StartBonusManager.LoadTarget("unity:HomeScene");
				LoadingManager.Instance.Dismiss();
			}
			ApiManager.RemoveResponseListener<Api.Adventure.GetStartbonusAdventure>(OnResponseTalkData);
		}

		private IEnumerator LoadStartBonusItems()
		{
			// Reads the index response that ApiManager cached from the request in OnStateEnter.
			var response = ApiManager.GetResponse<Api.StartBonus.Index>();
			SetVisible(false, true);
			RewardsList = new List<Api.StartBonus.StartBonus > ();
			RewardsListIds = new List<int> ();
			allRewardsList = new List<Api.StartBonus.StartBonus>();
			for (int i = 0; i < response.start_bonus.Count; i++)
			{
				// PanelItems is indexed by response position, so it must hold at least as many
				// items as the response has entries.
				var item  = PanelItems[i];
				var isClear = response.start_bonus[i].is_cleard == 1 ? true : false;
				TutorialAssetsManager.Instance.SetTexture(response.start_bonus[i].img, item.GetPanelImage());
				item.Init(response.start_bonus[i], OnPanelMissionClicked, isClear);
				// Example: entries with (is_cleard, is_send_present) of (1,0), (1,1) and (0,0) put
				// only the first into RewardsList and RewardsListIds, while all three go into
				// allRewardsList.
				if (response.start_bonus[i].is_cleard == 1 &&
					response.start_bonus[i].is_send_present == 0) {
					RewardsListIds.Add (response.start_bonus [i].start_bonus_id);
					RewardsList.Add (response.start_bonus [i]);
				}
				allRewardsList.Add(response.start_bonus[i]);
				// Preloads each reward texture: unit and pilot rewards use the SMALL pattern,
				// every other type uses ITEM.
				foreach (var item2 in response.start_bonus[i].bonus) {
					var type = TutorialAssetsManager.TexturePattern.ITEM;
					switch(item2.type) {
					case "unit":
					case "pilot":
						type = TutorialAssetsManager.TexturePattern.SMALL;
						break;
					}
					TutorialAssetsManager.Instance.SetTexture(item2.bonus_id, type);
				}
				yield return null;
			}
			// Only the first complete entry is checked. Its id joins the claim request but not
			// RewardsList, because state 20 reads the all-clear reward from
			// StartBonusManager.completeReward.
			if (response.complete != null &&
				response.complete.Count > 0 &&
				response.complete[0].is_complete == 1 &&
				response.complete[0].is_send_present == 0) {
				RewardsListIds.Add (response.complete [0].start_bonus_id);
			}

			StartBonusManager.allRewardsList = allRewardsList;
			StartBonusManager.completeReward = response.complete;
			// The header texture is requested last. The next line then waits until the asset
			// manager reports no loading in progress.
			TutorialAssetsManager.Instance.SetTexture(response.top_image, HeaderImage);
			while (TutorialAssetsManager.isLoad) yield return null;
			// When there are rewards to claim, the loading overlay stays up through SendPresent
			// and is dismissed by state 20.
			if (RewardsListIds.Count > 0) {
				ApiManager.AddResponseListener<SendPresent> (OnReceivedPresent);
				ApiManager.StartRequest<SendPresent> (new Dictionary<string, object>(){
					{ "start_bonus_id", RewardsListIds.ToArray() }
				}, null, true, true, false, true, null, false);
			} else {
				var firstTime = StartBonusManager.GetFirstTime ();
				// On the first visit, input is blocked and the panel is shown but not interactable
				// behind the dialogue; closing the dialogue restores both. The flag is saved at
				// once, so the dialogue appears only once.
				if (firstTime == 0) {
					StartBonusManager.EnableNGUIInput (false);
					var messages = StartBonusManager.GetStartbonusStateString (10);
					StartBonusManager.OpenDialogue ("チェーン・アギ", messages, () => {
						StartBonusManager.HideAllDialogue ();
						StartBonusManager.EnableNGUIInput (true);
						SetVisible(true, true);
					}, null, null);
					StartBonusManager.SaveFirstTime (1);
					SetVisible(true, false);
				} else {
					SetVisible(true, true);
				}
				LoadingManager.Instance.Dismiss();
			}
			yield break;
		}
		private void OnPanelMissionClicked(Api.StartBonus.StartBonus start_bonus)
		{
			// The mission id is cast straight to STARTBONUS_TYPES, so ids and enum values must
			// line up.
			var tutorial_type = (STARTBONUS_TYPES)start_bonus.start_bonus_id;
			Debug.Log (tutorial_type.ToString ());
			// OnGotoMission is the start-button callback and loads the mission's url.
			StartBonusManager.ShowRewardDescription(start_bonus.action, start_bonus.explain, "開始する", start_bonus.url, start_bonus.bonus, OnGotoMission, tutorial_type);
			StartBonusManager.PlaySFXClicked ();
		}

		private void OnGotoMission(string url)
		{
			StartBonusManager.LoadTarget (url);
		}
		private void OnReceivedPresent(ResponseBase _response)
		{
			var response = _response as SendPresent;
			ApiManager.RemoveResponseListener<SendPresent> (OnReceivedPresent);
			if (response.error.error_code == 0) {
				// The key matches StartBonusState020Controller.REWARD_LIST_KEY. The list is stored
				// before ChangeState so state 20 finds it on entry.
				StateHandler.SetStateData (20, "RewardListKey", RewardsList);
				StartBonusManager.Instance.ChangeState (20);
			} else {
				Debug.LogError ("kaito something went wrong");
				LoadTargetControl.LoadTarget ("unity:HomeScene");
			}
		}
		public void OnClickedRewardList()
		{
			// Keyed to ALL_REWARD_LIST_KEY of state 30; holds the list built by the last
			// LoadStartBonusItems run.
			StateHandler.SetStateData (30, "AllRewardListKey", allRewardsList);
			StartBonusManager.Instance.ChangeState (30);
			StartBonusManager.PlaySFXClicked ();
		}

		public void SetVisible(bool value, bool interactable = true)
		{
			// interactable is set separately from visibility, so SetVisible(true, false) shows the
			// panel with its controls disabled, as during the first-visit dialogue.
			Root.alpha = value == true ? 1f : 0f;
			Root.blocksRaycasts = value;
			Root.interactable = interactable;
		}
	}
}
