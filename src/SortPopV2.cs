/*
 * Lets the player pick the sort key, sort direction, display filter and field type for the MS or
 * pilot list, then re-sorts that list. Start reads each choice from PlayerPrefs under keys
 * prefixed with the scene name and presets the matching toggles; the saved "ms_tab" value decides
 * which key set is used. OnPressedDecisionButton writes the choices back under the same keys,
 * rebuilds the list through the scroll view handed to PopInit, restores selection marks and block
 * settings for the current scene, then closes silently. A direction change runs through an
 * animation object that reveals the opposite button when its Act method is called.
 */
using UnityEngine;
using SortBy = GameDataConstant.SortBy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Common;
using Evmelio.Rebuild;

/// <summary>
/// MS・パイロット一覧のソートポップアップ
/// </summary>
public class SortPopV2 : MonoBehaviour
{

    #region Field

    /// <summary>
    /// 表示状態真偽値
    /// true:表示
    /// false:非表示
    /// </summary>
	private bool isShowing;

    /// <summary>
    /// アニメータ
    /// </summary>
	public Animator animator;

    /// <summary>
    /// ソート項目のトグル
    /// </summary>
    [SerializeField]
    private List<UIToggle> sortObjects;

    /// <summary>
    /// 表示切替のトグル
    /// </summary>
    [SerializeField]
    private List<UIToggle> distanceBtns;

    /// <summary>
    /// 表示切替トグルのラベル
    /// </summary>
    [SerializeField]
    private List<UILabel> distanceBtnLabels;

    public ArrayList SortListNameArr = new ArrayList();

    public ArrayList SortChangeNameArr = new ArrayList();

    /// <summary>
    /// ソートのアセンディングを示すボタン
    /// </summary>
    [SerializeField]
    private GameObject ascBtn;

    /// <summary>
    /// ソートのディセンディングを示すボタン
    /// </summary>
    [SerializeField]
    private GameObject descBtn;

    /// <summary>
    /// 一覧のスクロールビュー
    /// </summary>
	private UIDraggablePanel2 scrollView;

    /// <summary>
    /// Shown by ChgSortAscToDesc while ascBtn is hidden; SortBaseAni1Act hides it again and shows
    /// descBtn.
    /// </summary>
    [SerializeField]
    private GameObject sortBaseAni1;

    /// <summary>
    /// Reset and played forward in SortBaseAni1Act each time the direction switches to descending.
    /// </summary>
    [SerializeField]
    private TweenPosition sortBaseAni1Hilight;

    /// <summary>
    /// Counterpart of sortBaseAni1 for the Desc to Asc change, ending in SortBaseAni2Act, which
    /// shows ascBtn.
    /// </summary>
    [SerializeField]
    private GameObject sortBaseAni2;

    [SerializeField]
    private TweenPosition sortBaseAni2Hilight;

    #endregion Field

    #region Property

    /// <summary>
    /// フィールドのタイプを返す
    /// </summary>
    public int FieldType
    {
        get
        {
            // Reflects the value loaded in Start or set by OnFieldTypeChanged; it reaches
            // PlayerPrefs only when the decision button is pressed.
            return _fieldType;
        }
    }

    #endregion Property

    #region FieldType

    /// <summary>
    /// フィールドのタイプ
    /// </summary>
	private int _fieldType;

    /// <summary>
    /// フィールドのタイプ
    /// </summary>
    [SerializeField]
    protected UIToggle[] fieldTypeGameObjects = new UIToggle[0];

    /// <summary>
    /// フィールドのタイプ
    /// </summary>
    [SerializeField]
    protected int[] fieldTypeIds = new int[0];

    #endregion FieldType

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="_scrollView">_scroll view.</param>
    public void PopInit(UIDraggablePanel2 _scrollView)
    {
        // OnPressedDecisionButton calls Init and ResetPosition on this reference, so PopInit must
        // run before the decision button is pressed.
        scrollView = _scrollView;
    }

