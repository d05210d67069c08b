/*
 * Builds the owned MS or pilot list for the dock, depending on which tab was last stored for this
 * scene, and opens a detail popup when an icon is tapped. Awake sets the tab toggles and titles
 * from the stored tab, then requests the unit index from the server. The success handler shows the
 * server error or calls SetupList, and sets isEnd either way. Start builds the list directly only
 * when needToGetUnitsData is false. SetupList takes its rows from IconManager.GetUnitSortData and
 * writes the owned count for the current tab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Common;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class MSListSceneManager : AbstractDockSceneController {

	public GameObject msPilotDetailedPrefab;
	protected bool	isEnd;

	/// <summary>
	/// Lets other code poll whether the list has been built or an error shown.
	/// </summary>
	public bool IsEnd()
	{
		return isEnd;
	}

	protected override void Awake() {
		base.Awake();

		// バトル直後は読み込まない
		if (appMain.isStandAlone) {
			return;
		}

		SingletonMonoBehaviour<LoadingManager>.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);

		// PlayerPrefsにこのシーンのシーン名を保存
		PlayerPrefs.SetString("dock_scene_last_visited", Application.loadedLevelName);

		UILabel page_title = GameObject.Find("PageTitle/Title").GetComponent<UILabel>();
		UILabel page_title_label2 = GameObject.Find("PageTitle/GetMS").GetComponent<UILabel>();

		UIToggle umt = GameObject.Find("TabMS").GetComponent<UIToggle>();
		UIToggle upt = GameObject.Find("TabPR").GetComponent<UIToggle>();

		// 初回入場時は、MSとして処理する(2)
		int ms_tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");

		// GetInt returns 0 for a missing key, so ms_tab is 0 on first entry; 1 selects the pilot
		// tab, and any other value leaves both toggles and titles as set in the scene.
		switch (ms_tab) {
		case 0:
			umt.startsActive = true;
			upt.startsActive = false;

			page_title.text = "MS一覧";
			page_title_label2.text = "所持MS";
			break;
		case 1:
			umt.startsActive = false;
			upt.startsActive = true;

			page_title.text = "パイロット一覧　　";
			page_title_label2.text = "所持パイロット";
			break;
		}

		// Because this is true when Start runs, Start skips SetupList and the request handler
		// below builds the list.
		DockResponseManager.needToGetUnitsData = true;

		ServerRequestJson req_unit_index = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index", ResponseType.Text);
		req_unit_index.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary response) {
			// Both a non-zero code and a non-empty message are needed to show the error; otherwise
			// the list is built.
			if (DockResponseManager.m_response.error.error_code != 0  && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// リストを作る
				SetupList();
			}
			isEnd = true;
		};
		AddCommonEvent(req_unit_index);
		StartCoroutine(req_unit_index.Request());
	}

	void Start() {
		// Reached when Awake did not set the flag. Builds the list from data already loaded and
		// dismisses the loading overlay.
		if (!DockResponseManager.needToGetUnitsData) {
			SetupList ();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();

			isEnd = true;
		}
	}

	private void SetupList() {
		// Read again here because the count label at the end depends on the tab.
		int ms_tab = UnityEngine.PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");

		GameObject lm = GameObject.Find("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();

		IconManager iconManager = lm.GetComponent<IconManager>();
		SortManager sortManager = lm.GetComponent<SortManager>();

		iconManager.onSelect = OnPressedMSButton;

		// The rows come from IconManager.GetUnitSortData, copied into a new list that the
		// delegates below capture.
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();

		scrollView.Init(units_sorting_data.Count(), delegate(UIListItem item, int index) {
		}, delegate(UIListItem item, int index) {
			// Indexes outside 0..Count-1 are ignored, so with 4 rows index 4 creates no icon.
			if(0 > index || units_sorting_data.Count() <= index) {
				return;
			}
			iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
		},
		delegate() {
			scrollView.ResetPosition();

			sortManager.SetLabelSort();
			sortManager.SetLabelInfo();

			UILabel getMSLabel2 = GameObject.Find("PageTitle/GetMS_data").GetComponent<UILabel>();

			// Shows the full size of the units or pilots list for the current tab, not the number
			// of rows built; a tab value other than 0 or 1 leaves the label unchanged.
			switch (ms_tab) {
			case 0:
				getMSLabel2.text = DockResponseManager.units.Count.ToString ();
				break;
			case 1:
				getMSLabel2.text = DockResponseManager.pilots.Count.ToString ();
				break;
			}
		});
	}

	public void SortTabClose() {
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject alert = GameObject.FindGameObjectWithTag("SortPopPanel");
		// Listを並び替えない場合があるのでSortしない
		Destroy(alert);			
	}

	public void OnPressedMSButton(GameObject obj) {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		string user_unit_id = obj.GetComponent<DockUnitIcon>().userUnitId;

		// Stored before Instantiate, so the new popup's Awake already sees this unit's id under
		// the key.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		GameObject popup = Instantiate(msPilotDetailedPrefab) as GameObject;
	}

	public void OnPressedBackButton() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	/// <summary>
	/// Overwrites the shared unit and pilot lists with those in a bundled JSON text resource;
	/// absent or non-list keys become null.
	/// </summary>
	private void SetForDev() {
		var objData = Resources.Load("Dummy/Tutorial/Dock/dock_dummy", typeof(TextAsset));
		TextAsset jsonObj = (TextAsset)objData;
		Debug.Log(jsonObj.text);
		IDictionary json = Json.Deserialize(jsonObj.text) as IDictionary;

		DockResponseManager.units = json["units"] as IList;
		DockResponseManager.pilots = json["pilots"] as IList;
	}
}
