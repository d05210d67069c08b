/*
 * Builds a scrolling list of the player's units that can be awakened, and opens a detail popup
 * when one is tapped. Awake shows a loading overlay, sets the page labels and requests the unit
 * index from the server. The request's success handler either shows the server error or calls
 * SetupList. Start calls SetupList directly only when needToGetUnitsData is false. SetupList
 * filters DockResponseManager.units through GetAwakeableUnits, and isEnd records that loading has
 * finished.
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


public class MSAwakeListSceneManager : AbstractDockSceneController {

	public GameObject msPilotDetailedPrefab;
	protected bool	isEnd;

	/// <summary>
	/// Becomes true after the request handler or Start has finished, so other code can poll it to
	/// know loading is over.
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

		// 初回入場時は、MSとして処理する(2)
		int ms_tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");

		umt.startsActive = true;

		page_title.text = "覚醒可能MS一覧";
		page_title_label2.text = "所持MS";

		// With this flag true when Start runs, Start skips its own SetupList call and leaves list
		// building to the request handler below.
		DockResponseManager.needToGetUnitsData = true;

		ServerRequestJson req_unit_index = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index", ResponseType.Text);
		req_unit_index.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary response) {
			// An error is shown only when the code is non-zero and the message is non-empty; if
			// either check fails, the list is built instead.
			if (DockResponseManager.m_response.error.error_code != 0  && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// 対象のMSを覚醒可能か判別しリストを作る
				// リストを作る
				SetupList();
			}
			// Set on both branches, so IsEnd also reports completion after a server error.
			isEnd = true;
		};
		AddCommonEvent(req_unit_index);
		StartCoroutine(req_unit_index.Request());
	}

	/// <summary>
	/// Awake sets needToGetUnitsData only when it does not return early. When the flag is false
	/// here, this builds the list from units already loaded and dismisses the loading overlay
	/// itself.
	/// </summary>
	void Start() {
		if (!DockResponseManager.needToGetUnitsData) {
			SetupList ();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();

			isEnd = true;
		}
	}

	/// <summary>
	/// Keeps every unit for which GAWUtils.CanUnitAwake returns true, in the original order; an
	/// empty units list gives an empty result.
	/// </summary>
	private List<IDictionary> GetAwakeableUnits() {
		var units = DockResponseManager.units;
		var retList = new List<IDictionary>();
		foreach(IDictionary unit in units) {
            if (GAWUtils.CanUnitAwake(unit)) retList.Add(unit);
		}
		return retList;
	}

	private void SetupList() {
		int ms_tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");

		GameObject lm = GameObject.Find("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();

		IconManager iconManager = lm.GetComponent<IconManager>();
		SortManager sortManager = lm.GetComponent<SortManager>();

		// Icon taps are routed to OnPressedMSButton, which opens the detail popup for the tapped
		// unit.
		iconManager.onSelect = OnPressedMSButton;

		var units_sorting_data = GetAwakeableUnits().ToList();

		scrollView.Init(units_sorting_data.Count(), delegate(UIListItem item, int index) {
		}, delegate(UIListItem item, int index) {
			// Indexes outside 0..Count-1 are ignored, so with 3 awakeable units index 3 returns
			// without creating an icon.
			if(0 > index || units_sorting_data.Count() <= index) {
				return;
			}
			iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
		},
		delegate() {
			scrollView.ResetPosition();

			sortManager.SetLabelInfo();

			UILabel getMSLabel2 = GameObject.Find("PageTitle/GetMS_data").GetComponent<UILabel>();
			// The count shown is the number of awakeable units, not all owned units.
			getMSLabel2.text = units_sorting_data.Count.ToString();
		});
	}

	public void SortTabClose() {
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Only the one object found with this tag is destroyed.
		GameObject alert = GameObject.FindGameObjectWithTag("SortPopPanel");
		// Listを並び替えない場合があるのでSortしない
		Destroy(alert);			
	}

	public void OnPressedMSButton(GameObject obj) {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		string user_unit_id = obj.GetComponent<DockUnitIcon>().userUnitId;

		// The id is stored before Instantiate, so the key already holds this unit's id when the
		// new popup's Awake runs.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		GameObject popup = Instantiate(msPilotDetailedPrefab) as GameObject;
	}

	public void OnPressedBackButton() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	/// <summary>
	/// Replaces the shared unit and pilot lists with those in a bundled JSON text resource; a key
	/// that is absent, or not a list, sets the field to null.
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