    private void Start()
    {
        // The popup starts hidden, so this call shows it before the saved settings are applied.
        Toggle();

        // Player prefからソート情報を取り出す
        string sort_by_distance = String.Empty;
        // These defaults stay when the saved "ms_tab" value matches neither list tab; then no sort
        // toggle is preset, and the empty filter string presets no filter either.
        int sortInt = 0;
        int sortChgInt = 1;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a scene that never saved a field type
        // looks up id 0 below.
        _fieldType = PlayerPrefs.GetInt(Application.loadedLevelName + "fieldType");
        // フィールドタイプのToggleを有効化

        int fieldTypeIndex = Array.IndexOf(fieldTypeIds, _fieldType);
        // An id missing from fieldTypeIds gives -1 and presets no field toggle;
        // fieldTypeGameObjects and fieldTypeIds are parallel arrays, index for index.
        if (fieldTypeIndex != -1)
        {
            fieldTypeGameObjects[fieldTypeIndex].startsActive = true;
        }

        // 保存されたソートタイプに合わせて表示物のソートを設定する
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            // The default "0" matches no filter case below, so no filter starts highlighted.
            sort_by_distance = PlayerPrefs.GetString(Application.loadedLevelName + "MsSortinfo1", "0");
            sortInt = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortInt", (int)SortBy.Lv);
            // Saved values are SortBy members, but sortObjects is ordered by MsSort, so each case
            // translates one into the other; an unlisted value presets nothing.
            switch (sortInt)
            {
	            case (int)SortBy.Lv:
	                sortObjects[(int)GameDataConstant.MsSort.Lv].startsActive = true;
	                break;
	            case (int)SortBy.Rarity:
	                sortObjects[(int)GameDataConstant.MsSort.Rarity].startsActive = true;
	                break;
	            case (int)SortBy.Cost:
	                sortObjects[(int)GameDataConstant.MsSort.Cost].startsActive = true;
	                break;
	            case (int)SortBy.Id:
	                sortObjects[(int)GameDataConstant.MsSort.ID].startsActive = true;
	                break;
	            case (int)SortBy.LastGetDateTime:
	                sortObjects[(int)GameDataConstant.MsSort.Acquisition].startsActive = true;
	                break;
	            case (int)SortBy.MsUpgradeCostAndExpHvAtkPnt:
	                sortObjects[(int)GameDataConstant.MsSort.AttackTotalPower].startsActive = true;
	                break;
	            case (int)SortBy.MsUpgradeCostAndExpHvDfsPnt:
	                sortObjects[(int)GameDataConstant.MsSort.DireTotalPower].startsActive = true;
	                break;
	            case (int)SortBy.MsUpgradeCostAndExpHvRcvPnt:
	                sortObjects[(int)GameDataConstant.MsSort.HealTotalPower].startsActive = true;
	                break;
	            case (int)SortBy.Land:
	                sortObjects[(int)GameDataConstant.MsSort.Ground].startsActive = true;
	                break;
	            case (int)SortBy.Space:
	                sortObjects[(int)GameDataConstant.MsSort.Space].startsActive = true;
	                break;
	            case (int)SortBy.Water:
	                sortObjects[(int)GameDataConstant.MsSort.Water].startsActive = true;
	                break;
            }

            // Without a saved value the MS list defaults to descending.
            sortChgInt = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortChgInt", (int)GameDataConstant.DspListCondition.Desc);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            sort_by_distance = PlayerPrefs.GetString(Application.loadedLevelName + "PilotSortinfo1", "0");
            // Pilot sorts are saved as plain numbers 0 to 6 that equal positions in sortObjects,
            // matching what OnPressedDecisionButton writes for SortInt1 to SortInt7.
            sortInt = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortInt", 0);
            switch (sortInt)
            {
            case 0:
                sortObjects[0].startsActive = true;
                break;
            case 1:
                sortObjects[1].startsActive = true;
                break;
            case 2:
                sortObjects[2].startsActive = true;
                break;
            case 3:
                sortObjects[3].startsActive = true;
                break;
            case 4:
                sortObjects[4].startsActive = true;
                break;
            case 5:
                sortObjects[5].startsActive = true;
                break;
            case 6:
                sortObjects[6].startsActive = true;
                break;
            }
            // Pilot direction also defaults to descending.
            sortChgInt = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortChgInt", (int)GameDataConstant.DspListCondition.Desc);
        }

