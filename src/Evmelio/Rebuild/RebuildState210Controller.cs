/*
 * Runs the rebuild screen where the player fills five unit slots and may add an item before
 * confirming. On entry it reads the shared selection from RebuildSceneManager's per-state data and
 * picks which confirm button to show. When the enter animation ends, OnAnimationFinished rebuilds
 * the five icon slots and derives the success rate from the selected units' ranks and the server's
 * rarity-up rates. It then picks a navigator line and types it out one character at a time. Each
 * button handler writes the selection into the target state's data before calling ChangeState, so
 * the next state finds it when it is entered.
 */
using Evmelio.Api.Rebuild;
using Index = Evmelio.Api.Rebuild.Index;
using Evmelio.Common;
using Gaw.Constants;
using Evmelio.Manager;
using Evmelio.View;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Api.Common;

namespace Evmelio.Rebuild
{
	public class RebuildState210Controller : BaseStateViewController
	{

		/// <summary>
		/// Key for the selected user unit ids, an ArrayList whose entries are turned back into ids
		/// with long.Parse; the unit-picking controller uses the same string.
		/// </summary>
		public const string KEY_SELECTED_UNITS = "selectedUnits";
		/// <summary>
		/// Key for the chosen Item; the cancel button sets it to null.
		/// </summary>
		public const string KEY_SELECTED_ITEM = "selectedItem";

		private NaviInfo[] _dialogList;
		private RarityUpRates[] _rarityUpRates;
		private NaviInfo _selectedDialog;

		[SerializeField]
		protected GameObject _goUnitGroup;
		[SerializeField]
		protected GameObject _pfUnitIconView;
		[SerializeField]
		protected RebuildItemListObject _rebuildItemListObject;
		[SerializeField]
		protected GameObject _uiConfirmButton;
		[SerializeField]
		protected GameObject _uiConfirmDisabledButton;
		[SerializeField]
		protected GameObject _rootDialogue;
		[SerializeField]
		protected UITexture _characterTexture;
		[SerializeField]
		protected UILabel _characterDialogLabel;
		[SerializeField]
		protected UILabel _characterNameLabel;
		[SerializeField]
		protected UILabel _lbMissingUnit;
		[SerializeField]
		protected UILabel _lbInfo;

		[SerializeField]
		protected UILabel DockNumber;

		[SerializeField]
		protected GameObject _uiNoItemFound;
		[SerializeField]
		protected GameObject _uiSelectItemButton;
		[SerializeField]
		protected UILabel _lbPercentage;
		/// <summary>
		/// The same list object is shared with other states; it keeps its last value when the state
		/// data has none, because it is only assigned when data is present.
		/// </summary>
		protected ArrayList _selectedUnitList;
		protected Item _selectedItem;

		/// <summary>
		/// Number of speech characters already shown; SetTalkDialogue resets it and UpdateDialogue
		/// advances it.
		/// </summary>
		protected int _countCharacterShown;
		[SerializeField]
		protected float _final_percentage;
		/// <summary>
		/// Passed by name to InvokeRepeating and CancelInvoke, so it must match the UpdateDialogue
		/// method name exactly.
		/// </summary>
		public const string INVOKE_CHARACTER_DIALOGUE = "UpdateDialogue";

		/// <summary>
		/// Slot i is placed at _unitPositions[i], so both arrays hold five entries.
		/// </summary>
		protected UnitIconView[] _unitIconViews = new UnitIconView[5];
		/// <summary>
		/// Local x offsets of the five slots, 110 apart and centred on zero.
		/// </summary>
		private Vector3[] _unitPositions = new Vector3[]
		{
			new Vector3(-220f, 0, 0),
			new Vector3(-110f, 0, 0),
			new Vector3(0, 0, 0),
			new Vector3(110f, 0, 0),
			new Vector3(220f, 0, 0),
		};



		/// <summary>
		/// Every slot, filled or empty, calls this; state 220 receives the current list so it opens
		/// with these units already checked.
		/// </summary>
		public void OnUnitSelectButtonClick()
		{
			var STATE = RebuildSceneManager.STATE.STATE_220;

			RebuildSceneManager.SetStateData(STATE, KEY_SELECTED_UNITS, _selectedUnitList);

			RebuildSceneManager.Instance.ChangeState(STATE);
		}

		public void OnItemCancelButtonClick()
		{
			_selectedItem = null;
			// Clearing the state data as well as the field keeps OnAnimationFinished from
			// restoring the item on the next entry.
			RebuildSceneManager.SetStateData(_state, KEY_SELECTED_ITEM, null);
			_rebuildItemListObject.gameObject.SetActive(false);
			// The select button comes back only when the "no item" notice is hidden, meaning items
			// exist.
			_uiSelectItemButton.SetActive(_uiNoItemFound.activeSelf == false);
		}

