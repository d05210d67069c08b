/*
 * Builds the pilot list for the dock sale screen and marks which pilots are already picked. Awake
 * stores the pilot-list tab, shows a loading overlay and sets
 * DockResponseManager.needToGetUnitsData. It then requests the unit index. On success it builds
 * the list, or shows the server error, and in either case sets isEnd. Start builds the list
 * straight away only when that flag is false as Start runs. SetupList drives a recycling scroll
 * view through three callbacks: one for each slot, one for each bound item and one when
 * initialisation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenvaTo.ServerRequest;
using FenvaTo;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Dock;
using MiniJSON;

/// <summary>
/// ドッグ売却精査画面 Scene マネージャー.
/// </summary>
public class DockPilotSaleSceneManager : AbstractDockSaleSceneController {
	public GameObject sortPopPrefab;
	public GameObject sortPopPRPrefab;

	protected bool isEnd; //!< 処理の終了を保持した判断で使用

	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();

	public IDictionary _sellMSList = null;	//!< 売却リスト		

	/// <summary>
	/// テスト用獲得リスト表示
	/// </summary>
	private void SetForDev()
	{
		// Add for debug data !
		object jsonObj = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset));
		// Throws InvalidCastException if the loaded asset is not a TextAsset; a missing asset
		// gives null, and the .text access below then fails.
		TextAsset stubText = (TextAsset)jsonObj;

		Debug.Log(stubText.text);
		IDictionary responseData = Json.Deserialize(stubText.text) as IDictionary;
	    	
		DockResponseManager.units = responseData ["units"] as IList;
		DockResponseManager.pilots = responseData ["pilots"] as IList;
		DockResponseManager.party = responseData ["party"] as IList;
	}

	/// <summary>
	/// 起動時の処理実行
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		/* ***** Start デバッグコード *****/
		if(appMain.isStandAlone){
			return;
		}
		/* ***** End デバッグコード *****/

		//ソート条件格納
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.PilotList);

		// The overlay stays up until something dismisses it; on the request path nothing in this
		// class calls Dismiss.
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);

		DockResponseManager.needToGetUnitsData = true;

		string connectUrl = GameConfig.ServerDomain + "/api/unit/index";
		ServerRequestJson request = CreateCommonRequest(connectUrl, ResponseType.Text, true);
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary response) {
			// An error is shown only when the code is non-zero and the message is non-empty; a
			// non-zero code with an empty message still builds the list.
			if (DockResponseManager.m_response.error.error_code != 0
			 && DockResponseManager.m_response.error.error_message != String.Empty)
			{
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
				                                DockResponseManager.m_response.error.error_message);
			}
			else
			{
				SetupList();
			}
			
			// Set on both branches, so isEnd means the request finished, not that it succeeded.
			isEnd = true;
		};
		AddCommonEvent(request);
		StartCoroutine(request.Request(null));
	}
	
	// Use this for initialization
	void Start () {
		// Awake sets the flag to true on its non-standalone path, so this branch runs only if the
		// flag is false by the time Start executes, for example after Awake returned early in
		// standalone mode.
		if(!(DockResponseManager.needToGetUnitsData)){
			SetupList();

			LoadingManager.Instance.Dismiss();
			isEnd = true;
		}
	}

	private void SetupList()
	{
		GameObject listManager = GameObject.Find ("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find ("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = listManager.GetComponent<IconManager> ();
		SortManager sortManager = listManager.GetComponent<SortManager> ();

		// ソートされたユニットのデータを取得する
		iconManager.onSelect = OnPressedIconButton;
		iconManager.onLongSelect = OnLongPressedIconButton;
		// Passing null as the first argument gives an unfiltered sort; the result is copied into a
		// List so the bind callback can index it.
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData (null, 0).ToList<IDictionary>();

		scrollView.Init (units_sorting_data.Count (), (item, index) => {
			// Each slot starts with its check frame hidden, before any data is bound to it.
			GameObject objChkFrame = item.Target.transform.Find ("ChkFrame").gameObject;
			objChkFrame.SetActive (false);
		}, (item, index) => {
			// Guards against indices outside the data, since the view may ask for positions past
			// the end.
			if (0 > index || units_sorting_data.Count () <= index) {
				return;
			}

			// 設定されたキューに応じて生成する内容をかえる
			iconManager.CreateMSIcon (units_sorting_data, item.Target, index);
			DockUnitIcon dockUnitIcon = item.Target.GetComponent<DockUnitIcon> ();
			// Hidden again on every bind because recycled slots keep the state of the item they
			// showed before.
			GameObject objChkFrame = dockUnitIcon.chkFrame;
			objChkFrame.SetActive (false);
			string chk_user_unit_id = dockUnitIcon.userUnitId;
			int i = 1;
			// i counts from 1 over every entry in sort_objs, so the label shows the position of
			// this unit in the picked order; with sort_objs ["a","b"], a unit "b" shows "2".
			foreach (string user_unit_id in sort_objs) {
				if(chk_user_unit_id.Equals(user_unit_id)){
					objChkFrame.SetActive (true);
					dockUnitIcon.chkFrameLabel.text = i.ToString();
				}
				
				i++;
			}
		}, () => {
			scrollView.ResetPosition();
			sortManager.SetLabelSort();
			sortManager.SetLabelInfo();
		});
	}
}