        char[] delimiter = new char[1] { '-' };
        // The saved string has the form "-token-token", so splitting "-2-7" yields "", "2" and
        // "7"; the empty first token matches no case.
        string[] colorArray = sort_by_distance.Split(delimiter);

        // 保存された表示切替タイプに合わせて色をつける
        foreach (var color in colorArray)
        {
            // Each token presets one filter toggle and colours its label cyan, the colour
            // ChkFilterColor gives the active filter; unknown tokens are ignored.
            switch (color)
            {
                case "5":
                    distanceBtns[0].startsActive = true;
                    distanceBtnLabels[0].color = new Color(0, 1, 1);
                    break;
                case "2":
                    distanceBtns[1].startsActive = true;
                    distanceBtnLabels[1].color = new Color(0, 1, 1);
                    break;
                case "3":
                    distanceBtns[2].startsActive = true;
                    distanceBtnLabels[2].color = new Color(0, 1, 1);
                    break;
                case "4":
                    distanceBtns[3].startsActive = true;
                    distanceBtnLabels[3].color = new Color(0, 1, 1);
                    break;
                case "7":
                    distanceBtns[4].startsActive = true;
                    distanceBtnLabels[4].color = new Color(0, 1, 1);
                    break;
                case "102":
                    distanceBtns[5].startsActive = true;
                    distanceBtnLabels[5].color = new Color(0, 1, 1);
                    break;
                case "100":
                    distanceBtns[6].startsActive = true;
                    distanceBtnLabels[6].color = new Color(0, 1, 1);
                    break;
                case "6":
                    distanceBtns[7].startsActive = true;
                    distanceBtnLabels[7].color = new Color(0, 1, 1);
                    break;
                // Both "6" and "11" preset the toggle at index 7; OnPressedDecisionButton writes
                // one or the other for FightData_btn depending on the tab.
                case "11":
                    distanceBtns[7].startsActive = true;
                    distanceBtnLabels[7].color = new Color(0, 1, 1);
                    break;
                case "101":
                    distanceBtns[8].startsActive = true;
                    distanceBtnLabels[8].color = new Color(0, 1, 1);
                    break;
                case "99":
                    distanceBtns[9].startsActive = true;
                    distanceBtnLabels[9].color = new Color(0, 1, 1);
                    break;
                case "98":
                    distanceBtns[10].startsActive = true;
                    distanceBtnLabels[10].color = new Color(0, 1, 1);
                    break;
                case "103":
                    distanceBtns[11].startsActive = true;
                    distanceBtnLabels[11].color = new Color(0, 1, 1);
                    break;
            }
        }