		public void OnItemSelectButtonClick()
		{
			var index = ApiManager.GetResponse<Index>();
			// With no items there is nothing to choose, so the item state is never entered.
			if (index.items.Length == 0) return;

			var STATE = RebuildSceneManager.STATE.STATE_420;

			// Both the back target and the next target are this state, so the item screen returns
			// here either way.
			RebuildSceneManager.SetStateData(STATE, "targetBackState", _state);
			RebuildSceneManager.SetStateData(STATE, "targetNextState", _state);

			RebuildSceneManager.Instance.ChangeState(STATE);
		}

		public void OnOkButtonClick()
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			var STATE = RebuildSceneManager.STATE.STATE_230;

			// The item may be null when none was chosen.
			RebuildSceneManager.SetStateData(STATE, KEY_SELECTED_UNITS, _selectedUnitList);
			RebuildSceneManager.SetStateData(STATE, KEY_SELECTED_ITEM, _selectedItem);

			RebuildSceneManager.Instance.ChangeState(STATE);
		}

		/// <summary>
		/// Restarts the typewriter effect. Any running invoke is cancelled first, so two repeating
		/// invokes never advance the same counter. UpdateDialogue then runs at once and every 0.1 s
		/// after that.
		/// </summary>
		public void SetTalkDialogue(NaviInfo info)
		{
			_selectedDialog = info;
			_countCharacterShown = 0;
			_characterDialogLabel.text = string.Empty;
			_characterNameLabel.text = info.name;

			this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			this.InvokeRepeating(INVOKE_CHARACTER_DIALOGUE, 0f, 0.1f);
		}

		private void UpdateDialogue()
		{
			++_countCharacterShown;

			// Shows the first N characters; a 30-character speech takes 30 calls, about 3 seconds.
			_characterDialogLabel.text = _selectedDialog.speech.Substring(0, _countCharacterShown);

			// Stopping at the full length keeps Substring from being asked for more characters
			// than the speech has.
			if (_countCharacterShown == _selectedDialog.speech.Length)
			{
				this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			}
		}

