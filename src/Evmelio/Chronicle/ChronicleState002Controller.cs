/*
 * Lets the player pick one rental unit from a cover-flow carousel and confirm renting it. Start
 * requests the rental list, and FillList spawns one carousel item per unit and loads each item's
 * texture asynchronously. Once every load has reported back, it reveals the grid and picks an
 * initial selection. Centering a child in the scroll view, or a change in the cover-flow table,
 * calls SelectedChanged, which moves the highlight tween and refills the info labels. Confirming
 * sends a rent request whose response switches to state 003 with the rented unit stored as state
 * data; both API listeners are removed on state exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Common;

namespace Evmelio.Chronicle
{
	public class ChronicleState002Controller : BaseAnimatedStateViewController
	{
		// 情報エリア
		[SerializeField]
		protected UIGrid MSSelectGrid;
		[SerializeField]
		protected GameObject MSCarouselPrefab;
		[SerializeField]
		protected CoverFlowTable MSScrollTable;				// ダイレクトに呼ばれるやつ
		[SerializeField]
		protected GameObject ConfirmPrefab;					// MS選択確認ウインドウ

		[SerializeField]
		protected UISprite InfoRarity;						// レア度アイコン
		[SerializeField]
		protected UILabel InfoRange;						// 攻撃範囲
		[SerializeField]
		protected UILabel InfoMSName;						// MS名
		[SerializeField]
		protected UILabel InfoMSSkill;						// MSスキル
		[SerializeField]
		protected UILabel InfoMSAttack;						// 攻撃力
		[SerializeField]
		protected UILabel InfoMSDefense;					// 防御力
		[SerializeField]
		protected UILabel InfoMSField;						// 適正
		[SerializeField]
		protected UILabel InfoMSSpeed;						// スピード
		[SerializeField]
		protected UILabel InfoMovement;						// 機動力
		[SerializeField]
		protected UILabel InfoCost;							// 指揮費用

		[SerializeField]
		protected UILabel InfoRequiredPointDescription;		// 獲得条件
		[SerializeField]
		protected UILabel InfoRequiredPointBeforeAcquisition;	// 獲得までのポイント

		[SerializeField]
		protected GameObject RootLeftRightArrows;			// 矢印


		/// <summary>
		/// Carousel items in creation order; an item's position in this list equals its
		/// CarouselIndex, which SelectedChanged and SelectMS use as the index.
		/// </summary>
		private List<MSCarouselItem> MSList = new List<MSCarouselItem>();
		/// <summary>
		/// -1 means nothing is selected yet, so the first SelectedChanged(0) is not skipped by its
		/// equality check.
		/// </summary>
		private int SelectedMSIndex = -1;

		/// <summary>
		/// Counts texture callbacks, failed ones included, so FillList can tell when every item has
		/// finished loading.
		/// </summary>
		private int CountLoadedRentalMS;
		private UIWrapContent WrapContent;		// スクロールポジションの調整をしてもらう
		private UIScrollView ScrollView;
		private UICenterOnChild centerOnChild;
		private MSCarouselItem PreviousSelected;

		public GameObject PrefabRebuildResultAnimation;
		private RebuildAnimationController RootRebuildResultAnimation;

		// レア度名
		private string[] rarityTypeList = {
			"02_rarity_rplus", "02_rarity_sr", "02_rarity_srplus",
		};

		// 適正
		private string[] fieldTypeList = {
			"地上/宇宙", "地上", "宇宙",
		};
		// 攻撃範囲
		private string[] rangeTypeList = {
			"", "", "近", "中", "遠", "格", "", "MA",
		};

		// MS選択
		public void SelectMS()
		{
			// The second callback reads MSList[SelectedMSIndex], so it needs a selection, which
			// exists once FillList has finished loading; the first callback does nothing.
			ConfirmPopupScript confirmPopupScript = GameObject.Instantiate(ConfirmPrefab).GetComponentInChildren<ConfirmPopupScript>();

			// はい OK
			confirmPopupScript.Setup(
			"Are you sure?",
			delegate () {
				return;
			},
			delegate () {
				LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
				// Registered before the request starts; OnStateExit removes it.
				ApiManager.AddResponseListener<RentalUnit>(OnRentUnitResponse);
				ApiManager.StartRequest<RentalUnit>(new Dictionary<string, object>{
					{"user_unit_id", MSList[SelectedMSIndex].Unit.user_unit_id}
				});

				return;
			}
			);
		}

		// 戻る
		public void GotoTop()
		{
			ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_004);
		}

		public void TestChronicleAnimation()
		{
			// Builds a fixed unit and plays the chronicle result animation with it; nothing from
			// the carousel is used.
			Unit unit = new Unit ();
			unit.ms_name = "ニムバス専用ブルーディスティニー２号機";
			unit.unit_id = 3126;
			unit.rarity = 1;

			RebuildAnimationEntity.RebuildAnimationData data = new RebuildAnimationEntity.RebuildAnimationData ();
			// "D4" pads the id to four digits, e.g. 42 becomes "0042" while 3126 stays "3126".
			data.unit_id = unit.unit_id.ToString ("D4");
			data.rarity = unit.rarity;
			data.is_great_success = false;
			data.unit_name = unit.ms_name;
			RootRebuildResultAnimation = GameObject.Instantiate (PrefabRebuildResultAnimation).GetComponentInChildren<RebuildAnimationController> ();

			// When the animation ends, the instantiated prefab's parent object is deactivated
			// rather than destroyed.
			RootRebuildResultAnimation.SetChronicleAnimation (() => {
				RootRebuildResultAnimation.transform.parent.gameObject.SetActive (false);
			}, data);
		}

		// リストに表示する
		private void FillList(RentalUnit[] units)
		{
			// The overlay is shown only for a non-empty list because only the last texture
			// callback dismisses it; with zero units no callback runs.
			if (units.Length > 0) {
				LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
			}

			// Arrows appear only when there is more than one unit to scroll to.
			RootLeftRightArrows.SetActive (units.Length > 1);

			CountLoadedRentalMS = 0;
			// The grid stays hidden until all textures have reported back.
			MSSelectGrid.gameObject.SetActive(false);
			for(int i = 0; i < units.Length; i++) {
				GameObject go = GameObject.Instantiate(MSCarouselPrefab);
				go.transform.parent = MSSelectGrid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;

				MSCarouselItem item = go.GetComponent<MSCarouselItem>();
				StartCoroutine(LoadMSTexture(""+units[i].unit_id,
					delegate(Texture2D texture) {
						// Failed loads are counted too, so one missing texture does not keep the
						// grid hidden.
						CountLoadedRentalMS++;
						if(texture != null) {
							item.SetTexture(texture);
						} else {
							UnityEngine.Debug.LogError("ChronicleState002Controller::FillList () - failed to load texture");
						}
						// Runs on the last callback only. Index 0 is selected first; with more
						// than two items the middle one is centered and selected instead, e.g. 5
						// items: 5/2 is 2 in integer division, so index 2. With 2 items the
						// selection stays at 0.
						if(CountLoadedRentalMS == units.Length) {
							MSSelectGrid.gameObject.SetActive(true);
							MSScrollTable.SelectedChanged = this.SelectedChanged;
							MSScrollTable.defaultSelected = 0;
							SelectedChanged (0);
							MSSelectGrid.Reposition();
							if (MSList.Count == 1) {
								// A single item turns scrolling off.
								ScrollView.enabled = false;
							}
							if(MSList.Count > 2) {
								WrapContent.SortBasedOnScrollMovement();
								GetComponentInChildren<UICenterOnChild>().CenterOn(MSList[Mathf.CeilToInt(MSList.Count/2)].transform);
								MSScrollTable.defaultSelected = (int)(MSList.Count/2);
								SelectedChanged((int)(MSList.Count/2));
							}
							LoadingManager.Instance.Dismiss();
						}
						return;
					}));
				item.CarouselIndex = i;
				item.Unit = units[i];
				MSList.Add(item);
			}
		}

		// MS選択が変わった
		private void SelectedChanged(int idx)
		{
			// Re-centering the already selected item does nothing, so its tween is not restarted.
			if (SelectedMSIndex == idx) {
				return;
			}
			MSCarouselItem item = MSList[idx];
			// The new item's tween turns on and the previous one's turns off; PreviousSelected
			// then takes the new item.
			item.SetTween(true);

			if (PreviousSelected != null) {
				PreviousSelected.SetTween(false);
			}

			SelectedMSIndex = idx;
			SetMSInformation(idx);
			PreviousSelected = MSList[idx];
		}

		// MSの情報
		private void SetMSInformation(int idx)
		{
			// Expects at least one skill, ms_type within 0..7 and field_type within 0..2, since
			// they index arrays. Bracketed hex tags are NGUI colour markup and [-] ends the
			// colour.
			RentalUnit unit = MSList[idx].Unit;

			InfoRarity.spriteName = rarityTypeList[GetIndexFromRarity(unit.rarity)];
			InfoRange.text = string.Format ("【{0}】", rangeTypeList[unit.ms_type]);
			InfoMSName.text = unit.ms_name;
			InfoMSSkill.text = string.Format ("スキル:{0}", unit.skills[0].name);
			InfoMSAttack.text = string.Format ("攻撃力:{0}", unit.attack.ToString());
			InfoMSDefense.text = string.Format ("耐久力:{0}", unit.defense.ToString());
			InfoMSField.text = string.Format ("[0059ff]{0}[-]", fieldTypeList[unit.field_type]);
			InfoMSSpeed.text = string.Format ("スピード:{0}", unit.speed.ToString());
			InfoMovement.text = string.Format ("移動力:{0}", unit.movement.ToString());
			InfoCost.text = string.Format ("必要指揮力:{0}", unit.ms_cost.ToString());
			InfoRequiredPointDescription.text = string.Format("撃破 MS {0} x {1}", unit.terms_unit_name, unit.terms_destory_count);
			// Remaining count is the target minus kills so far, e.g. terms_destory_count 10 and
			// destory_count 3 show 7.
			InfoRequiredPointBeforeAcquisition.text = string.Format("取得まで残り [01FBCF]{0}[-] 機", (unit.terms_destory_count - unit.destory_count));
		}

		private void OnCenter(GameObject centeredObject) 
		{
			// Maps whichever carousel child the scroll view centered back to its list index.
			MSCarouselItem item = centeredObject.GetComponent<MSCarouselItem>();
			SelectedChanged(item.CarouselIndex);
		}



		/// <summary>
		/// Maps rarity to a sprite index: below 8 gives 0, 8 or 9 gives 1, 10 and above gives 2.
		/// </summary>
		private int GetIndexFromRarity(int rarity)
		{
			int index = 0;
			if (rarity < 8) {
				index = 0;
			} else if (rarity < 10) {
				index = 1;
			} else {
				index = 2;
			}

			return index;
		}

		private IEnumerator LoadMSTexture(string unit_id, UnityAction<Texture2D> Callback)
		{
			// Forwards each step of LoadTexture inside this coroutine; LoadTexture ends after
			// starting the request, so Callback arrives later from the request's events.
			IEnumerator ie = LoadTexture(MSTextureURL(unit_id), Callback);
			while (ie.MoveNext ()) {
				yield return ie.Current;
			}
		}

		private IEnumerator LoadTexture(string url, UnityAction<Texture2D> Callback)
		{
			// Waits until Unity's cache system is ready before requesting the bundle.
			while(!Caching.ready) {
				yield return null;
			}

			FenvaTo.ServerRequest.BundleFileRequest req = new FenvaTo.ServerRequest.BundleFileRequest(FenvaTo.GameConfig.AssetHome, new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Image, url, 1));
			req.SuccessRequestEvent += delegate (FenvaTo.ServerRequest.IServerRequest request, object response) {
				AssetBundle bundle = response as AssetBundle;
				if (bundle != null) {
					// The first loaded asset is taken as the texture; Unload(false) frees the
					// bundle but keeps assets already loaded from it.
					UnityEngine.Object[] objs = bundle.LoadAllAssets();
					Texture2D tex = objs[0] as Texture2D;
					Callback(tex);
					bundle.Unload(false);
					GameObject.Destroy(bundle);
				}
			};
			req.FailRequestEvent += delegate(FenvaTo.ServerRequest.IServerRequest request, string reason) {
				UnityEngine.Debug.Log("Error " + reason);
				// Failure passes null so FillList still counts the item as finished.
				Callback(null);
			};

			StartCoroutine(req.Request());
		}

		public static string MSTextureURL(string unitId)
		{
			// e.g. "3126" gives "card/home/home_3126.png".
			return "card/home/home_" + unitId + ".png";
		}

		void Start()
		{
			// Child components are looked up once here; onCenter routes centering to
			// SelectedChanged.
			WrapContent = GetComponentInChildren<UIWrapContent>();
			ScrollView = GetComponentInChildren<UIScrollView> ();
			centerOnChild = GetComponentInChildren<UICenterOnChild>();
			centerOnChild.onCenter = OnCenter;

			// Requests the rental list with units and pilots; the response reaches FillList
			// through OnReponse.
			ApiManager.AddResponseListener<Rental> (OnReponse);
			ApiManager.StartRequest<Rental>(new Dictionary<string, object>{
				{"with_units", 1},
				{"with_pilots", 1},
			});

		}

		protected void OnRentUnitResponse (ResponseBase response_)
		{
			RentalUnit response = response_ as RentalUnit;
			// Switches to state 003, then stores the rented unit under "RentalUnit", the same key
			// State003 exposes as KEY_RENTAL_UNIT.
			ChronicleManager.ChangeState (ChronicleManager.STATE.STATE_003);

			ChronicleManager.SetStateData(ChronicleManager.STATE.STATE_003,"RentalUnit",response);
		}

		protected void OnReponse (ResponseBase response_)
		{
			Rental response = response_ as Rental;
			FillList (response.rental_units);
		}

		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);

			gameObject.SetActive (true);
		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
			// Both listeners are removed so responses arriving after leaving do not reach this
			// view.
			ApiManager.RemoveResponseListener<Rental> (OnReponse);
			ApiManager.RemoveResponseListener<RentalUnit> (OnRentUnitResponse);
		}
	}
}
