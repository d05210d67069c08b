/*
 * Builds the dock's scrolling list of owned units and handles its buttons. Awake shows a loading
 * screen, flags that unit data must be fetched, and requests /api/unit/index; the success callback
 * then builds the list or shows the stored error. Start builds the list from data already held
 * only when that flag is false. isEnd is set once either path has run, and IsEnd reports it.
 * Pressing a unit icon saves its user unit id to PlayerPrefs and opens the decision popup.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using HtmlAgilityPack;
using UnityEngine;
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Dock;

/// <summary>
/// ドック画面 機体コントロールクラス
/// </summary>
public class DockMSMixListSceneManager : AbstractDockSceneController
{

	/// <summary>
	/// 項目情報名を格納する
	/// </summary>
 	public ArrayList labelSortNameArr = new ArrayList();
	
	/// <summary>
	/// アイテム情報名を格納する
	/// </summary>
	public ArrayList labelInfoNameArr = new ArrayList();
	/// <summary>
	/// 処理が終わっているかどうかフラグ
	/// </summary>
	protected bool isEnd = false;


	// 仮のボタン
	public GameObject DesitionPopPrefab;
	public GameObject sortPopPrefab;
    public GameObject sortPopPRPrefab;

    /// <summary>
	/// Devidentバージョン時のデータ読み込み
	/// </summary>
    private void SetForDev()
    {
		// ロード
		var obj = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset));
		var textAssetData = (TextAsset)obj;
		Debug.Log(textAssetData.text);
        IDictionary jsonResponse = MiniJSON.Json.Deserialize(textAssetData.text) as IDictionary;
        DockResponseManager.units = jsonResponse["units"] as IList;
        DockResponseManager.pilots = jsonResponse["pilots"] as IList;
    }

    /// <summary>
    /// Unityタイミング
    /// </summary>
    protected override void Awake ()
    {
        base.Awake();

		// In standalone mode no request is made, the loading screen is not shown and the fetch
		// flag is left unchanged, so building the list is left to Start.
		if (appMain.isStandAlone) {
			return;
		}

		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab");
        DockResponseManager.needToGetUnitsData = true;
        // パイロットのデータの方も取ってくる
        ServerRequestJson loginRequest = CreateCommonRequest(
            GameConfig.ServerDomain + "/api/unit/index",
            ResponseType.Text,
            true);
        loginRequest.SuccessRequestEvent +=
            delegate(ServerRequestJson req, IDictionary response)
            {

                // The error is read from DockResponseManager.m_response, not from the callback's
                // response. Both a non-zero code and a non-empty message are needed for the error
                // to be shown.
                if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
                    // エラーメッセージ表示
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
                } else {
                    // 項目の値をセットする
                    SetupList();
                }
                // Set whether or not an error was shown.
                isEnd = true;
            };
		AddCommonEvent (loginRequest);
        StartCoroutine(loginRequest.Request());
    }
    void Start()
    {
        // 既にデータをダウンロードしている場合、最後の返ってきたのを使って描写する
		if (!DockResponseManager.needToGetUnitsData) {
            SetupList();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
			isEnd = true;
        }
    }
	
	/// <summary>
	/// Sorts the units through IconManager, then gives the scroll view the count and its callbacks;
	/// icons are created only for indexes inside the sorted list.
	/// </summary>
	private void SetupList() {
		// リスト一覧を作る
        GameObject listManager = GameObject.Find ("ListManager");
        UIDraggablePanel2 scrollView = GameObject.Find ("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = listManager.GetComponent<IconManager> ();
		SortManager sortManager = listManager.GetComponent<SortManager> ();
		iconManager.onSelect = this.OnPressedMSButton;
        List<IDictionary> units_sorting_data = iconManager.GetUnitSortData().ToList();
        
        scrollView.Init(
            units_sorting_data.Count(),
            delegate(UIListItem item, int index) {
                // 特に処理なし
            },
            delegate(UIListItem item, int index) {
                // 初期化
                if (0 <= index && units_sorting_data.Count() > index)
                {
                    iconManager.CreateMSIcon(
                        units_sorting_data,
                        item.Target,
                        index);
                }
            },
            delegate() {
                // Once the view is set up, its position is reset and this scene's info mode keys
                // are set to 0 before the labels are refreshed.
                scrollView.ResetPosition();
                sortManager.SetLabelSort();
                PlayerPrefs.SetInt (Application.loadedLevelName + "MsInfoInt", 0);
                PlayerPrefs.SetInt (Application.loadedLevelName + "PilotInfoInt", 0);
                sortManager.SetLabelInfo();
            }
        );
        
    }

	/// <summary>
	/// ボタンの処理です。
	/// </summary>
	public void OnPressedSortTabButton() {
        SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// A missing ms_tab key reads as 0 and opens sortPopPrefab; any other value opens
		// sortPopPRPrefab.
		if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0) {
			Instantiate (sortPopPrefab);
		} else {
			Instantiate (sortPopPRPrefab);
		}

	}
	public void SortTabClose() {
        SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// popの削除
		Destroy (GameObject.FindGameObjectWithTag ("SortPopPanel"));
	}

	public void OnPressedMSButton(GameObject obj)
	{
        SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string userUnitId = obj.GetComponent<DockUnitIcon> ().userUnitId;
        // Stores the pressed icon's user unit id under dock_user_unit_id before the decision popup
        // is created.
        PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
		Instantiate (DesitionPopPrefab);

	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Leaves the screen through the shared back-button stack.
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

    /// <summary>
    /// 処理が終わっているかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsEnd()
    {
        return isEnd;
    }
}