		/// <summary>
		/// Builds the slots, the percentage text and the navigator after the state's enter
		/// animation ends. It removes the icons of an earlier entry before adding new ones.
		/// </summary>
		protected void OnAnimationFinished()
		{
			var response = ApiManager.GetResponse<Index>();
			var buildNo = RebuildSceneManager.GetSelectedBuildNo();
			int idx = 0;

			for (int i = 0; i < _unitIconViews.Length; ++i)
			{
				if (_unitIconViews[i] != null)
				{
					Destroy(_unitIconViews[i].gameObject);
					_unitIconViews[i] = null;
				}
			}

			// The item is read from state data rather than the field, so a choice made in the item
			// state appears on return.
			_selectedItem = RebuildSceneManager.GetStateData(_state, KEY_SELECTED_ITEM) as Item;
			if (_selectedItem != null)
			{
				_rebuildItemListObject.gameObject.SetActive(true);
				_rebuildItemListObject.SetValue(_selectedItem);
			}

			if (response.items == null || response.items.Length == 0)
			{
				_uiNoItemFound.SetActive(true);
			}
			else
			{
				_uiNoItemFound.SetActive(false);
			}

			// The select button shows only when items exist and none is chosen yet.
			_uiSelectItemButton.SetActive(_uiNoItemFound.activeSelf == false && _selectedItem == null);

			var selectedUnits = RebuildSceneManager.GetStateData(_state, KEY_SELECTED_UNITS);
			if (selectedUnits != null)
			{
				_selectedUnitList = selectedUnits as ArrayList;

				// Filled slots come first, in selection order; idx counts them so the next loop
				// starts at the first free slot.
				foreach (object selectedUnit in _selectedUnitList)
				{
					// Entries are stored as objects; ToString followed by long.Parse recovers the
					// id whatever boxed type they hold.
					var userUnit = RebuildSceneManager.GetUserUnitByUserUnitId(long.Parse(selectedUnit.ToString()));

					var go = NGUITools.AddChild(_goUnitGroup, _pfUnitIconView);
					var unitIconView = go.GetComponent<UnitIconView>();
					_unitIconViews[idx] = unitIconView;
					go.transform.localPosition = _unitPositions[idx];

					++idx;

					unitIconView.UpdateView(userUnit);
					unitIconView.onClickEvent.AddListener(OnUnitSelectButtonClick);
				}
			}

			// Fills the remaining slots with empty icons; with three units, slots 3 and 4 get
			// UpdateView(null).
			for (; idx < 5; ++idx)
			{
				var go = NGUITools.AddChild(_goUnitGroup, _pfUnitIconView);
				var unitIconView = go.GetComponent<UnitIconView>();
				_unitIconViews[idx] = unitIconView;
				go.transform.localPosition = _unitPositions[idx];

				unitIconView.UpdateView(null);
				unitIconView.onClickEvent.AddListener(OnUnitSelectButtonClick);
			}

			_dialogList = response.navi_info;
			_rarityUpRates = response.rarity_up_rates;

			if (_selectedUnitList != null && _selectedUnitList.Count > 0)
			{
				// The rarity row comes from the first selected unit only. rarityGroupId is
				// 1-based, so group 1 reads rarity_up_rates[0].
				var userUnit = RebuildSceneManager.GetUserUnitByUserUnitId(long.Parse(_selectedUnitList[0].ToString()));
				int index = userUnit.rarityGroupId - 1;

				var stock_percentage = 0.001f;
				var baseline = 0f;
				// count_correction is the amount added per rank point of each selected unit.
				float.TryParse(response.rarity_up_rates[index].count_correction, out stock_percentage);
				var max_percentage = 0f;
				_final_percentage = 0f;


				//stockを加算
				foreach (object selectedUnit in _selectedUnitList)
				{
					userUnit = RebuildSceneManager.GetUserUnitByUserUnitId(long.Parse(selectedUnit.ToString()));

					// With count_correction 0.01 and five units of rank 2, the sum is 0.1 before
					// clamping.
					_final_percentage += (stock_percentage * userUnit.rank);
				}

				//上限とベースラインを加算
				float.TryParse(_rarityUpRates[index].max_correction, out max_percentage);
				float.TryParse(_rarityUpRates[index].rate, out baseline);

				// Only the rank bonus is capped, and the base rate is added afterwards. With max
				// 0.05 and rate 0.1, the example above gives 0.05 + 0.1 = 0.15.
				_final_percentage = Mathf.Clamp(_final_percentage, 0f, max_percentage);
				_final_percentage += baseline;

				List<NaviInfo> randomDialogues = new List<NaviInfo>();
				//レベルアップ可能あり
				if (_dialogList != null && _dialogList.Length > 0)
				{
					int dialogIndex = 0;

					int defaultDialogIndex = 0;
					// Starts at 1, so entry 0 only serves as the first threshold reference through
					// defaultDialogIndex.
					for (int i = 0; i < _dialogList.Length; ++i)
					{
						//レベルアップ可能あり
						if (i != 0
							&& _dialogList[i].scene == 1)
						{
							// A scene 1 line whose threshold the rate reaches replaces the pool
							// when its threshold is above the reference, or joins the pool when
							// equal. It then becomes the new reference. Thresholds 0.1, 0.2, 0.2
							// with a rate of 0.25 leave both 0.2 lines.
							float dialog_rate_min = 0f, dialog_rate_max = 0f;
							float.TryParse(_dialogList[defaultDialogIndex].rate, out dialog_rate_min);
							float.TryParse(_dialogList[i].rate, out dialog_rate_max);

							//※セリフの閾値がNPC毎に違うので
							if (_final_percentage >= dialog_rate_max && dialog_rate_max > dialog_rate_min)
							{
								randomDialogues.Clear();
								randomDialogues.Add(_dialogList[i]);
								defaultDialogIndex = i;
							}

							//セリフの閾値が同一の時があるので
							else if (_final_percentage >= dialog_rate_max && dialog_rate_max == dialog_rate_min)
							{
								randomDialogues.Add(_dialogList[i]);
								defaultDialogIndex = i;
							}
						}
					}

					// % 表示計算
					var rarity5_percentage = 0.0f;
					var rarity4_percentage = 0.0f;
					// Percentages are shown only once all five slots are filled; otherwise both
					// stay 0.
					if (_selectedUnitList.Count == 5)
					{
						// A rarity 5 row puts the whole rate on SR+ and the rest on SR, so 0.15
						// shows SR 85 and SR+ 15. A rarity 4 row puts the rate on SR alone.
						rarity5_percentage = _rarityUpRates[index].rarity == 5 ? _final_percentage : 0.0f;
						if (rarity5_percentage == 0 && _rarityUpRates[index].rarity == 4)
						{
							rarity4_percentage = _final_percentage;
						}
						else if (rarity5_percentage > 0)
						{
							rarity4_percentage = 1.0f - rarity5_percentage;
						}
						else
						{
							rarity4_percentage = 0.0f;
						}
					}
					_lbPercentage.text = string.Format("SR　{0}％　　SR＋　{1}％", rarity4_percentage * 100, rarity5_percentage * 100 );

					// If no scene 1 line passes, the pool is empty and no navigator line is loaded.
					dialogIndex = UnityEngine.Random.Range(0, randomDialogues.Count);

					if (randomDialogues.Count > 0)
					AssetManager.LoadCacheOrDownLoadObject(
						string.Format("card/gasha/gasha_{0}.png", randomDialogues[dialogIndex].img),
						(int)AssetManager.ASSET_LOAD_INFO.ASSET_GAW,
						typeof(Texture),
						(object obj1, ConnectResponceInfo info) =>
						{
							Texture2D texture = obj1 as Texture2D;
							_characterTexture.mainTexture = texture;

							SetTalkDialogue(randomDialogues[dialogIndex]);
							_rootDialogue.SetActive(true);
						},
						null,
						"Image",
						@"Texture/Mission/Pilot/100000");
				}
			}
			//unitが一つも無い
			else
			{
				// With no units, only NOLEVELUP lines are candidates. isFailed records that at
				// least one exists, so Random.Range and the indexing never run on an empty pool.
				int dialogIndex = 0;
				bool isFailed = false;

				List<NaviInfo> randomDialogues = new List<NaviInfo>();
				for (int i = 0; i < _dialogList.Length; ++i)
				{
					//レベルアップ可能なし
					if (_dialogList[i].scene == (int)SCENE.NOLEVELUP)
					{
						dialogIndex = i;
						isFailed = true;
						randomDialogues.Add(_dialogList[i]);
					}
				}

				if (isFailed)
				{
					dialogIndex = UnityEngine.Random.Range(0, randomDialogues.Count);
					AssetManager.LoadCacheOrDownLoadObject(
						string.Format("card/gasha/gasha_{0}.png", randomDialogues[dialogIndex].img),
						(int)AssetManager.ASSET_LOAD_INFO.ASSET_GAW,
						typeof(Texture),
						(object obj1, ConnectResponceInfo info) =>
						{
							Texture2D texture = obj1 as Texture2D;
							_characterTexture.mainTexture = texture;
							SetTalkDialogue(randomDialogues[dialogIndex]);
							_rootDialogue.SetActive(true);
						},
						null,
						"Image",
						@"Texture/Mission/Pilot/100000");
				}

				// With no units, the rate label shows 0 for both grades.
				var stock = 0.0f;
				var baseline2 = 0.0f;
				_lbPercentage.text = string.Format("SR　{0}％　　SR＋　{1}％", stock * 100, baseline2 * 100 );
			}


			// The missing-unit notice shows for one to four units, and the time info only for
			// exactly five.
			_lbMissingUnit.gameObject.SetActive(_selectedUnitList != null && _selectedUnitList.Count > 0 && _selectedUnitList.Count < 5);

			var second = 0;
			// buildNo is 1-based, so dock 2 reads rebuild[1]. A rebuild_time of 5400 seconds shows
			// as 01h:30m:00s; TimeSpan.Hours leaves whole days out.
			int.TryParse(response.rebuild[buildNo - 1].rebuild_time, out second);
			var time = TimeSpan.FromSeconds(second);

			_lbInfo.text = string.Format("所要時間：{0:D2}h:{1:D2}m:{2:D2}s", time.Hours, time.Minutes, time.Seconds);
			_lbInfo.gameObject.SetActive(_selectedUnitList != null && _selectedUnitList.Count == 5);
		}

