/*
 * Shows the rewards just claimed in state 10; this is state 20. On each entry it builds a fresh
 * copy of the scroll view template and reads the claimed list from state data. A reward animation
 * plays while the list stays hidden. Rows list the all-clear reward first when it was earned, then
 * each claimed mission's rewards. When every mission is cleared, the only way out is the present
 * box, which also resets the back stack to the home scene; otherwise the player may also go back
 * to state 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evmelio.Api;
using Evmelio.Api.StartBonus;
using Evmelio.Common;
using Evmelio.Manager;
using System;

namespace Evmelio.Tutorial.StartBonus
{
	public class StartBonusState020Controller : BaseStateViewController
	{

		public const string REWARD_LIST_KEY = "RewardListKey";
		[SerializeField] private GameObject         	PrefabRewardListItem;
		[SerializeField] private StartBonusScrollView startBonusScrollView; 
		private StartBonusScrollView createScrollView;
		[SerializeField] private StartBonusPartTitle startBonusPartTitle;
		[SerializeField] private GameObject         BackButton;

		protected override void OnEnable()
		{
			_state = 20;
			_stateManager = StartBonusManager.Instance;
			base.OnEnable();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		protected override void OnStateEnter(int state_)
		{
			// The earlier copy is destroyed so rows from a previous visit do not pile up.
			if (createScrollView != null) {
				Destroy (createScrollView.gameObject);
			}
			createScrollView = Instantiate (startBonusScrollView);
			// worldPositionStays false keeps the template's local layout under this view.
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
			// State 10 stores this before changing to this state. When it is absent nothing is
			// built, but the loading overlay is still dismissed.
			List<Api.StartBonus.StartBonus> start_bonuses = (StateHandler.GetStateData (_state, REWARD_LIST_KEY)) as List<Api.StartBonus.StartBonus>;
			if (start_bonuses != null) {
				int ItemCount = 0;
				StartBonusManager.EnableNGUIInput (false);
				var isAllClear = true;
				// Cleared status comes from StartBonusManager's full list, not from the claimed
				// list.
				foreach (var start_bonus in StartBonusManager.allRewardsList) {
					if (start_bonus.is_cleard == 0) {
						isAllClear = false;
						break;
					}
				}
				if (isAllClear) {
					StartBonusManager.ShowCompletedAllRewardAnimation (OnFinishAnimation);
				} else {
					StartBonusManager.ShowBasicRewardAnimation (OnFinishAnimation);
				}
				BackButton.gameObject.SetActive(!isAllClear);

				// Only entries with is_complete 1 get a section, and their rows are not counted in
				// ItemCount.
				foreach (var complete in StartBonusManager.completeReward) {
					if (complete.is_complete == 1) {
						var prefab = Instantiate (startBonusPartTitle).GetComponent<StartBonusPartTitle> ();
						prefab.Init ("全研修達成報酬");
						prefab.transform.SetParent (createScrollView.RootRewardList, false);
						foreach (var bonus in complete.bonus) {
							var prefab2 = Instantiate (PrefabRewardListItem).GetComponent<StartBonusRewardListItem> ();
							var text = string.Empty;
							// Label formats by type: item gives name, x and count (name Gem with
							// count 3 gives Gemx3); unit and pilot give only the name;
							// friend_point puts the count first; yeen puts the name first. Any
							// other type leaves the label empty.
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
							Debug.Log ("type : "+bonus.type);
							prefab2.Init (text, bonus.bonus_id, bonus.type, bonus.explain);
							prefab2.transform.SetParent (createScrollView.RootRewardList, false);
						}
					}
				}
					
				foreach (var start_bonus in start_bonuses) {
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
						prefab2.Init (text, bonus.bonus_id, bonus.type, bonus.explain);
						prefab2.transform.SetParent (createScrollView.RootRewardList, false);
						// Counts only the reward rows of claimed missions, for the scrollbar
						// decision below.
						ItemCount++;
					}
				}

				if (isAllClear) {
					var bgColor = new Color (57f / 255f, 196f / 255f, 11f / 255f);
					createScrollView.SetButtonActionOnly (OnGoToPresent, bgColor, "プレゼントへ");
				} else {
					createScrollView.SetButtonBackAndPressent(OnBackToTop, OnGoToPresent);
				}

				// Moved to first sibling so the header sits above the rows added after it.
				createScrollView.Header.transform.SetAsFirstSibling();
				yield return null; // this is a fix for getting scrollarea size currectly.

				// Example: one mission with two rewards gives ItemCount 2, so the scrollbar stays
				// off unless everything is cleared.
				if (ItemCount > 2 || isAllClear) {
					createScrollView.ScrollbarAct (true);
				} else {
					createScrollView.ScrollbarAct (false);
				}
			}
			LoadingManager.Instance.Dismiss ();
			yield break;
		}
		/// <summary>
		/// Callback of both animations: it reveals the list and restores the input blocked at the
		/// start of LoadAssets.
		/// </summary>
		private void OnFinishAnimation() {
			createScrollView.RootRewardList.gameObject.SetActive (true);
			StartBonusManager.EnableNGUIInput (true);
		}
				
		public void OnBackToTop()
		{
			createScrollView.RootRewardList.gameObject.SetActive (false);
			StartBonusManager.Instance.ChangeState (10);
		}
		public void OnGoToPresent()
		{
			var isAllClear = true;
			// Recomputed from the cached index response rather than from
			// StartBonusManager.allRewardsList.
			var response = ApiManager.GetResponse<Api.StartBonus.Index>();
			foreach (var start_bonus in response.start_bonus) {
				if (start_bonus.is_cleard == 0) {
					isAllClear = false;
					break;
				}
			}
			if (isAllClear) {
				// With every mission cleared, the back stack holds only the home scene, so leaving
				// the present view does not return to the start-bonus screens.
				SingletonMonoBehaviour<BackButtonController>.Instance.Clear ();
				SingletonMonoBehaviour<BackButtonController>.Instance.Push ("unity:HomeScene");
			}
			createScrollView.RootRewardList.gameObject.SetActive (false);
			LoadTargetControl.LoadTarget ("webview:/message/present/");
		}
	}
}
