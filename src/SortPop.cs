/*
 * Drives a sort-and-filter popup for a unit list and keeps its choices in PlayerPrefs under keys
 * prefixed with the current scene name. Start opens the popup and reads the saved values for
 * whichever tab the ms_tab key names, MsList or PilotList: the field type, the filter code string,
 * the sort index and the direction. It pre-checks the matching toggles and shows the ascending or
 * descending button. While the popup is open, the toggle callbacks update _fieldType, the label
 * colours and the direction buttons. OnPressedDecisionButton writes everything back under the same
 * keys, rebuilds the scroll view from the re-sorted list and closes the popup.
 */
using Evmelio.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every object it touches is found by name or tag at call time, so renaming SortBase, ListManager,
/// UnitScrollView, the SortInt or *_btn objects, or retagging the MSSortInfo1/MSSortInfo2 toggles
/// breaks both loading and saving.
/// </summary>
public class SortPop : MonoBehaviour
{
    /// <summary>
    /// Flips on each Toggle call and starts false, so the first Toggle, made from Start, takes the
    /// opening branch.
    /// </summary>
    private bool isShowing;
    public ArrayList SortListNameArr = new ArrayList();
    public ArrayList SortChangeNameArr = new ArrayList();
    public Animator animator;
    /// <summary>
    /// Field type id taken from fieldTypeIds; 0 means no field toggle is on. The decision button
    /// saves it under the scene name plus "fieldType".
    /// </summary>
    private int _fieldType;
    [SerializeField]
    protected UIToggle[] fieldTypeGameObjects = new UIToggle[0];
    [SerializeField]
    protected int[] fieldTypeIds = new int[0];
    /// <summary>
    /// When true, the rebuilt list is passed through MissionPartyManager.UnitLimitedCondition
    /// before it is shown.
    /// </summary>
    public bool pvpFlag;
    /// <summary>
    /// Stays false until ChkMethodColor first sees a checked toggle; that first checked call plays
    /// no sound, and later ones do.
    /// </summary>
    private bool isPassed;
    private static Dictionary<string, int> ccc;