		protected override void OnStateEnter(RebuildSceneManager.STATE state_)
		{
			Debug.Log("OnStateEnter: " + state_);

			long buildNo = RebuildSceneManager.GetSelectedBuildNo();

			// Added here and removed in OnStateExit, so OnAnimationFinished runs only while this
			// state is active.
			RebuildSceneManager.AddAnimationFinishListener(_state, OnAnimationFinished);

			// Hidden here; OnAnimationFinished shows it again when an item is stored.
			_rebuildItemListObject.gameObject.SetActive(false);

			var selectedUnits = RebuildSceneManager.GetStateData(_state, KEY_SELECTED_UNITS);
			if (selectedUnits != null)
			{
				_selectedUnitList = selectedUnits as ArrayList;
			}

			// Confirm is enabled only with exactly five units.
			bool isEnableConfirmButton = _selectedUnitList != null && _selectedUnitList.Count == 5;
			if (isEnableConfirmButton)
			{
				_uiConfirmButton.gameObject.SetActive(true);
				_uiConfirmDisabledButton.gameObject.SetActive(false);
			}
			else
			{
				_uiConfirmButton.gameObject.SetActive(false);
				_uiConfirmDisabledButton.gameObject.SetActive(true);
			}

			// Build 3 shows as DOCK-03.
			DockNumber.text = "DOCK-0" + buildNo.ToString();
		}

		protected override void OnStateExit(RebuildSceneManager.STATE state_)
		{
			Debug.Log("OnStateExit: " + state_);

			RebuildSceneManager.RemoveAnimationFinishListener(_state, OnAnimationFinished);
			// Stops the typewriter so UpdateDialogue does not keep running after the state is
			// left.
			this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);

		}
	}
}
