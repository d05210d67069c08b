/*
 * Runs the tutorial unit list screen. Awake swaps the DockResponseManager units and pilots for the
 * bundled tutorial JSON, sets the scene's "ms_tab" preference to 0 and fills the scroll list from
 * IconManager sort data. Pressing an icon advances MSPilotTutorial.currentStep, stores that icon's
 * unit id under "dock_user_unit_id" and opens the detail prefab. OnDestroy restores the saved
 * units and pilots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Util;
using HtmlAgilityPack;
using System.Linq;
using Evmelio.Dock;
using System;

public class TutorialMSListSceneManager : AbstractDockSceneController
{
    protected bool isEnd;
    public ArrayList labelSortNameArr = new ArrayList();
    public ArrayList labelInfoNameArr = new ArrayList();
    public GameObject msPilotDetailedPrefab;

	bool dockTutorialCleared;

    /// <summary>
    /// Only units and pilots are saved and replaced here; user and party keep their current values.
    /// </summary>
    IList OriginalUnits;
    IList OriginalPilots;
    public GameObject tutorialRoot;

    public bool IsEnd()
    {
        return isEnd;
    }

    protected override void Awake()
    {
        base.Awake();
        // 戻るボタンの挙動を再設定
        SingletonMonoBehaviour<BackButtonController>.Instance.Clear();

        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 0);

        SetDummyTutorialData();

        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();

        IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
        SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();

        iconManager.onSelect = OnPressedMSButton;

        var units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();
        int dataCount = units_sorting_data.Count<IDictionary>();

        scrollView.Init(dataCount,
            delegate(UIListItem item, int index) {},
            delegate(UIListItem item, int index) {

            // Indices outside 0..dataCount-1 create no icon.
            if (0 > index || dataCount <= index)
            {
                return;
            }

            iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
        },  delegate() {

            scrollView.ResetPosition();
            sortManager.SetLabelSort();
            sortManager.SetLabelInfo();
        });

        // tutorialRoot must be assigned before the coroutine resumes, or SetActive throws; it
        // becomes active about 0.3 s after Awake.
        StartCoroutine(EnableTutorialRoot());

    }

    public void OnPressedMSButton(GameObject obj)
    {
		MSPilotTutorial.currentStep++;

        SoundManager.Instance.LoadAndPlayUISE(
        SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MS_PILOT_ICON), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // パネルを開きます
        string user_unit_id = obj.GetComponent<DockUnitIcon>().userUnitId;

        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject.Instantiate(msPilotDetailedPrefab);
    }

    // ドック画面の破棄処理
    protected override void OnDestroy()
    {
        // ユーザー情報を書き戻し
        DockResponseManager.units = OriginalUnits;
        DockResponseManager.pilots = OriginalPilots;
    } 

    /**
     * ダミーデータを取り込む.
     */
    private void SetDummyTutorialData()
    {
        UnityEngine.Object obj0 = Resources.Load("Dummy/Tutorial/tutorial_dock", typeof(TextAsset));
        TextAsset jsonData = (TextAsset)obj0;
        Debug.Log(jsonData.text);

        IDictionary infodatas = MiniJSON.Json.Deserialize(jsonData.text) as IDictionary;

        // Captured before the overwrite below, so OnDestroy restores the lists from before the
        // tutorial.
        OriginalUnits = DockResponseManager.units;
        OriginalPilots = DockResponseManager.pilots;

        // アイコンとパイロットの取得設定と個別情報ダイアログの管理点を修正
        DockResponseManager.units = infodatas["units"] as IList;
        DockResponseManager.pilots = infodatas["pilots"] as IList;

    }

    private IEnumerator EnableTutorialRoot()
    {
        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 keeps the root inactive.
        yield return new WaitForSeconds(0.3f);
        tutorialRoot.SetActive(true);
    }
}
