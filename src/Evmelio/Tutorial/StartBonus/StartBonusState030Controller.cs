/*
 * Lists every start-bonus reward; this is state 30. Each entry builds a fresh copy of the scroll
 * view template and reads the mission list that StartBonusState010Controller stored in state data.
 * Rows are added in three passes: uncleared missions, then the all-clear reward entries, then
 * cleared missions, so rewards still to be earned come first. Unlike state 20, no animation plays
 * and the list is shown at once. A single button returns to state 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Api;
using Evmelio.Api.StartBonus;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusState030Controller : BaseStateViewController
	{

		public const string ALL_REWARD_LIST_KEY = "AllRewardListKey";
		[SerializeField] private StartBonusRewardAnimation PrefabRewardAnimation; 
		[SerializeField] private GameObject         PrefabRewardListItem;
		[SerializeField] private StartBonusScrollView startBonusScrollView; 
		private StartBonusScrollView createScrollView;
		[SerializeField] private StartBonusPartTitle startBonusPartTitle;

		protected override void OnEnable()
		{
			_state = 30;
			_stateManager = StartBonusManager.Instance;
			base.OnEnable();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		protected override void OnStateEnter(int state_)
		{
			// Destroying the earlier copy stops rows from a previous visit from piling up.
			if (createScrollView != null) {
				Destroy (createScrollView.gameObject);
			}
			createScrollView = Instantiate (startBonusScrollView);
			createScrollView.transform.SetParent (this.gameObject.transform, false);
			StartCoroutine (LoadAssets ());
			base.OnStateEnter(state_);
		}
		protected override void OnStateExit(int state_)
		{
			Destroy (createScrollView.gameObject);
			base.OnStateExit (state_);
		}

		private IEnumerator LoadAssets()
		{
			createScrollView.RootRewardList.gameObject.SetActive (false);
			// Holds every mission from the last index response, cleared or not.
			List<Api.StartBonus.StartBonus> start_bonuses = (StateHandler.GetStateData (_state, ALL_REWARD_LIST_KEY)) as List<Api.StartBonus.StartBonus>;
			if (start_bonuses != null) {
				foreach (var start_bonus in start_bonuses) {
					var isClear = start_bonus.is_cleard == 1 ? true : false;
					if (isClear == false) {
						var prefab = Instantiate (startBonusPartTitle).GetComponent<StartBonusPartTitle> ();
						prefab.Init ("研修『" + start_bonus.action + "』達成報酬");
						prefab.transform.SetParent (createScrollView.RootRewardList, false);
						foreach (var bonus in start_bonus.bonus) {
							var prefab2 = Instantiate (PrefabRewardListItem).GetComponent<StartBonusRewardListItem> ();
							var text = string.Empty;
							// Same label formats as state 20: for example, an item named Gem with
							// count 3 gives Gemx3. Types outside the four cases leave the label
							// empty.
							switch (bonus.type) {
							case "item":
								text = string.Format ("{0}x{1}", bonus.name, bonus.count);
								break;
							case "unit":
							case "pilot":
								text = string.Format ("{0}", bonus.name);
								break;
							case "friend_point":
								text = string.Format ("{0}{1}", bonus.count, bonus.name);
								break;
							case "yeen":
								text = string.Format ("{0}{1}", bonus.name, bonus.count);
								break;
							}
							// The clear flag passed to each row is false in this pass and true in
							// the last one.
							prefab2.Init (text, bonus.bonus_id, bonus.type, bonus.explain, isClear);
							prefab2.transform.SetParent (createScrollView.RootRewardList, false);
						}
					}
				}
				// Every completeReward entry gets a section whatever its is_complete value, and
				// its rows use the Init overload without a clear flag.
				foreach (var complete in StartBonusManager.completeReward) {
						var prefab = Instantiate (startBonusPartTitle).GetComponent<StartBonusPartTitle> ();
						prefab.Init ("全研修達成報酬");
						prefab.transform.SetParent (createScrollView.RootRewardList, false);
						foreach (var bonus in complete.bonus) {
							var prefab2 = Instantiate (PrefabRewardListItem).GetComponent<StartBonusRewardListItem> ();
							var text = string.Empty;
							switch (bonus.type) {
							case "item":
								text = string.Format ("{0}x{1}", bonus.name, bonus.count);
								break;
							case "unit":
							case "pilot":
								text = string.Format ("{0}", bonus.name);
								break;
							case "friend_point":
								text = string.Format ("{0}{1}", bonus.count, bonus.name);
								break;
							case "yeen":
								text = string.Format ("{0}{1}", bonus.name, bonus.count);
								break;
							}
								prefab2.Init (text, bonus.bonus_id, bonus.type, bonus.explain);
							prefab2.transform.SetParent (createScrollView.RootRewardList, false);
						}
				}
				foreach (var start_bonus in start_bonuses) {
					var isClear = start_bonus.is_cleard == 1 ? true : false;
					if (isClear == true) {
						var prefab = Instantiate (startBonusPartTitle).GetComponent<StartBonusPartTitle> ();
						prefab.Init ("研修『" + start_bonus.action + "』達成報酬");
						prefab.transform.SetParent (createScrollView.RootRewardList, false);
						foreach (var bonus in start_bonus.bonus) {
							var prefab2 = Instantiate (PrefabRewardListItem).GetComponent<StartBonusRewardListItem> ();
							var text = string.Empty;
							switch (bonus.type) {
							case "item":
								text = string.Format ("{0}x{1}", bonus.name, bonus.count);
								break;
							case "unit":
							case "pilot":
								text = string.Format ("{0}", bonus.name);
								break;
							case "friend_point":
								text = string.Format ("{0}{1}", bonus.count, bonus.name);
								break;
							case "yeen":
								text = string.Format ("{0}{1}", bonus.name, bonus.count);
								break;
							}
								prefab2.Init (text, bonus.bonus_id, bonus.type, bonus.explain, isClear);
							prefab2.transform.SetParent (createScrollView.RootRewardList, false);
						}
					}
				}
			}

			// Shown at once; it is hidden again only in OnBackToTop.
			createScrollView.RootRewardList.gameObject.SetActive (true);

			// Moved to first sibling so the header sits above all added rows.
			createScrollView.Header.transform.SetAsFirstSibling();

			var setColor = new Color (95f / 255f, 127f / 255f, 1f);
			createScrollView.SetButtonActionOnly(OnBackToTop, setColor, "新兵支援ボーナスへ戻る");
			createScrollView.SetTitle ("報酬一覧");

			yield return null; // this is a fix for getting scrollarea size currectly.
			// The threshold counts missions, not rows: three missions turn the scrollbar on even
			// with one reward each.
			if (start_bonuses.Count > 2) {
				createScrollView.ScrollbarAct (true);
			} else {
				createScrollView.ScrollbarAct (false);
			}
			yield break;
		}

		public void OnBackToTop()
		{
			// Hidden before the change; state 10 then repeats its requests, and OnStateExit
			// destroys this copy.
			createScrollView.RootRewardList.gameObject.SetActive (false);
			StartBonusManager.Instance.ChangeState (10);
		}
	}
}
