/*
 * Drives the mission-select screen and its handoff to the briefing screen under one UI root. Awake
 * shows a loading overlay, Start spawns a JSON loader object, and Update waits for that loader to
 * report completion before building the select scene and two floating mission buttons parked
 * off-screen. ToBriefing and SetNewMission pick the raid or normal floating button from the shared
 * raid flag, place it over the tapped list entry and tween it. ToTitleSelect and ToMissionMain
 * tear down the briefing and then either rebuild the select scene or load the stage scene. A flag
 * set by the tween's finish callback lets other code poll when a slide has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio;
using Evmelio.Common;
using Evmelio.ApiData;

public class TitleSelectManager : MonoBehaviour
{
    public GameObject TitleSelectPrefab;
    private GameObject TitleSelectScene;
    /// <summary>
    /// Keeps the prefab asset itself, because TitleSelectPrefab is later overwritten with a live
    /// scene object; ToTitleSelect instantiates from this field.
    /// </summary>
    private GameObject m_TitleSelectAsset;
    public GameObject BriefingPrefab;
    public GameObject BriefingScene;
    public GameObject ButtonPrefab;
    public GameObject ButtonRaidPrefab;
    private GameObject SelectButton;
    private GameObject SelectRaidButton;
    /// <summary>
    /// The floating button in use: SelectRaidButton when TitleSceneScript.mRaidType is above zero,
    /// otherwise SelectButton.
    /// </summary>
    private GameObject _currentButton;
    public GameObject m_TitleSelectJSONPrefab;
    private GameObject m_TitleSelectJSON;
    public Transform UIRoot;
    public Transform m_TitleBriefingRoot;
    /// <summary>
    /// Set once the loader has finished and the scene and buttons exist, so Update builds them only
    /// once.
    /// </summary>
    bool isLoadTitleSelectJSON;
    /// <summary>
    /// True after a tween that still carries myDelegate finishes; reset to false whenever
    /// ToBriefing or SetNewMission starts a move.
    /// </summary>
    bool m_GetNewMissionMoveEnd = false;
    /// <summary>
    /// Kept as a field so ToBriefing can remove this exact delegate from the tweens.
    /// </summary>
    private EventDelegate myDelegate;

    /// <summary>
    /// Assigned in Awake, so Instance is null until this component wakes.
    /// </summary>
    static TitleSelectManager m_instance = null;
    public static TitleSelectManager Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        // The overlay stays up until Update sees the loader finish and calls Dismiss.
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        m_instance = this;
        m_TitleSelectAsset = TitleSelectPrefab;
    }

    IEnumerator Start()
    {
        // The coroutine waits for the unload to complete before creating the loader object.
        yield return Resources.UnloadUnusedAssets();
        m_TitleSelectJSON = (GameObject) Instantiate(m_TitleSelectJSONPrefab);
        m_TitleSelectJSON.transform.parent = UIRoot;
        m_TitleSelectJSON.transform.localPosition = Vector3.zero;
        m_TitleSelectJSON.transform.localScale = new Vector3(1,1,1);
    }

    void Update()
    {
        // Start only creates the loader after its yield, so this stays null for the first frames.
        if (m_TitleSelectJSON == null)
        {
            return;
        }
        if (m_TitleSelectJSON.GetComponent<TitleSelectJSON>().IsEnd())
        {
            if (!isLoadTitleSelectJSON)
            {
                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                TitleSelectScene = (GameObject)Instantiate(TitleSelectPrefab);
                TitleSelectScene.transform.parent = UIRoot;
                TitleSelectScene.transform.localPosition = new Vector3(0, 0, 0);
                TitleSelectScene.transform.localScale = new Vector3(1, 1, 1);
                // From here on TitleSelectPrefab points at the live scene instance, not the asset.
                // The position reads in ToBriefing and SetNewMission use this object.
                TitleSelectPrefab = TitleSelectScene;
                SelectButton = (GameObject)Instantiate(ButtonPrefab);
                SelectRaidButton = (GameObject)Instantiate(ButtonRaidPrefab);
                SelectButton.transform.parent = UIRoot;
                // Parked at y -1000, below the visible area, until a tween moves it.
                SelectButton.transform.localPosition = new Vector3(0f, -1000f, 0);
                SelectButton.transform.localScale = new Vector3(1, 1, 1);
                UILabel l_label = SelectButton.transform.Find("Label_title").GetComponent<UILabel>();
                l_label.text = "Mission" + 0;
                // Disabled so the floating copy only displays mission data and ignores taps.
                SelectButton.GetComponent<UIButton>().enabled = false;
                List<EventDelegate> callback = new List<EventDelegate>();
                myDelegate = new EventDelegate();
                myDelegate.target = this;
                // NGUI invokes SetNewMissionMoveEnd by name on this component when the tween
                // finishes.
                myDelegate.methodName = "SetNewMissionMoveEnd";
                callback.Add(myDelegate);
                SelectButton.GetComponent<TweenPosition>().onFinished = callback;
                SelectRaidButton.transform.parent = UIRoot;
                SelectRaidButton.transform.localPosition = new Vector3(0f, -1000f, 0);
                SelectRaidButton.transform.localScale = new Vector3(1, 1, 1);
                SelectRaidButton.GetComponent<UIButton>().enabled = false;
                // Both buttons share one callback list holding the same delegate, so finishing
                // either tween calls SetNewMissionMoveEnd.
                SelectRaidButton.GetComponent<TweenPosition>().onFinished = callback;
                isLoadTitleSelectJSON = true;
            }
        }
    }

    public void ToTitleSelect()
    {
        // TitleSelectPrefab may point at the scene ToBriefing destroyed, so the stored asset is
        // used instead.
        TitleSelectScene = (GameObject)Instantiate(m_TitleSelectAsset);
        TitleSelectPrefab = TitleSelectScene;
        TitleSelectScene.transform.parent = UIRoot;
        TitleSelectScene.transform.localPosition = new Vector3(0, 0, 0);
        TitleSelectScene.transform.localScale = new Vector3(1, 1, 1);

        Destroy(this.BriefingScene);
    }

    //シーンを使いまわすため、大変だな
    public void ToBriefing(GameObject Button)
    {
        if (TitleSceneScript.mRaidType > 0)
        {
            _currentButton = SelectRaidButton;
        }
        else
        {
            _currentButton = SelectButton;
        }
        _currentButton.SetActive(true);
        MissionButtonScript Select = Button.GetComponent<MissionButtonScript>();
        StageInfo info = Select.StageInfo;
        // Position lookups below use the same select scene before it is destroyed further down.
        TitleSelectScene.transform.Find("Camera").Find("TitleSelectScript").GetComponent<TitleSceneScript>().SetSelectTitle();

        MissionButtonScript selectButtonScript = SelectButton.transform.GetComponent<MissionButtonScript>();

        // The start height is the sum of the local y of mission_select, Scroll View, Grid and the
        // tapped button, e.g. 100 + (-50) + 20 + (-200) = -130, placing the floating button over
        // the tapped entry.
        float checkposy = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").transform.localPosition.y;
        float checkposy2 = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").Find("Scroll View").transform.localPosition.y;
        float checkposy3 = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").Find("Scroll View").Find("Grid").transform.localPosition.y;
        if (TitleSceneScript.mRaidType > 0) {
            MissionRaidButtonScript buttonScript = _currentButton.GetComponent<MissionRaidButtonScript>();
            buttonScript.SetTimerOffset(TitleSceneScript.mTimer.Elapsed);
            buttonScript.UpdateView(info);
        }else{
            MissionButtonScript buttonScript = _currentButton.GetComponent<MissionButtonScript>();
            buttonScript.UpdateView(info);
        }
        //可動式ボタンもアイテム回収率を引き継がなければならない。
        selectButtonScript.SetItemsRecoveredDisplay(Button.transform.GetComponent<MissionButtonScript>().GetItemsRecoveredDisplay());

        TweenPosition t = _currentButton.GetComponent<TweenPosition>();
        t.to = new Vector3(0.6877612f, 300, 0);
        t.from = new Vector3(-10f, checkposy + checkposy2 + checkposy3 + Button.transform.localPosition.y, 0);
        // TweenPosition.Begin takes the current value as its start point, so value is set to from
        // first to make the move start over the tapped entry.
        t.value = t.from;
        t.duration = 0.3f;
        TweenPosition.Begin (_currentButton, t.duration, t.to);
        t.enabled = true;

        this.BriefingScene = (GameObject)Instantiate(BriefingPrefab);
        this.BriefingScene.transform.parent = UIRoot;
        this.BriefingScene.transform.localPosition = new Vector3(0, 0, 0);
        this.BriefingScene.transform.localScale = new Vector3(1, 1, 1);
        // Destroyed only after all positions above have been read from it.
        Destroy(TitleSelectScene);
        // The BP header is shown only for raid missions.
        UpperBarJSON.GetInstance().SetEnableBpHeader(TitleSceneScript.mRaidType > 0);
        UpperBarJSON.GetInstance().SetEnableEventHeader(false);
        UpperBarJSON.GetInstance().SetEnableAllButtons(false);
        UpperBarJSON.GetInstance().SetEnableBackButton(true);

        // Removing the delegate means arriving at the briefing position does not trigger
        // SetNewMissionMoveEnd, so the button stays put instead of being parked at -1000.
        SelectButton.GetComponent<TweenPosition>().RemoveOnFinished(myDelegate);
        _currentButton.GetComponent<TweenPosition>().RemoveOnFinished(myDelegate);
        m_GetNewMissionMoveEnd = false;
    }

    public virtual void ToMissionMain(){
        // Delayed by 0.3 s, the same length as the button tweens, before the briefing root goes
        // away.
        Destroy(m_TitleBriefingRoot.gameObject, 0.3f);
        UpperBarJSON.GetInstance().SetEnableAllButtons(false);

        UpperBarJSON.LoadNextScene("Mission_Stage");
    }

    /// <summary>
    /// Slides the current floating button in from the right at the tapped entry's height; unlike
    /// ToBriefing it keeps the select scene and does not touch the delegates.
    /// </summary>
    public void SetNewMission(GameObject Button) {

        if (TitleSceneScript.mRaidType > 0)
        {
            _currentButton = SelectRaidButton;
        }
        else
        {
            _currentButton = SelectButton;
        }
        _currentButton.SetActive(true);
        MissionButtonScript Select = Button.GetComponent<MissionButtonScript>();
        StageInfo info = Select.StageInfo;
        TitleSelectScene.transform.Find("Camera").Find("TitleSelectScript").GetComponent<TitleSceneScript>().SetSelectTitle();

        float checkposy = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").transform.localPosition.y;
        float checkposy2 = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").Find("Scroll View").transform.localPosition.y;
        float checkposy3 = TitleSelectPrefab.transform.Find("Camera").Find("select_mission_all").Find("mission_select").Find("Scroll View").Find("Grid").transform.localPosition.y;

        MissionButtonScript currentButtonScript = _currentButton.transform.GetComponent<MissionButtonScript>();
        currentButtonScript.UpdateView(info);
        TweenPosition t = _currentButton.GetComponent<TweenPosition>();
        // Same summed height as ToBriefing, but the move is horizontal: x goes from 800 to 0 at a
        // fixed y.
        t.to = new Vector3(0f, checkposy + checkposy2 + checkposy3 + Button.transform.localPosition.y, 0);
        t.from = new Vector3(800, checkposy + checkposy2 + checkposy3 + Button.transform.localPosition.y, 0);
        t.value = t.from;
        t.duration = 0.3f;
        TweenPosition.Begin (_currentButton, t.duration, t.to);
        t.enabled = true;


        m_GetNewMissionMoveEnd = false;
    }

    public void SetNewMissionMoveEnd()
    {
        m_GetNewMissionMoveEnd = true;
        // Sends the button back to its off-screen parking spot once the slide has ended.
        _currentButton.transform.localPosition = new Vector3(0f, -1000f, 0);
    }

    /// <summary>
    /// Polled by other code to learn whether the last slide has finished.
    /// </summary>
    public bool GetNewMissionMoveEnd()
    {
        return m_GetNewMissionMoveEnd;
    }
}
