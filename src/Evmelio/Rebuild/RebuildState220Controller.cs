/*
 * Runs the list where the player picks material units for a rebuild. When the enter animation
 * ends, it collects leader and member ids from mission, league and tournament parties. It keeps
 * only eligible units that match the saved sort type and hands them to a draggable panel whose
 * callbacks draw icons, check marks and blocks. The selection lives in the base class's sort_objs,
 * and each block update copies it to states 210 and 230. After the first pick, units of other
 * rarity groups are blocked until the selection is empty again.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Rebuild;
using Index = Evmelio.Api.Rebuild.Index;
using Evmelio.Dock;
using Evmelio.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evmelio.Common;
using Gaw.Constants;

namespace Evmelio.Rebuild
{
	public class RebuildState220Controller : AbstractDockSaleSceneController
	{
		/// <summary>
		/// Same string as the 210 controller, so both read and write the same entry.
		/// </summary>
		public const string KEY_SELECTED_UNITS = "selectedUnits";

		[SerializeField]
		protected IconManager _iconManager;
		/** ソートマネージャー */
		[SerializeField]
		protected SortManager _sortManager;
		/** ドラッグ可能パネル */
		[SerializeField]
		protected UIDraggablePanel2 _uiPanel;
		[SerializeField]
		protected UIButton _uiDecisionBtn;
		[SerializeField]
		protected GameObject _rootDialogue;
		/** ナビテクスチャ */
		[SerializeField]
		protected UITexture _characterTexture;
		[SerializeField]
		protected UILabel _characterDialogLabel;
		[SerializeField]
		protected UILabel _characterNameLabel;

		protected int _countCharacterShown;
		public const string INVOKE_CHARACTER_DIALOGUE = "UpdateDialogue";

		private NaviInfo[] _dialogList;
		private RarityUpRates[] _rarityUpRates;
		private NaviInfo _selectedDialog;
		/// <summary>
		/// Leaders of mission parties only; their icons get the leader frame.
		/// </summary>
		private long[] _leaderUnitIds;
		/// <summary>
		/// Members of every mission, league and tournament party; their icons are blocked.
		/// </summary>
		private long[] _partyUnitIds;

		/// <summary>
		/// Rarity group of the first selected unit; 0 means no lock, so no unit is blocked for its
		/// rarity.
		/// </summary>
		private int _targetFocusRarityGroupId;

		/// <summary>
		/// Holds DockResponseManager.units as it was when the list was built, so OnDestroy can put
		/// it back.
		/// </summary>
		public IList temp_units;

		protected override void Awake()
		{
			// Assigned before base.Awake runs, so the field is already set when the base class
			// starts.
			commonMenuManager = RebuildSceneManager.GetCommonMenuManager();

			base.Awake();
		}

		private void Start()
		{
			// Registered once in Start and removed in OnDestroy, rather than on each state entry.
			RebuildSceneManager.AddAnimationFinishListener(RebuildSceneManager.STATE.STATE_220, OnAnimationFinished);
			var selected_units = RebuildSceneManager.GetStateData(RebuildSceneManager.STATE.STATE_220, KEY_SELECTED_UNITS);
			if (selected_units != null)
			{
				// Restores an earlier selection; the first unit's rarity group becomes the lock,
				// so other groups are blocked as soon as icons are drawn.
				sort_objs = selected_units as ArrayList;
				total_select_count = sort_objs.Count;
				if (total_select_count > 0)
				{
					long user_unit_id = 0;
					long.TryParse(sort_objs[0].ToString(), out user_unit_id);
					_targetFocusRarityGroupId = RebuildSceneManager.GetUserUnitByUserUnitId(user_unit_id).rarityGroupId;
				}
			}
		}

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

			_characterDialogLabel.text = _selectedDialog.speech.Substring(0, _countCharacterShown);

			if (_countCharacterShown == _selectedDialog.speech.Length)
			{
				this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			}
		}

		private void OnAnimationFinished()
		{
			var response = ApiManager.GetResponse<Index>();
			var units = _iconManager.GetUnitSortData().ToList();
			// Routes icon taps and long presses to this controller's handlers.
			_iconManager.onSelect = OnPressedIconButton;
			_iconManager.onLongSelect = OnLongPressedIconButton;
			var unitIds = new List<long>();
			var leaderIds = new List<long>();

			foreach (var party in response.mission_parties)
			{
				leaderIds.Add(party.leader_unit_id);

				foreach (var u in party.units)
				{
					unitIds.Add(u.user_unit_id);
				}
			}

			foreach (var party in response.league_parties)
			{
				foreach (var u in party.units)
				{
					unitIds.Add(u.user_unit_id);
				}
			}

			foreach (var party in response.tournament_parties)
			{
				foreach (var u in party.units)
				{
					unitIds.Add(u.user_unit_id);
				}
			}

			_leaderUnitIds = leaderIds.ToArray();
			_partyUnitIds = unitIds.ToArray();

			string[] spilt_s;
			var spilt_t = '-';
			string sSortType;
			string SortType;
			//current sortType
			sSortType = PlayerPrefs.GetString(Application.loadedLevelName + "MsSortinfo1");
			spilt_s = sSortType.Split(spilt_t);

			if (2 > spilt_s.Length) SortType = string.Empty;
			else SortType = spilt_s[1];

			//sortable list
			var selectableList = new List<IDictionary>();
			var rebuildUnits = new List<IDictionary>();

			foreach (var unit in units)
			{
				int iMsType = int.Parse(unit["ms_type"].ToString());
				var iMsSkillType = unit.Contains("skill_ms") ? GAWUtils.GetInt(unit, "skill_ms") : 0;
				//rarity
				int irarity = int.Parse(unit["rarity"].ToString());
				//unitのレアリティを、レアリティーグループに換算する
				int RarityGroupId = Unit.GetRarityGroupId(irarity);

				// Units with ms_type 6 or any nonzero skill_ms are never offered.
				if (iMsType == 6 || iMsSkillType != 0) continue;
				// Eligible units have a rarity group between the material min and max and are
				// known to RebuildSceneManager. rebuildUnits keeps all of them, but only those
				// that also pass the sort filter are shown.
				if (RarityGroupId >= response.material_rarity_min && RarityGroupId <= response.material_rarity_max && RebuildSceneManager.GetUserUnitByUserUnitId(long.Parse(unit["user_unit_id"].ToString())) != null)
				{
					rebuildUnits.Add(unit);
					if (iMsType.ToString() == SortType || SortType == string.Empty) selectableList.Add(unit);
				}
			}

			temp_units = DockResponseManager.units;
			// Publishes every eligible unit to DockResponseManager while this list exists.
			DockResponseManager.rebuild_units = rebuildUnits;

			// The first callback hides a cell's check frame, and the second draws the icon. The
			// last callback resets the scroll and the sort labels.
			_uiPanel.Init(selectableList.Count()
				, (item, index) =>
				{
					if (0 > index || selectableList.Count() <= index) return;

					var chkFrameObj = item.Target.transform.Find("ChkFrame").gameObject;
					chkFrameObj.SetActive(false);
				}
				, (item, index) =>
				{
					if (0 > index || selectableList.Count() <= index) return;

					_iconManager.CreateMSIcon(selectableList, item.Target, index);
					var dockUnitIcon = item.Target.GetComponent<DockUnitIcon>();

					var chkFrame = dockUnitIcon.chkFrame;
					chkFrame.SetActive(false);

					string sStr = dockUnitIcon.userUnitId;
					int iIndex = 1;

					// iIndex is the 1-based position in the selection, so the third selected unit
					// shows 3.
					foreach (var objSortData in sort_objs)
					{
						if (sStr.Equals(objSortData))
						{
							chkFrame.SetActive(true);
							dockUnitIcon.chkFrameLabel.text = iIndex.ToString();

							total_price += dockUnitIcon.salePrice;
						}
						++iIndex;
					}

					// Blocks are applied again after the icon is drawn for this cell.
					SetBlockToIcon(item.Target);
				}
				, () =>
				{
					_uiPanel.ResetPosition();
					_sortManager.SetLabelSort();
					_sortManager.SetLabelInfo();
				}
			);

			// Besides refreshing blocks, this copies the current selection to states 210 and 230.
			UpdateBlocks();

			_dialogList = response.navi_info;
			if (_dialogList != null && _dialogList.Length > 0)
			{
				int dialogIndex = 0;
				bool isFailed = false;
				List<NaviInfo> randomDialogues = new List<NaviInfo>();
				for (int i = 0; i < _dialogList.Length; ++i)
				{
					// ポップアップ ナビ
					if (_dialogList[i].scene == (int)SCENE.NOLEVELUP)
					{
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
			}
			var count = GameObject.Find("SelectCount").GetComponent<UILabel>();
			// Shows the count against the limit, such as 3/5.
			count.text = sort_objs.Count + "/" + max_select_count.ToString();
		}

		private void UpdateBlocks()
		{
			// Only icons tagged MSListIcon are touched; SetBlockToIcon assigns that tag.
			var list_icons = GameObject.FindGameObjectsWithTag("MSListIcon");
			foreach (var list_icon in list_icons)
			{
				SetBlockToIcon(list_icon);
			}
			RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_210, KEY_SELECTED_UNITS, sort_objs);
			RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_230, KEY_SELECTED_UNITS, sort_objs);

		}

		public void SetBlockToIcon(GameObject msListIcon)
		{
			var dockUnitIcon = msListIcon.GetComponent<DockUnitIcon>();
			// The frame and tag are reset first, so an icon drawn for another unit loses an old
			// leader frame.
			dockUnitIcon.frameSprite.spriteName = "frm_unit";
			dockUnitIcon.transform.tag = "MSListIcon";
			dockUnitIcon.SetPartyBlockInfo(_partyUnitIds);
			long userUnitId = long.Parse(dockUnitIcon.userUnitId);

			int rarityGroupId = Unit.GetRarityGroupId(dockUnitIcon.rarity);
			// Leader frame and block take priority, then party block, then the rarity lock. An
			// icon outside all parties with no lock gets no SetBlockEnabled call here.
			if (Array.IndexOf(_leaderUnitIds, userUnitId) != -1)
			{
				dockUnitIcon.frameSprite.spriteName = "frm_unitleader";
				dockUnitIcon.SetBlockEnabled(true);
			}
			else if (Array.IndexOf(_partyUnitIds, userUnitId) != -1)
			{
				dockUnitIcon.SetBlockEnabled(true);
			}
			else if (_targetFocusRarityGroupId > 0)
			{
				// With a lock of 3, units of groups 2 and 4 are blocked and group 3 stays open.
				dockUnitIcon.SetBlockEnabled(rarityGroupId != _targetFocusRarityGroupId);
			}
		}

		protected override void Update()
		{
			// Checked every frame, so the decision button tracks the selection count without each
			// handler updating it.
			_uiDecisionBtn.isEnabled = sort_objs.Count == 5;
		}

		protected void OnReponse(ResponseBase response_)
		{
			var result = response_ as Unlock;
		}

		void OnDestroy()
		{
			// Restores the saved unit list and withdraws the rebuild list published in
			// OnAnimationFinished.
			if (temp_units != null) DockResponseManager.units = temp_units;
			DockResponseManager.rebuild_units = null;
			RebuildSceneManager.RemoveAnimationFinishListener(RebuildSceneManager.STATE.STATE_220, OnAnimationFinished);
		}

		protected ArrayList GetSelectedList()
		{
			return sort_objs;
		}

		public override void OnPressedIconButton(GameObject obj)
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

			var dockUnit = obj.GetComponent<DockUnitIcon>();
			Debug.Log("unitId: " + dockUnit.unitId + " userUnitId: " + dockUnit.userUnitId);

			_uiDecisionBtn.isEnabled = sort_objs.Count == 5;

			// Blocked icons ignore taps; otherwise SelectMSIcon in the base class handles
			// srChkObj.
			if (dockUnit.block.activeInHierarchy) return;
			srChkObj = dockUnit.gameObject;
			SelectMSIcon();

			// The lock is set when the count becomes 1 and lifted when it drops to 0; other counts
			// leave it unchanged.
			int currentCount = sort_objs.Count;
			if (currentCount == 1)
			{
				_targetFocusRarityGroupId = Unit.GetRarityGroupId(dockUnit.rarity);
				UpdateBlocks();
			}
			else if (currentCount == 0)
			{
				_targetFocusRarityGroupId = 0;
				UpdateBlocks();
			}
		}

		public void OnPressedDesisionBtn()
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			var list = GetSelectedList();
			// The same list goes to 210 and 230 before switching back to 210.
			RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_210, KEY_SELECTED_UNITS, list);
			RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_230, KEY_SELECTED_UNITS, list);

			RebuildSceneManager.Instance.ChangeState(RebuildSceneManager.STATE.STATE_210);
		}

		public void OnPressedClearBtn()
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
			var list_icons = GameObject.FindGameObjectsWithTag("MSListIcon");
			foreach (var icon in list_icons)
			{
				icon.gameObject.transform.Find("ChkFrame").gameObject.SetActive(false);
			}
			// Clears after the loop, so the selection is cleared even with no tagged icons.
			sort_objs.Clear();

			// Totals and the counter restart with the selection. The lock is lifted, and the entry
			// is removed from both states.
			total_price = 0;
			total_select_count = 0;

			var count = GameObject.Find("SelectCount").GetComponent<UILabel>();
			count.text = "0/" + max_select_count.ToString();

			_targetFocusRarityGroupId = 0;
			UpdateBlocks();
			RebuildSceneManager.RemoveStateData(RebuildSceneManager.STATE.STATE_210, KEY_SELECTED_UNITS);
			RebuildSceneManager.RemoveStateData(RebuildSceneManager.STATE.STATE_230, KEY_SELECTED_UNITS);
		}
	}
}