        // 保存されたソートの向きに合わせて表示する
        if (sortChgInt == (int)GameDataConstant.DspListCondition.Asc)
        {
            // One of the two direction buttons is left active, and OnPressedDecisionButton later
            // reads the direction back from which one is active.
            ascBtn.SetActive(true);
            descBtn.SetActive(false);
        }
        else
        {
            ascBtn.SetActive(false);
            descBtn.SetActive(true);
        }
    }

    #region OnPressedEvent

    /// <summary>
    /// 決定ボタンを押したときの流れ
    /// </summary>
    public void OnPressedDecisionButton()
    {
        // クリック音
        SoundManager.Instance.LoadAndPlayUISE(
                            SoundDiv.SE_PUSH_SORT_SUBMIT_BUTTON.GetSoundName(),
                            SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // The field type is saved whatever the tab, under one key per scene.
        PlayerPrefs.SetInt(Application.loadedLevelName + "fieldType", _fieldType);

        string sortInfo = string.Empty;
        // Tokens are appended in distanceBtns order for each toggle that is on; with only
        // Kinkyori_btn and MA_btn on, the result is "-2-7".
        foreach (var distanceObj in this.distanceBtns)
        {
            if (distanceObj != null && distanceObj.value)
            {
                switch (distanceObj.name)
                {
                    case ("Kinkyori_btn"):
                        sortInfo = sortInfo + "-2";
                        break;
                    case ("Cyukyori_btn"):
                        sortInfo = sortInfo + "-3";
                        break;
                    case ("Enkyori_btn"):
                        sortInfo = sortInfo + "-4";
                        break;
                    case ("Kakutou_btn"):
                        sortInfo = sortInfo + "-5";
                        break;
                    case ("FightData_btn"):
                        // Only the MS tab gets "-6"; any other "ms_tab" value gets "-11".
                        sortInfo = sortInfo + (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList
                            ? "-6"
                            : "-11");
                        break;
                    case ("MA_btn"):
                        sortInfo = sortInfo + "-7";
                        break;
                    case ("MatchData_btn"):
                        sortInfo = sortInfo + "-99";
                        break;
                    case ("SkillData_btn"):
                        sortInfo = sortInfo + "-98";
                        break;
                    case ("Aura_btn"):
                        sortInfo = sortInfo + "-100";
                        break;
                    case ("SkillParts_btn"):
                        sortInfo = sortInfo + "-102";
                        break;
                    case ("Awakeable_btn"):
                        sortInfo = sortInfo + "-101";
                        break;
                    case ("Awaked_btn"):
                        sortInfo = sortInfo + "-103";
                        break;
                    // A toggle name not listed here adds nothing and is only logged.
                    default:
                        Debug.Log("error");
                        break;
                }
            }
        }

        // ソート距離をセット
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            // If "ms_tab" matches neither list tab, the filter, sort key and direction are not
            // saved; only the field type is.
            PlayerPrefs.SetString(Application.loadedLevelName + "MsSortinfo1", sortInfo);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            PlayerPrefs.SetString(Application.loadedLevelName + "PilotSortinfo1", sortInfo);
        }

        int sortInt = 0;
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            // If several sort toggles are on, the last one in sortObjects order wins; if none is
            // on, sortInt stays 0.
            foreach (var sortObj in sortObjects)
            {
                if (sortObj != null && sortObj.value)
                {
                    // Toggles are identified by GameObject name, so a renamed SortInt object falls
                    // to the logged default case.
                    switch (sortObj.name)
                    {
                        case ("SortInt1"):
                            sortInt = (int)SortBy.Lv;
                            break;
                        case ("SortInt2"):
                            sortInt = (int)SortBy.Cost;
                            break;
                        case ("SortInt3"):
                            sortInt = (int)SortBy.Id;
                            break;
                        case ("SortInt4"):
                            sortInt = (int)SortBy.Rarity;
                            break;
                        case ("SortInt5"):
                            sortInt = (int)SortBy.LastGetDateTime;
                            break;
                        case ("SortInt6"):
                            sortInt = (int)SortBy.MsUpgradeCostAndExpHvAtkPnt;
                            break;
                        case ("SortInt7"):
                            sortInt = (int)SortBy.MsUpgradeCostAndExpHvDfsPnt;
                            break;
                        case ("SortInt8"):
                            sortInt = (int)SortBy.MsUpgradeCostAndExpHvRcvPnt;
                            break;
                        case ("SortInt9"):
                            sortInt = (int)SortBy.Land;
                            break;
                        case ("SortInt10"):
                            sortInt = (int)SortBy.Space;
                            break;
                        case ("SortInt11"):
                            sortInt = (int)SortBy.Water;
                            break;
                        default:
                            Debug.Log("error");
                            break;
                    }
                }
            }

            PlayerPrefs.SetInt(Application.loadedLevelName + "MsSortInt", sortInt);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            // A name outside SortInt1 to SortInt7 is logged and leaves sortInt unchanged.
            foreach (var sortObj in sortObjects)
            {
                if (sortObj.value && sortObj != null && sortObj.value)
                {
                    switch (sortObj.name)
                    {
                        case ("SortInt1"):
                            sortInt = 0;
                            break;
                        case ("SortInt2"):
                            sortInt = 1;
                            break;
                        case ("SortInt3"):
                            sortInt = 2;
                            break;
                        case ("SortInt4"):
                            sortInt = 3;
                            break;
                        case ("SortInt5"):
                            sortInt = 4;
                            break;
                        case ("SortInt6"):
                            sortInt = 5;
                            break;
                        case ("SortInt7"):
                            sortInt = 6;
                            break;
                        default:
                            Debug.Log("error");
                            break;
                    }
                }
            }

            PlayerPrefs.SetInt(Application.loadedLevelName + "PilotSortInt", sortInt);
        }

        // When neither button is active, as between a ChgSort method hiding one button and the
        // matching Act method showing the other, 0 is saved.
        int sortChgInt = 0;
        if (ascBtn.activeSelf)
        {
            sortChgInt = (int)GameDataConstant.DspListCondition.Asc;
        }
        else if (descBtn.activeSelf)
        {
            sortChgInt = (int)GameDataConstant.DspListCondition.Desc;
        }

        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "MsSortChgInt", sortChgInt);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "PilotSortChgInt", sortChgInt);
        }

        // 一覧を更新する
        var listManager = GameObject.Find("ListManager");
        // ListManager must exist in the scene with SortManager and IconManager components;
        // SetLabelSort runs here and again after the rebuild.
        listManager.GetComponent<SortManager>().SetLabelSort();

        var iconManager = listManager.GetComponent<IconManager>();
        var sortManager = listManager.GetComponent<SortManager>();
        // Unit data for the chosen field type is fetched into a list that the callbacks below
        // capture.
        var units_sorting_data = iconManager.GetUnitSortData(null, _fieldType).ToList();
        // Init receives the item count and three callbacks: the first only hides an item's check
        // frame, the second fills an item at an index, and the third resets the view and closes
        // this popup.
        scrollView.Init(
            units_sorting_data.Count(),
            (item, index) =>
            {
                // Indexes outside the captured list are ignored, which also covers an empty list.
                if (index < 0 || index >= units_sorting_data.Count())
                {
                    return;
                }
                var check_mark = item.Target.transform.Find("ChkFrame");
                if (check_mark != null)
                {
                    check_mark.gameObject.SetActive(false);
                }
            },
            (item, index) =>
            {
                if (index < 0 || index >= units_sorting_data.Count())
                {
                    return;
                }

                // The icon is filled before its check frame and block settings are adjusted.
                iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
                var check_mark = item.Target.transform.Find("ChkFrame");
                // Looked up for each filled item; it supplies the selection list and block
                // settings in the Rebuild scene.
                var rebuildController = UnityEngine.Object.FindObjectOfType<RebuildState220Controller>();
                if (check_mark != null)
                {
                    check_mark.gameObject.SetActive(false);

                    var dock_sale_script = GameObject.Find("DockSaleSceneScript");
                    var dock_pilot_sale_script = GameObject.Find("DockPilotSaleSceneScript");
                    ArrayList sort_objs = new ArrayList();
                    // The selection list comes from the first manager found, in the order
                    // DockSale, DockPilotSale, Rebuild; with none found it stays empty and no mark
                    // is shown.
                    if (dock_sale_script != null)
                    {
                        sort_objs = dock_sale_script.GetComponent<DockSaleSceneManager>().sort_objs;
                    }
                    else if (dock_pilot_sale_script != null)
                    {
                        sort_objs = dock_pilot_sale_script.GetComponent<DockPilotSaleSceneManager>().sort_objs;
                    }
                    else if (rebuildController != null)
                    {
                        sort_objs = rebuildController.sort_objs;
                    }
                    // Each icon needs a child named user_unit_id with a UILabel holding the id
                    // compared against the selection list.
                    string user_unit_id = item.Target.transform.Find("user_unit_id").GetComponent<UILabel>().text;
                    int checkNumber = 1;
                    // checkNumber is the 1-based position in the selection list: with "12", "40",
                    // "7" and id "40" the frame shows "2"; if the id occurs twice, the later
                    // position is left on the label.
                    foreach (string sort_obj in sort_objs)
                    {
                        if (user_unit_id.Equals(sort_obj))
                        {
                            check_mark.gameObject.SetActive(true);
                            check_mark.Find("Label").GetComponent<UILabel>().text = checkNumber.ToString();
                        }
                        checkNumber++;
                    }
                }

                // Block想定で計算開始
                var dockPartySettingScript = GameObject.Find("DockPartySettingScript");
                var missionPartyManager = GameObject.Find("MissionPartyManager");

                // Block settings go to the first that exists of DockPartySettingScript,
                // MissionPartyManager or the Rebuild controller; in other scenes none are applied.
                if (dockPartySettingScript != null)
                {
                    dockPartySettingScript.GetComponent<DockPartySettingScript>().SetBlockToIcon(item.Target);
                }
                else if (missionPartyManager != null)
                {
                    missionPartyManager.GetComponent<MissionPartyManager>().SetBlockToIcon(item.Target);
                }
                else if (rebuildController != null)
                {
                    rebuildController.SetBlockToIcon(item.Target);
                }

                // Raised once per filled item, after its icon, mark and block are set.
                iconManager.onListUpdate.Invoke();
            },
            () =>
            {
                // The scroll position and sort labels are refreshed before the scene's selection
                // is cleared.
                scrollView.ResetPosition();
                sortManager.SetLabelSort();
                sortManager.SetLabelInfo();
                // Sale scenes zero their selection count and run ClearFunction, and the Rebuild
                // scene runs its clear button handler; other scenes keep their selection.
                if (Application.loadedLevelName == "DockSale")
                {
	                var dockSaleSceneManager = GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>();
	                dockSaleSceneManager.total_select_count = 0;
	                dockSaleSceneManager.ClearFunction();
                }
                else if (Application.loadedLevelName == "DockPilotSale")
                {
	                var dockPilotSaleSceneManager = GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>();
	                dockPilotSaleSceneManager.total_select_count = 0;
	                dockPilotSaleSceneManager.ClearFunction();

                }
                else if (Application.loadedLevelName == "Rebuild")
                {
                    var rebuildController = UnityEngine.Object.FindObjectOfType<RebuildState220Controller>();
                    if (rebuildController != null)
                    {
                        rebuildController.OnPressedClearBtn();
                    }
                }

                // ソートを閉じる
                removeMenuSub(true);
            });
    }

    #endregion OnPressedEvent

    /// <summary>
    /// ポップアップの表示/非表示を切り替える
    /// </summary>
    public void Toggle()
    {
        // Showing moves the popup to local (2000, 0, 0) and fires start; hiding fires close and
        // leaves the position as it is.
        if (!isShowing)
        {
            // 表示
            this.gameObject.transform.localPosition = new Vector3(2000, 0, 0);
            this.animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            // 非表示
            this.animator.SetTrigger("close");
            isShowing = false;
        }
    }

    /// <summary>
    /// Removes the menu.
    /// </summary>
    public void removeMenu()
    {
        // Closes with the popup close sound; the decision path calls removeMenuSub(true) instead,
        // after its own submit sound.
        removeMenuSub(false);
    }

    /// <summary>
    /// Removes the menu.
    /// </summary>
    /// <param name="silent">Sound silent?</param>
    public void removeMenuSub(bool silent)
    {
        if (!silent)
        {
            SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        }
        // The whole popup object is destroyed here, with no close trigger sent to the animator.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Changes the field type.
    /// </summary>
    /// <param name="toggle_">When Toggle changed.</param>
    public void OnFieldTypeChanged(UIToggle toggle_)
    {
        int index = Array.IndexOf(fieldTypeGameObjects, toggle_);
        // Starts from All, so a toggle switched off, or one absent from fieldTypeGameObjects,
        // gives All; a toggle switched on at index 2 sets fieldTypeIds[2].
        _fieldType = (int)GameDataConstant.FieldType.All;
        if (toggle_.value && index != -1)
        {
            _fieldType = fieldTypeIds[index];
        }
    }

    /// <summary>
    /// 方法色つけ
    /// </summary>
    /// <param name="obj">Object.</param>
    public void ChkMethodColor(GameObject obj)
    {
        // obj must carry a UIToggle, and a UILabel on itself or a child; the first label found is
        // recoloured.
        var toggle = obj.GetComponent<UIToggle>();
        var text= obj.GetComponentInChildren<UILabel>();
        // Cyan marks a selected option and white an unselected one, the same pair used for filter
        // labels.
        if (toggle.value)
        {
            text.color = new Color(0, 1, 1);
        }
        else
        {
            text.color = new Color(1, 1, 1);
        }
    }

    /// <summary>
    /// フィルター色付と、一個しか同時に選択できないようにする機能
    /// </summary>
    /// <param name="obj">Object.</param>
    public void ChkFilterColor(GameObject obj)
    {
        SoundManager.Instance.LoadAndPlayUISE(
                            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                            SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // index walks distanceBtns and distanceBtnLabels together, so both lists must hold
        // matching entries in the same order.
        int index = 0;
        foreach (var distanceObj in distanceBtns)
        {
            // Each other filter is switched off and whitened, compared by GameObject name, which
            // keeps at most one filter on at a time.
            if (distanceObj != null && distanceObj.name != obj.name)
            {
                distanceObj.value = false;
                distanceBtnLabels[index].color = new Color(1, 1, 1);
            }
            index++;
        }

        Debug.Log(obj.transform.Find("Label").GetComponent<UILabel>().color);

        // The pressed label flips on its red channel: white (r = 1) becomes cyan and cyan (r = 0)
        // becomes white, so the colour follows each press, not the toggle's value.
        if (obj.transform.Find("Label").GetComponent<UILabel>().color.r == 1)
        {
            obj.transform.Find("Label").GetComponent<UILabel>().color = new Color(0, 1, 1);
        }
        else
        {
            obj.transform.Find("Label").GetComponent<UILabel>().color = new Color(1, 1, 1);
        }


    }

    #region SortButtonAction

    /// <summary>
    ///Asc -> Desc の変換を行う
    /// </summary>
    public void ChgSortAscToDesc()
    {
        // クリック音
        SoundManager.Instance.LoadAndPlayUISE(
                            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                            SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // ascBtn hides and the animation object shows; descBtn appears only when SortBaseAni1Act
        // is called, so until then neither direction button is active.
        ascBtn.SetActive(false);
        sortBaseAni1.SetActive(true);
    }

    /// <summary>
    /// Desc -> Asc の変換を行う
    /// </summary>
    public void ChgSortDescToAsc()
    {
        // クリック音
        SoundManager.Instance.LoadAndPlayUISE(
                            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                            SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Mirror of ChgSortAscToDesc: descBtn hides now and ascBtn returns in SortBaseAni2Act.
        descBtn.SetActive(false);
        sortBaseAni2.SetActive(true);
    }

    /// <summary>
    /// アニメシーケンスを簡単にする
    /// </summary>
    public void SortBaseAni1Act()
    {
        // 使わないNGUI解除
        sortBaseAni1.SetActive(false);
        // Hilightの位置をリセット
        sortBaseAni1Hilight.ResetToBeginning();
        // オープニングアニメを起動
        sortBaseAni1Hilight.PlayForward();

        // 使うNGUIを有効化
        descBtn.SetActive(true);
    }

    /// <summary>
    /// アニメシーケンスを簡単にする
    /// </summary>
    public void SortBaseAni2Act()
    {
        // 使わないNGUI解除
        sortBaseAni2.SetActive(false);
        // Hilightの位置をリセット
        sortBaseAni2Hilight.ResetToBeginning();
        // オープニングアニメを起動
        sortBaseAni2Hilight.PlayForward();

        // 使うNGUIを有効化
        ascBtn.SetActive(true);
    }

    #endregion SortButtonAction
}