    private void Start()
    {
        // Shows the popup before the saved state is applied.
        this.Toggle();
        string str = string.Empty;
        int num = 0;
        int num2 = 1;
        // GetInt returns 0 for a missing key, and 0 pre-checks a toggle only if fieldTypeIds
        // contains 0.
        this._fieldType = PlayerPrefs.GetInt(Application.loadedLevelName + "fieldType");
        // An id that is not in fieldTypeIds gives -1, so every field toggle is left off.
        int num3 = Array.IndexOf<int>(this.fieldTypeIds, this._fieldType);
        if (num3 != -1)
        {
            this.fieldTypeGameObjects[num3].startsActive = true;
        }
        // Only the MsList and PilotList tabs load saved state; for any other tab str stays empty
        // and num2 stays 1, so only DescBtn is shown.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            // Filter codes default to "0", which matches no case in the loop below, so no filter
            // is pre-checked.
            str = PlayerPrefs.GetString(Application.loadedLevelName + "MsSortinfo1", "0");
            num = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortInt", 0);
            // MsList indices map to toggles out of order: 1 to SortInt4, 2 to SortInt2, 3 to
            // SortInt5, 4 to SortInt3, and from 5 on index n goes to SortInt(n+1).
            // OnPressedDecisionButton applies the inverse mapping, so the two must change
            // together. Values outside 0–10 check nothing.
            switch (num)
            {
                case 0:
                    GameObject.Find("SortInt1").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 1:
                    GameObject.Find("SortInt4").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 2:
                    GameObject.Find("SortInt2").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 3:
                    GameObject.Find("SortInt5").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 4:
                    GameObject.Find("SortInt3").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 5:
                    GameObject.Find("SortInt6").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 6:
                    GameObject.Find("SortInt7").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 7:
                    GameObject.Find("SortInt8").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 8:
                    GameObject.Find("SortInt9").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 9:
                    GameObject.Find("SortInt10").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 10:
                    GameObject.Find("SortInt11").GetComponent<UIToggle>().startsActive = true;
                    break;
            }
            // Direction flag: 0 shows AscBtn and any other value shows DescBtn; the default is 1.
            num2 = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortChgInt", 1);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            str = PlayerPrefs.GetString(Application.loadedLevelName + "PilotSortinfo1", "0");
            num = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortInt", 0);
            // PilotList indices are linear: index n checks SortInt(n+1), and values outside 0–6
            // check nothing.
            switch (num)
            {
                case 0:
                    GameObject.Find("SortInt1").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 1:
                    GameObject.Find("SortInt2").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 2:
                    GameObject.Find("SortInt3").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 3:
                    GameObject.Find("SortInt4").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 4:
                    GameObject.Find("SortInt5").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 5:
                    GameObject.Find("SortInt6").GetComponent<UIToggle>().startsActive = true;
                    break;

                case 6:
                    GameObject.Find("SortInt7").GetComponent<UIToggle>().startsActive = true;
                    break;
            }
            num2 = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortChgInt", 1);
        }
        char[] separator = new char[] { '-' };
        // The saved string begins with a dash, so Split yields a leading empty element that
        // matches no case. For example, "-2-99" gives "", "2", "99" and pre-checks Kinkyori_btn
        // and MatchData_btn.
        string[] strArray2 = str.Split(separator);
        foreach (string str2 in strArray2)
        {
            switch (str2)
            {
                case "2":
                    GameObject.Find("Kinkyori_btn").GetComponent<UIToggle>().startsActive = true;
                    // Cyan (0,1,1) marks a checked filter label; ChkFilterColor reads the red
                    // channel of this colour to decide how to flip it.
                    GameObject.Find("Kinkyori_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "3":
                    GameObject.Find("Cyukyori_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Cyukyori_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "4":
                    GameObject.Find("Enkyori_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Enkyori_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "5":
                    GameObject.Find("Kakutou_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Kakutou_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                // Codes 6 and 11 both restore FightData_btn, because the decision button saves it
                // as 6 on the MsList tab and as 11 otherwise.
                case "6":
                    GameObject.Find("FightData_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("FightData_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "7":
                    GameObject.Find("MA_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("MA_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "11":
                    GameObject.Find("FightData_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("FightData_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "99":
                    GameObject.Find("MatchData_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("MatchData_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "98":
                    GameObject.Find("SkillData_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("SkillData_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "100":
                    GameObject.Find("Aura_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Aura_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "101":
                    GameObject.Find("Awakeable_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Awakeable_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "102":
                    GameObject.Find("SkillParts_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("SkillParts_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;

                case "103":
                    GameObject.Find("Awaked_btn").GetComponent<UIToggle>().startsActive = true;
                    GameObject.Find("Awaked_btn").transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
                    break;
            }
        }
        // Only one direction button is visible at a time, and OnPressedDecisionButton reads back
        // which one is active.
        if (num2 == 0)
        {
            GameObject.Find("SortBase").transform.Find("AscBtn").gameObject.SetActive(true);
            GameObject.Find("SortBase").transform.Find("DescBtn").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("SortBase").transform.Find("AscBtn").gameObject.SetActive(false);
            GameObject.Find("SortBase").transform.Find("DescBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Saves every popup choice for the active tab, then re-sorts and redraws the list. ms_tab is
    /// read again at each step and decides which key set receives each value.
    /// </summary>
    public void OnPressedDecisionButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_SORT_SUBMIT_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Filter toggles are recognised by their GameObject names, and codes are appended in the
        // order FindGameObjectsWithTag returns the objects.
        GameObject[] objArray = GameObject.FindGameObjectsWithTag("MSSortInfo1");
        PlayerPrefs.SetInt(Application.loadedLevelName + "fieldType", this._fieldType);
        string str = string.Empty;
        // Each checked filter appends "-code". With Kinkyori_btn and Aura_btn checked the result
        // is "-2-100" or "-100-2", depending on search order; with none checked it is empty.
        foreach (GameObject obj2 in objArray)
        {
            if (obj2.GetComponent<UIToggle>().value)
            {
                if (obj2.name == "Kinkyori_btn")
                {
                    str = str + "-2";
                }
                else if (obj2.name == "Cyukyori_btn")
                {
                    str = str + "-3";
                }
                else if (obj2.name == "Enkyori_btn")
                {
                    str = str + "-4";
                }
                else if (obj2.name == "Kakutou_btn")
                {
                    str = str + "-5";
                }
                else if (obj2.name == "FightData_btn")
                {
                    // The same button saves a different code per tab, which Start undoes through
                    // its "6" and "11" cases.
                    if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
                    {
                        str = str + "-6";
                    }
                    else
                    {
                        str = str + "-11";
                    }
                }
                else if (obj2.name == "MA_btn")
                {
                    str = str + "-7";
                }
                else if (obj2.name == "MatchData_btn")
                {
                    str = str + "-99";
                }
                else if (obj2.name == "SkillData_btn")
                {
                    str = str + "-98";
                }
                else if (obj2.name == "Aura_btn")
                {
                    str = str + "-100";
                }
                else if (obj2.name == "SkillParts_btn")
                {
                    str = str + "-102";
                }
                else if (obj2.name == "Awakeable_btn")
                {
                    str = str + "-101";
                }
                else if (obj2.name == "Awaked_btn")
                {
                    str = str + "-103";
                }
            }
        }
        // If ms_tab names neither tab, the built string is not saved.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            PlayerPrefs.SetString(Application.loadedLevelName + "MsSortinfo1", str);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            PlayerPrefs.SetString(Application.loadedLevelName + "PilotSortinfo1", str);
        }
        GameObject[] objArray2 = GameObject.FindGameObjectsWithTag("MSSortInfo2");
        // Stays 0 when no sort toggle is checked, which brings back SortInt1 on the next Start.
        int num = 0;
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            foreach (GameObject obj3 in objArray2)
            {
                // The first checked toggle wins, because every match breaks out of the loop.
                if (obj3.GetComponent<UIToggle>().value)
                {
                    if (obj3.name == "SortInt1")
                    {
                        num = 0;
                        break;
                    }
                    if (obj3.name == "SortInt2")
                    {
                        num = 2;
                        break;
                    }
                    if (obj3.name == "SortInt3")
                    {
                        num = 4;
                        break;
                    }
                    if (obj3.name == "SortInt4")
                    {
                        // SortInt4 saves 1, and Start maps 1 back to SortInt4.
                        num = 1;
                        break;
                    }
                    if (obj3.name == "SortInt5")
                    {
                        num = 3;
                        break;
                    }
                    if (obj3.name == "SortInt6")
                    {
                        num = 5;
                        break;
                    }
                    if (obj3.name == "SortInt7")
                    {
                        num = 6;
                        break;
                    }
                    if (obj3.name == "SortInt8")
                    {
                        num = 7;
                        break;
                    }
                    if (obj3.name == "SortInt9")
                    {
                        num = 8;
                        break;
                    }
                    if (obj3.name == "SortInt10")
                    {
                        num = 9;
                        break;
                    }
                    if (obj3.name == "SortInt11")
                    {
                        num = 10;
                        break;
                    }
                }
            }
            PlayerPrefs.SetInt(Application.loadedLevelName + "MsSortInt", num);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            foreach (GameObject obj4 in objArray2)
            {
                if (obj4.GetComponent<UIToggle>().value)
                {
                    if (obj4.name == "SortInt1")
                    {
                        num = 0;
                        break;
                    }
                    if (obj4.name == "SortInt2")
                    {
                        num = 1;
                        break;
                    }
                    if (obj4.name == "SortInt3")
                    {
                        num = 2;
                        break;
                    }
                    if (obj4.name == "SortInt4")
                    {
                        num = 3;
                        break;
                    }
                    if (obj4.name == "SortInt5")
                    {
                        num = 4;
                        break;
                    }
                    if (obj4.name == "SortInt6")
                    {
                        num = 5;
                        break;
                    }
                    if (obj4.name == "SortInt7")
                    {
                        num = 6;
                        break;
                    }
                }
            }
            PlayerPrefs.SetInt(Application.loadedLevelName + "PilotSortInt", num);
        }
        // AscBtn active saves 0 and DescBtn active saves 1. If neither is active, as between
        // ChgSortAscToDesc and SortBaseAni1Act, 0 is saved.
        int num3 = 0;
        if (GameObject.Find("SortBase").transform.Find("AscBtn").gameObject.activeSelf)
        {
            num3 = 0;
        }
        else if (GameObject.Find("SortBase").transform.Find("DescBtn").gameObject.activeSelf)
        {
            num3 = 1;
        }
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.MsList)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "MsSortChgInt", num3);
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == (int)GameDataConstant.ListTab.PilotList)
        {
            PlayerPrefs.SetInt(Application.loadedLevelName + "PilotSortChgInt", num3);
        }
        GameObject.Find("ListManager").GetComponent<SortManager>().SetLabelSort();
        GameObject target = GameObject.Find("ListManager");
        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
        IconManager iconManager = target.GetComponent<IconManager>();
        SortManager sortManager = target.GetComponent<SortManager>();
        IconManager manager2 = iconManager;
        int fieldType = this._fieldType;
        // The delegates below capture unitList, so the pvp filtering has to replace it before Init
        // is called.
        List<IDictionary> unitList = manager2.GetUnitSortData(null, fieldType).ToList<IDictionary>();
        if (this.pvpFlag)
        {
            unitList = MissionPartyManager.UnitLimitedCondition(unitList);
        }
        // Init gets the item count and three delegates. The first hides an item's ChkFrame, the
        // second fills an item's icon and selection number, and the third resets the view, clears
        // the scene's selection and closes the popup.
        scrollView.Init(Enumerable.Count<IDictionary>(unitList), delegate (UIListItem item, int index) {
            // Ignores indexes outside 0 to count-1 of the captured list.
            if ((0 > index) || (Enumerable.Count<IDictionary>(unitList) <= index))
            {
                return;
            }
            Transform transform = item.Target.transform.Find("ChkFrame");
            if (transform != null)
            {
                transform.gameObject.SetActive(false);
            }
        }, delegate (UIListItem item, int index) {
            if ((0 > index) || (Enumerable.Count<IDictionary>(unitList) <= index))
            {
                return;
            }
            iconManager.CreateMSIcon(unitList, item.Target, index, 0L);
            Transform transform = item.Target.transform.Find("ChkFrame");
            // Looked up on every item fill; it serves as the fallback source of both sort_objs and
            // blocking.
            Evmelio.Rebuild.RebuildState220Controller controller = UnityEngine.Object.FindObjectOfType<Evmelio.Rebuild.RebuildState220Controller>();
            if (transform != null)
            {
                transform.gameObject.SetActive(false);
                // The selection order comes from the first of DockSaleSceneScript,
                // DockPilotSaleSceneScript or the rebuild controller that exists. If none exists,
                // the list stays empty and ChkFrame stays hidden.
                GameObject obj2 = GameObject.Find("DockSaleSceneScript");
                GameObject obj3 = GameObject.Find("DockPilotSaleSceneScript");
                ArrayList list = new ArrayList();
                if (obj2 != null)
                {
                    list = obj2.GetComponent<DockSaleSceneManager>().sort_objs;
                }
                else if (obj3 != null)
                {
                    list = obj3.GetComponent<DockPilotSaleSceneManager>().sort_objs;
                }
                else if (controller != null)
                {
                    list = controller.sort_objs;
                }
                string text = item.Target.transform.Find("user_unit_id").GetComponent<UILabel>().text;
                // num4 counts every entry, so the label shows the 1-based position of the item's
                // user_unit_id in sort_objs. With sort_objs "a","b","c" and item "b" the frame
                // shows 2; an id that appears twice shows its last position.
                int num4 = 1;
                foreach (string str2 in list)
                {
                    if (text.Equals(str2))
                    {
                        transform.gameObject.SetActive(true);
                        transform.Find("Label").GetComponent<UILabel>().text = num4.ToString();
                    }
                    num4++;
                }
            }
            // Blocking is applied by the first of DockPartySettingScript, MissionPartyManager or
            // the rebuild controller that is found.
            GameObject obj4 = GameObject.Find("DockPartySettingScript");
            GameObject obj5 = GameObject.Find("MissionPartyManager");
            if (obj4 != null)
            {
                obj4.GetComponent<DockPartySettingScript>().SetBlockToIcon(item.Target);
            }
            else if (obj5 != null)
            {
                obj5.GetComponent<MissionPartyManager>().SetBlockToIcon(item.Target);
            }
            else if (controller != null)
            {
                controller.SetBlockToIcon(item.Target);
            }
            // Raised once for every filled item.
            iconManager.onListUpdate.Invoke();
        }, delegate {
            // Refreshes the labels, then resets the selection state of the DockSale, DockPilotSale
            // or Rebuild scene so no selection survives the re-sort.
            scrollView.ResetPosition();
            sortManager.SetLabelSort();
            sortManager.SetLabelInfo();
            if (Application.loadedLevelName == "DockSale")
            {
                DockSaleSceneManager sceneManager = GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>();
                sceneManager.total_select_count = 0;
                sceneManager.ClearFunction();
            }
            else if (Application.loadedLevelName == "DockPilotSale")
            {
                DockPilotSaleSceneManager manager = GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>();
                manager.total_select_count = 0;
                manager.ClearFunction();
            }
            else if (Application.loadedLevelName == "Rebuild")
            {
                Evmelio.Rebuild.RebuildState220Controller controller = UnityEngine.Object.FindObjectOfType<Evmelio.Rebuild.RebuildState220Controller>();
                if (controller != null)
                {
                    controller.OnPressedClearBtn();
                }
            }
            // Closes the popup through the same path as removeMenu, which also plays the close
            // sound.
            this.removeMenuSub(true);
        });
    }

    /// <summary>
    /// Opening moves the popup to its local origin and fires "start"; closing only fires "close"
    /// and leaves the position unchanged.
    /// </summary>
    public void Toggle()
    {
        if (!this.isShowing)
        {
            base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        }
        else
        {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }

    public void removeMenu()
    {
        this.removeMenuSub(false);
    }

    /// <summary>
    /// Plays the close sound, moves this object to local x = 1000 and destroys the object tagged
    /// SortPopPanel.
    /// </summary>
    public void removeMenuSub(bool silent)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("SortPopPanel"));
    }

    /// <summary>
    /// Resets _fieldType to 0 on every call and sets it from fieldTypeIds only when the given
    /// toggle is on and found in fieldTypeGameObjects. For example, a toggle at index 2 with
    /// fieldTypeIds[2] = 5 gives 5, and turning it off gives 0.
    /// </summary>
    public void OnFieldTypeChanged(UIToggle toggle_)
    {
        int index = Array.IndexOf<UIToggle>(this.fieldTypeGameObjects, toggle_);
        this._fieldType = 0;
        if (toggle_.value && (index != -1))
        {
            this._fieldType = this.fieldTypeIds[index];
        }
    }

    /// <summary>
    /// Colours a sort toggle's child label cyan when checked and white when unchecked; only checked
    /// calls after the first one play the menu sound.
    /// </summary>
    public void ChkMethodColor(GameObject obj)
    {
        UIToggle component = obj.GetComponent<UIToggle>();
        UILabel componentInChildren = obj.GetComponentInChildren<UILabel>();
        if (component.value)
        {
            if (this.isPassed)
            {
                SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            }
            componentInChildren.color = new Color(0f, 1f, 1f);
            this.isPassed = true;
        }
        else
        {
            componentInChildren.color = new Color(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Lets only one filter stay on. It unchecks and whitens every other MSSortInfo1 toggle,
    /// matched by name, then flips the pressed toggle's label between white and cyan.
    /// </summary>
    public void ChkFilterColor(GameObject obj)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject[] objArray = GameObject.FindGameObjectsWithTag("MSSortInfo1");
        foreach (GameObject obj2 in objArray)
        {
            if (obj2.name != obj.name)
            {
                obj2.GetComponent<UIToggle>().value = false;
                obj2.transform.Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
            }
        }
        Debug.Log(obj.transform.Find("Label").GetComponent<UILabel>().color);
        // The red channel alone separates white (1,1,1) from cyan (0,1,1), so a red value of 1
        // turns the label cyan.
        if (obj.transform.Find("Label").GetComponent<UILabel>().color.r == 1f)
        {
            obj.transform.Find("Label").GetComponent<UILabel>().color = new Color(0f, 1f, 1f);
        }
        else
        {
            obj.transform.Find("Label").GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Starts the switch to descending by hiding AscBtn and showing SortBaseAni1; DescBtn appears
    /// only once SortBaseAni1Act runs.
    /// </summary>
    public void ChgSortAscToDesc()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.Find("SortBase").transform.Find("AscBtn").gameObject.SetActive(false);
        GameObject.Find("SortBase").transform.Find("SortBaseAni1").gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirror of ChgSortAscToDesc: hides DescBtn and shows SortBaseAni2, and AscBtn comes back in
    /// SortBaseAni2Act.
    /// </summary>
    public void ChgSortDescToAsc()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.Find("SortBase").transform.Find("DescBtn").gameObject.SetActive(false);
        GameObject.Find("SortBase").transform.Find("SortBaseAni2").gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the SortBaseAni1 step: hides it, restarts its Hilight tween from the beginning and
    /// shows DescBtn.
    /// </summary>
    public void SortBaseAni1Act()
    {
        GameObject.Find("SortBase").transform.Find("SortBaseAni1").gameObject.SetActive(false);
        GameObject.Find("SortBase").transform.Find("SortBaseAni1/Hilight").GetComponent<TweenPosition>().ResetToBeginning();
        GameObject.Find("SortBase").transform.Find("SortBaseAni1/Hilight").GetComponent<TweenPosition>().PlayForward();
        GameObject.Find("SortBase").transform.Find("DescBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the SortBaseAni2 step in the same way and shows AscBtn.
    /// </summary>
    public void SortBaseAni2Act()
    {
        GameObject.Find("SortBase").transform.Find("SortBaseAni2").gameObject.SetActive(false);
        GameObject.Find("SortBase").transform.Find("SortBaseAni2/Hilight").GetComponent<TweenPosition>().ResetToBeginning();
        GameObject.Find("SortBase").transform.Find("SortBaseAni2/Hilight").GetComponent<TweenPosition>().PlayForward();
        GameObject.Find("SortBase").transform.Find("AscBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// Current field type id, 0 when no field toggle is on.
    /// </summary>
    public int FieldType
    {
        get
        {
            return this._fieldType;
        }
    }
}
