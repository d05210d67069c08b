/*
 * A confirmation popup for putting a pilot into a unit: on Start it posts the embark endpoint with
 * execute set to false, and from the reply it fills the status window with the unit and pilot that
 * would result. Each stat is coloured against a baseline unit taken from the current scene's
 * manager. Confirming posts the same endpoint with execute set to true, then updates
 * DockResponseManager's cached units and pilots and shows a result popup. Data reaches this class
 * through PlayerPrefs ids, the static DockResponseManager.m_response and tagged scene objects, and
 * every button stays disabled until the first reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using ServerRequest = FenvaTo.ServerRequest.ServerRequest;

public class DockTournamentPRSelectPopupScript : MonoBehaviour
{
    #region Constant Fields

    /// <summary>
    /// Set in Start before the first request; OnPressedDesitionBtn reuses it, so confirmation only
    /// works after Start has run.
    /// </summary>
    public string apiEmbarkPath;
    /// <summary>
    /// First set from the preview reply, then overwritten from PlayerPrefs in SetDataToGameObjects;
    /// ChgPriority parses it as a long and OnPressedDesitionBtn posts it as is.
    /// </summary>
    public string user_unit_id;
    /// <summary>
    /// Only filled in SetDataToGameObjects, so it is empty until a preview reply has succeeded.
    /// </summary>
    public string user_pilot_unit_id;

    public GameObject msDetailPrefab;
    public GameObject prDetailPrefab;
    public GameObject sellDesitionPrefab;
    public GameObject prsellDesitionPrefab;
    public GameObject dropCheckPrefab;
    public GameObject skillDetailPrefab;
    public GameObject skillDetailPRPrefab;
    public GameObject rusultPopPrefab;
    public UIButton closeButton;
    public UIButton firstDetailButton;
    public UIButton secondDetailButton;
    public UIButton cancelButton;
    public UIButton decideButton;
    #endregion

    #region Private Fields

    /// <summary>
    /// Set to true when the selected unit's cached attack_priority is "10"; nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool readerFlog;

    /// <summary>
    /// 1st攻撃順プレイヤーの値
    /// </summary>
    private int ori_attackNum;

    /// <summary>
    /// 2nd攻撃順プレイヤーの値
    /// </summary>
    private int ori_defenseNum;

    /// <summary>
    /// The cached unit list from DockResponseManager.units, searched by user_unit_id in
    /// SetDataToGameObjects.
    /// </summary>
    private IList units;
    /// <summary>
    /// The cached pilot list from DockResponseManager.pilots, searched by the pilot's user_unit_id.
    /// </summary>
    private IList pilots;
    /// <summary>
    /// The "unit" object of the preview reply; the attack, defense, cost and speed figures shown on
    /// screen come from it, not from the cached list.
    /// </summary>
    private IDictionary unitDict;
    private IDictionary pilotDict;

    /// <summary>
    /// The baseline unit that displayed stats are compared against; when no usable baseline exists,
    /// attack, defense and total_cost are forced to "0".
    /// </summary>
    private IDictionary altUnitDict;

    /// <summary>
    /// Starts false, so the first Toggle call in Start opens the popup.
    /// </summary>
    private bool isShowing;

    #endregion

    #region Public Fields

    public Animator animator;

    public string pilot_id;
    public string ms_id;

    /// <summary>
    /// 格闘優先順
    /// </summary>
    private int attack_priority;

    /// <summary>
    /// 射撃優先順
    /// </summary>
    private int defense_priority;
    [SerializeField] private GameObject remodelingLabel;
    [SerializeField] private PartsPanel[] remodelingPanel;
    [SerializeField] private PartsDetailPopUpScript _popUpScript;
    /// <summary>
    /// Static and shared by every instance of this popup.
    /// </summary>
    private static BaseServerRequest.FailEventHandler btx;
    #endregion

    #region Constructer

    public DockTournamentPRSelectPopupScript()
    {
    }

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Keeps every button disabled until PRSelectResultSet gets a reply, so nothing can act on ids
    /// or data that are not loaded yet.
    /// </summary>
    private void Awake()
    {
        closeButton.isEnabled = false;
        firstDetailButton.isEnabled = false;
        secondDetailButton.isEnabled = false;
        cancelButton.isEnabled = false;
        decideButton.isEnabled = false;
    }

    /// <summary>
    /// Order matters here: the popup is opened, the unit status window is chosen over the pilot
    /// one, and the endpoint path is set, all before the preview request that reads it is sent.
    /// </summary>
    private void Start()
    {
        Toggle();

        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow").gameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow").gameObject.SetActive(false);
        apiEmbarkPath = "/api/unit/tournament_embark";
        PRSelectResultSet();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Sends the preview request and, on a clean reply, stores the unit and pilot dictionaries,
    /// fills the UI, and then enables all five buttons.
    /// </summary>
    private void PRSelectResultSet()
    {
        var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiEmbarkPath, ResponseType.Text);

        // Each reply replaces the shared static DockResponseManager.m_response, so other readers
        // of it see only this latest error state.
        request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)

        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            var error = req.Error;

            DockResponseManager.m_response.error.error_code = Convert.ToInt32(error["error_code"]);
            DockResponseManager.m_response.error.error_message = (string) error["error_message"];
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            if (error.Contains("error_title"))
            {
                DockResponseManager.m_response.error.error_title = error["error_title"].ToString();
            }

            if (error.Contains("link"))
            {
                DockResponseManager.m_response.error.link = error["link"].ToString().Trim();
            }

            // A reply counts as an error only when the code is non-zero and the message is not
            // empty; a non-zero code with an empty message falls through and is handled as
            // success.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                // Common errors are shown with the link and no callback; other errors get a title
                // and a callback that follows the link when there is one, and otherwise closes
                // this popup.
                if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code))
                {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                        DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
                    // On either error path the function returns before the buttons are re-enabled,
                    // so the popup stays locked apart from what the error dialog does.
                    return;
                }

                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title,
                    DockResponseManager.m_response.error.error_message, () =>
                    {
                        if (!string.IsNullOrEmpty(DockResponseManager.m_response.error.link))
                        {
                            LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link, true, false, true);
                            return;
                        }

                        removeMenu();
                    });
                return;
            }

            // user_unit_id is taken from the reply here, but SetDataToGameObjects reads it again
            // from PlayerPrefs straight after.
            unitDict = jsonResponse["unit"] as IDictionary;
            pilotDict = jsonResponse["pilot"] as IDictionary;
            user_unit_id = unitDict["user_unit_id"].ToString();
            SetDataToGameObjects();
            closeButton.isEnabled = true;
            firstDetailButton.isEnabled = true;
            secondDetailButton.isEnabled = true;
            cancelButton.isEnabled = true;
            decideButton.isEnabled = true;
        };

        // On a transport failure only close and cancel are enabled again, so decide stays unusable
        // without a loaded preview.
        request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
            closeButton.isEnabled = true;
            cancelButton.isEnabled = true;
        };

        var postParam = new Dictionary<string, object>();
        // With execute set to false, the reply is used only to show the result before anything is
        // confirmed.
        postParam["execute"] = false;
        // In DockMSSelect the two PlayerPrefs keys are read crosswise compared with the tournament
        // scene; SetDataToGameObjects uses the same crossing for that scene, so the posted ids and
        // the displayed ids agree. In any other scene only the execute flag is posted.
        if (Application.loadedLevelName == "DockMSSelect")
        {
            // A missing key falls back to "0", which parses to 0; a stored value that is not
            // numeric makes long.Parse throw.
            postParam["user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_pilot_user_unit_id", "0"));
            postParam["pilot_user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"));
        }
        else if (Application.loadedLevelName == "DockTournamentPilotSelect")
        {
            postParam["user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"));
            postParam["pilot_user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_pilot_user_unit_id", "0"));
        }
        string jstr = Json.Serialize(postParam);

        WWWForm wwwForm = new WWWForm();
        // Every request in this class posts the same two form fields: the shared nonce and the
        // parameters serialized as JSON under "input".
        wwwForm.AddField("post_nonce", ApiManager.Nonce);
        wwwForm.AddField("input", jstr);

        StartCoroutine(request.Request(wwwForm));
    }

    /// <summary>
    /// ポップアップのON/OFF
    /// </summary>
    public void Toggle()
    {
        if (!isShowing)
        {
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            animator.SetTrigger("close");
            isShowing = false;
        }
    }

    /// <summary>
    /// Plays the close sound, moves the popup off screen, and destroys whatever object carries the
    /// DetailPopPanel tag.
    /// </summary>
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
    }

    /// <summary>
    /// Maps the slider's 0 to 1 value to a digit from 0 to 9, writes it to the "Num" label, and
    /// then parses it back from the label into the matching priority field. For example 0.37 gives
    /// floor(3.7) = 3 and 0.95 gives 9; exactly 1.0 would give 10, so it is capped to "9" by hand.
    /// </summary>
    public void showSliderCount(GameObject obj)
    {
        if (obj.GetComponent<UISlider>().value == 1f)
        {
            obj.transform.Find("Num").GetComponent<UILabel>().text = "9";
        }
        else
        {
            obj.transform.Find("Num").GetComponent<UILabel>().text = Math.Floor(obj.GetComponent<UISlider>().value * 10).ToString();
        }

        // The target field is chosen by the slider object's name; sliders with other names update
        // only their label.
        if (obj.name == "AttackSlider")
        {
            attack_priority = int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text);
        }
        else if (obj.name == "DefenseSlider")
        {
            defense_priority = int.Parse(obj.transform.Find("Num").GetComponent<UILabel>().text);
        }
    }

    /// <summary>
    /// Posts the two priority values from showSliderCount for the current unit, and on a clean
    /// reply plays obj's scale tween backwards.
    /// </summary>
    public void ChgPriority(GameObject obj)
    {
        string apiUnitPath = "/api/unit/priority";
        var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiUnitPath, ResponseType.Text);

        request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)

        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            var error = req.Error;

            DockResponseManager.m_response.error.error_code = Convert.ToInt32(error["error_code"]);
            DockResponseManager.m_response.error.error_message = (string) error["error_message"];
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            // Uses the same rule of a non-zero code plus a non-empty message, but shows only code
            // and message, with no title, link or common-error branch.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                    DockResponseManager.m_response.error.error_message);
                return;
            }
            else
            {
                obj.GetComponent<TweenScale>().PlayReverse();
                return;
            }
        };

        request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) { SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason); };

        var postParam = new Dictionary<string, object>
        {
            ["user_unit_id"] = long.Parse(user_unit_id),
            ["attack_priority"] = attack_priority,
            ["defense_priority"] = defense_priority
        };
        string jstr = Json.Serialize(postParam);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("post_nonce", ApiManager.Nonce);
        wwwForm.AddField("input", jstr);

        StartCoroutine(request.Request(wwwForm));
    }

    /// <summary>
    /// Each detail and sell handler follows the same pattern: play the button sound, hide the
    /// "Popup" child of the DetailPopPanel object, pass an id through PlayerPrefs where needed,
    /// then instantiate the next popup.
    /// </summary>
    public void OnPressedMSDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        // ms_id is only set in SetDataToGameObjects when a cached unit matches, so before that an
        // empty id is stored.
        PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
        Instantiate(msDetailPrefab);
    }

    public void OnPressedPRDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
        Instantiate(prDetailPrefab);
    }

    public void OnPressedMSSellBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        Instantiate(sellDesitionPrefab);
    }

    public void OnPressedPRSellBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        Instantiate(prsellDesitionPrefab);
    }

    /// <summary>
    /// Resets both sliders to 0 and forces each one to update, so the sliders show the new value.
    /// </summary>
    public void SetPriorityPop(GameObject obj)
    {
        obj.transform.Find("AttackSlider").GetComponent<UISlider>().value = 0f;
        obj.transform.Find("AttackSlider").GetComponent<UISlider>().ForceUpdate();
        obj.transform.Find("DefenseSlider").GetComponent<UISlider>().value = 0f;
        obj.transform.Find("DefenseSlider").GetComponent<UISlider>().ForceUpdate();
    }

    public void OnPressedPilotOutBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        Instantiate(dropCheckPrefab);
    }

    /// <summary>
    /// スキル詳細ボタンを推したその後
    /// スキル詳細ダイアログ生成
    /// </summary>
    public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        // This overwrites the same "dock_user_unit_id" key that PRSelectResultSet and
        // SetDataToGameObjects read.
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(skillDetailPrefab);

        GameObject messagePopPanel = GameObject.FindWithTag("MessagePopPanel");
        Transform detailPopPanel = messagePopPanel.transform.Find("Popup");
        detailPopPanel.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);
    }

    public void OnPressedSkillDetailPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        Instantiate(skillDetailPRPrefab);
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Three buttons are disabled while the request is in flight so the embark cannot be sent
        // again; the two detail buttons stay as they are.
        closeButton.isEnabled = false;
        cancelButton.isEnabled = false;
        decideButton.isEnabled = false;

        var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiEmbarkPath, ResponseType.Text);
        request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)

        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            var error = req.Error;

            DockResponseManager.m_response.error.error_code = Convert.ToInt32(error["error_code"]);
            DockResponseManager.m_response.error.error_message = (string) error["error_message"];
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            if (error.Contains("error_title"))
            {
                DockResponseManager.m_response.error.error_title = error["error_title"].ToString();
            }

            if (error.Contains("link"))
            {
                DockResponseManager.m_response.error.link = error["link"].ToString().Trim();
            }

            // The error handling matches the preview's: the same two error branches, and here too
            // the buttons are not re-enabled after a server error.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code))
                {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                        DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
                    return;
                }

                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title,
                    DockResponseManager.m_response.error.error_message, () =>
                    {
                        if (!string.IsNullOrEmpty(DockResponseManager.m_response.error.link))
                        {
                            LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link, true, false, true);
                            return;
                        }

                        removeMenu();
                    });
                return;
            }
            else
            {
                // The ids are detached from their old pairings in the cache before the updated
                // unit and pilot from the reply are written back.
                DockResponseManager.GetOffPilot(user_unit_id);
                DockResponseManager.GetOffMS(user_pilot_unit_id);
                DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
                DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);

                // Both panels are destroyed only when present, so a missing panel is skipped
                // instead of passing null to Destroy.
                if (GameObject.FindGameObjectWithTag("DetailPopPanel"))
                {
                    UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
                }

                if (GameObject.FindGameObjectWithTag("MessagePopPanel"))
                {
                    UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
                }

                GameObject ret = Instantiate(rusultPopPrefab);
                // The result text reads "boarding complete" and is written to a fixed child path
                // inside the result prefab.
                ret.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "搭乗を完了しました。";
            }

            return;
        };

        // Unlike the preview's failure handler, this one enables decide again, since the data it
        // needs is already loaded.
        request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
            closeButton.isEnabled = true;
            cancelButton.isEnabled = true;
            decideButton.isEnabled = true;
        };

        var postParam = new Dictionary<string, object>
        {
            ["execute"] = true,
            ["user_unit_id"] = user_unit_id,
            ["pilot_user_unit_id"] = user_pilot_unit_id
        };
        string jstr = Json.Serialize(postParam);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("post_nonce", ApiManager.Nonce);
        wwwForm.AddField("input", jstr);

        StartCoroutine(request.Request(wwwForm));
    }

    protected string _defaultLeaderSpriteName = "frm_unitleader_sht";

    #endregion

    #region Private Methods

    /// <summary>
    /// Receives the part names and explanations from remodelingSum; partsDetailBtn reads them later
    /// by panel index, so a status fill must have run before any parts popup opens.
    /// </summary>
    private RemodelingSumScript sum = new RemodelingSumScript();

    /// <summary>
    /// APIから受け取った値をUIにセットする処理
    /// </summary>
    private void SetDataToGameObjects()
    {
        GameObject container = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = container.transform.Find("StatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");
        Transform pilotFrame = statusWindow.Find("PilotFrame");

        IDictionary unit;
        IDictionary pilot;

        // These are the cached lists held in DockResponseManager, not data from this reply.
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        // ペイロードのベースを入れる
        IDictionary payload = new Dictionary<string, object>();

        // API叩かなくてもここで渡される前の状態がわかるような処理→1個前の部隊の情報を引っ張る
        if (Application.loadedLevelName == "DockMSSelect") // MS選択シーン
        {
            user_pilot_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
            user_unit_id = PlayerPrefs.GetString("dock_pilot_user_unit_id", "0");
            DockMSSelectSceneManager dockMSSelectSceneManager = UnityEngine.Object.FindObjectOfType<DockMSSelectSceneManager>();
            altUnitDict = dockMSSelectSceneManager.up_unit;
            // In this scene a cached unit that already has a pilot (pilot_id not "0") replaces the
            // scene manager's up_unit as the baseline.
            foreach (IDictionary dic in units)
            {
                if (dic["user_unit_id"].ToString() == user_unit_id.ToString() && Convert.ToString(dic["pilot_id"]) != "0")
                {
                    // MS選択の場合はuser_unit_idにMSが入ってて、こちらの処理に入ればすでに何かしらのパイロットが乗ってる
                    altUnitDict = (IDictionary) dic;
                    break;
                }
            }
        }
        else if (Application.loadedLevelName == "DockPilotSelect") // パイロット選択シーン
        {
            user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
            user_pilot_unit_id = PlayerPrefs.GetString("dock_pilot_user_unit_id", "0");
            DockPilotSelectSceneManager dockPilotSelectSceneManager = UnityEngine.Object.FindObjectOfType<DockPilotSelectSceneManager>();
            altUnitDict = dockPilotSelectSceneManager.up_unit;
        }
        else if (Application.loadedLevelName == "DockTournamentPilotSelect") // パイロット選択シーン
        {
            user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
            user_pilot_unit_id = PlayerPrefs.GetString("dock_pilot_user_unit_id", "0");
            DockTournamentPilotSelectSceneManager dockPilotSelectSceneManager = UnityEngine.Object.FindObjectOfType<DockTournamentPilotSelectSceneManager>();
            altUnitDict = dockPilotSelectSceneManager.up_unit;
        }

        // Without a baseline, or with a non-numeric attack, the three compared stats become "0",
        // so any positive value is shown in cyan. For example, attack 1200 against the fallback 0
        // gives "[00ffff]1200".
        if ((altUnitDict == null) || !int.TryParse(altUnitDict["attack"].ToString(), out int check))
        {
            if (altUnitDict == null)
            {
                altUnitDict = new Dictionary<string, object>();
            }

            altUnitDict["attack"] = altUnitDict["defense"] = altUnitDict["total_cost"] = "0";
        }

        // Only the first unit whose id matches is used, because of the break at the end of this
        // block; when nothing matches, the status fields keep their previous contents.
        foreach (IDictionary dictionary in units)
        {
            if (dictionary["user_unit_id"].ToString() == user_unit_id)
            {
                ms_id = dictionary["user_unit_id"].ToString();
                int rarity = int.Parse(dictionary["rarity"].ToString());
                int ms_type = int.Parse(dictionary["ms_type"].ToString());

                if (dictionary["attack_priority"].ToString() == "10")
                {
                    readerFlog = true;
                }

                Transform statusRarity = msFrame.Find("Rarity");
                statusRarity.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
                statusRarity.gameObject.SetActive(true);

                Transform statusType = msFrame.Find("Type");
                statusType.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
                statusType.gameObject.SetActive(true);

                // Pilots are matched by user_unit_id, while the portrait and the fit lookup use
                // the pilot's unit_id.
                foreach (IDictionary dic2 in pilots)
                {
                    // user_unit_id返ってくるのやめてほしい。 unit_idそのものがuser_unit_idに対応してる。
                    // ややこしすぎて、MSのuser_unit_id誤って入れて処理→MSをパイロットリストから検索して一致した際にパイロットと間違えて処理
                    if (dic2["user_unit_id"].ToString() == user_pilot_unit_id)
                    {
                        pilot_id = user_pilot_unit_id;

                        // The pilot name and portrait are skipped in the DockMSMix and DockSale
                        // scenes; the rarity, payload and fit icon are still set there.
                        if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale")
                        {
                            statusWindow.Find("PilotName").GetComponent<UILabel>().text = dic2["pilot_name"].ToString();
                        }

                        payload.Add("pilot_id", dic2["unit_id"]); // MixMS with Pilot and Sale MS used this.
                        string pilotRarity = dic2["rarity"].ToString();
                        Transform statusRarity2 = pilotFrame.Find("Rarity");
                        statusRarity2.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(pilotRarity);
                        statusRarity2.gameObject.SetActive(true);
                        UISprite matchInfoSprite = statusWindow.Find("MatchInfo").GetComponent<UISprite>();
                        // Defaults to the one-star fit icon until an ms_matches entry names the
                        // same pilot unit_id; the first matching entry wins.
                        matchInfoSprite.spriteName = "ico_fit_star1";

                        foreach (IDictionary obj in (IList) dictionary["ms_matches"])
                        {
                            if (obj["pilot_id"].ToString() == dic2["unit_id"].ToString())
                            {
                                matchInfoSprite.spriteName = ImageUtil.GetSpriteNameByMatchLevel(obj["match"].ToString());
                                break;
                            }
                        }

                        if (Application.loadedLevelName != "DockMSMix" && Application.loadedLevelName != "DockSale")
                        {
                            GameObject pilotPortrait = statusWindow.Find("PilotFrame").transform.gameObject;
                            GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(payload, pilotPortrait, DockImage.For.PILOT);
                        }

                        break; // stop the loop here
                    }
                }

                // At this point the payload holds pilot_id only when a pilot matched, so the MS
                // image request may get the unit_id alone.
                payload.Add("unit_id", dictionary["unit_id"]);
                GameObject msPortrait = statusWindow.Find("MSFrame").transform.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(payload, msPortrait, DockImage.For.MS);
                statusWindow.Find("Name").GetComponent<UILabel>().text = dictionary["ms_name"].ToString();

                // Type "6" units skip every level, stat, field, skill, cost and speed field below,
                // and further down they get their action buttons disabled and the fit icon hidden.
                if (dictionary["ms_type"].ToString() != "6")
                {
                    // Experience is treated as a percentage to the next level. For example, exp 35
                    // shows "65" as remaining and a bar value of 0.35.
                    int lackExp = 100 - int.Parse(dictionary["exp"].ToString());
                    int currentExp = int.Parse(dictionary["exp"].ToString());
                    statusWindow.Find("Level").GetComponent<UILabel>().text = dictionary["level"].ToString();
                    statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + dictionary["max_level"];
                    statusWindow.Find("NextLevel").GetComponent<UILabel>().text = lackExp.ToString();
                    statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = (float) currentExp / 100;

                    int limit_cnt = int.Parse(dictionary["limitover_part"].ToString());

                    // The icons fill up in order. For example, limit_cnt 2 shows v1 and v2 and
                    // leaves slots 3 and 4 empty.
                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = limit_cnt >= 1 ? "ico_limit_v1" : "ico_limit_none";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = limit_cnt >= 2 ? "ico_limit_v2" : "ico_limit_none";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = limit_cnt >= 3 ? "ico_limit_v3" : "ico_limit_none";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = limit_cnt >= 4 ? "ico_limit_v4" : "ico_limit_none";
                    // Uses the reply's unitDict, not the cached entry, to fill the remodeling
                    // label and panels.
                    sum.remodelingSum(unitDict, remodelingLabel, remodelingPanel);

                    // Colour tags are reset before each stat: above baseline gives cyan, below
                    // gives red, and equal gives no tag, so the label keeps its default colour.
                    string colWhite = string.Empty;

                    if (int.Parse(unitDict["attack"].ToString()) > int.Parse(altUnitDict["attack"].ToString()))
                    {
                        colWhite = "[00ffff]";
                    }
                    else if (int.Parse(unitDict["attack"].ToString()) < int.Parse(altUnitDict["attack"].ToString()))
                    {
                        colWhite = "[ff0000]"; // red
                    }

                    // The breakdown into MS part and pilot part is shown only when the pilot adds
                    // something; otherwise only the total is written, and Attack2 keeps any old
                    // text.
                    if (unitDict["pilot_attack"].ToString() != "0")
                    {
                        statusWindow.Find("Attack").GetComponent<UILabel>().text = colWhite + unitDict["attack"].ToString();

                        statusWindow.Find("Attack2").GetComponent<UILabel>().text = colWhite + "(" + unitDict["ms_attack"] + "+" + unitDict["pilot_attack"] + ")";
                    }
                    else
                    {
                        statusWindow.Find("Attack").GetComponent<UILabel>().text = colWhite + unitDict["attack"].ToString();
                    }

                    colWhite = string.Empty;

                    if (int.Parse(unitDict["defense"].ToString()) > int.Parse(altUnitDict["defense"].ToString()))
                    {
                        colWhite = "[00ffff]";
                    }
                    else if (int.Parse(unitDict["defense"].ToString()) < int.Parse(altUnitDict["defense"].ToString()))
                    {
                        colWhite = "[ff0000]"; // red
                    }

                    if (unitDict["pilot_defense"].ToString() != "0")
                    {
                        statusWindow.Find("Defense").GetComponent<UILabel>().text = colWhite + unitDict["defense"].ToString();
                        statusWindow.Find("Defense2").GetComponent<UILabel>().text = colWhite + "(" + unitDict["ms_defense"] + "+" + unitDict["pilot_defense"] + ")";
                    }
                    else
                    {
                        statusWindow.Find("Defense").GetComponent<UILabel>().text = colWhite + unitDict["defense"].ToString();
                    }

                    // Case "0" activates both field icons without renaming them; "1" and "2" set
                    // the first icon to ground or space; any other value changes nothing.
                    switch (dictionary["field_type"].ToString())
                    {
                        case "0":
                            statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                            statusWindow.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                            break;
                        case "1":
                            statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                            statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
                            break;
                        case "2":
                            statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                            statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
                            break;
                    }

                    IList skills = (IList) dictionary["skills"];

                    // At most three skill panels are filled, in list order; panels beyond the
                    // number of skills are not hidden here.
                    if (skills.Count > 0)
                    {
                        int i = 1;

                        foreach (IDictionary skill in skills)
                        {
                            if (i > 3)
                            {
                                break;
                            }

                            Transform skillPanel = statusWindow.Find("SkillPanel" + $"{i}");
                            // The four values are locals declared inside the loop, so each
                            // button's lambda captures its own skill rather than the last one.
                            string skillName = skill["name"].ToString();
                            string skillLevel = skill["level"].ToString();
                            string skillExp = skill["exp"].ToString();
                            string skillExplain = skill["explain"].ToString();

                            skillPanel.gameObject.SetActive(true);
                            skillPanel.Find("SkillDetail").gameObject.SetActive(true);
                            skillPanel.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;
                            EventDelegate.Set(skillPanel.Find("SkillDetail").GetComponent<UIButton>().onClick, () => { OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain); });
                            i += 1;
                        }
                    }

                    colWhite = string.Empty;

                    if (int.Parse(unitDict["total_cost"].ToString()) > int.Parse(altUnitDict["total_cost"].ToString()))
                    {
                        colWhite = "[00ffff]";
                    }
                    else if (int.Parse(unitDict["total_cost"].ToString()) < int.Parse(altUnitDict["total_cost"].ToString()))
                    {
                        colWhite = "[ff0000]"; // red
                    }

                    if (unitDict["pilot_cost"].ToString() != "0")
                    {
                        // For example, tag "[ff0000]", total 25, ms 20 and pilot 5 give
                        // "[ff0000]25 (20 + 5)".
                        statusWindow.Find("TotalCost").GetComponent<UILabel>().text = string.Format("{0}{1} ({2} + {3})", colWhite, unitDict["total_cost"], unitDict["ms_cost"], unitDict["pilot_cost"]);
                    }
                    else
                    {
                        statusWindow.Find("TotalCost").GetComponent<UILabel>().text = colWhite + unitDict["total_cost"].ToString();
                    }

                    statusWindow.Find("Movement").GetComponent<UILabel>().text = dictionary["movement"].ToString();

                    // Speed is shown only when the cached entry has it; the comparison itself
                    // reads unitDict and altUnitDict through GAWUtils.GetInt.
                    if (dictionary.Contains("speed"))
                    {
                        colWhite = string.Empty;

                        if (GAWUtils.GetInt(unitDict, "speed") > GAWUtils.GetInt(altUnitDict, "speed"))
                        {
                            colWhite = "[00ffff]";
                        }
                        else if (GAWUtils.GetInt(unitDict, "speed") < GAWUtils.GetInt(altUnitDict, "speed"))
                        {
                            colWhite = "[ff0000]"; // red
                        }

                        if (unitDict["pilot_speed"].ToString() != "0")
                        {
                            statusWindow.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}{1} ({2} + {3})", colWhite, unitDict["speed"], unitDict["ms_speed"], unitDict["pilot_speed"]);
                        }
                        else
                        {
                            // In this branch the value comes from the cached entry and gets no
                            // colour tag, unlike the other stats.
                            statusWindow.Find("Speed").GetComponent<UILabel>().text = dictionary["speed"].ToString();
                        }
                    }
                }

                if (dictionary["ms_type"].ToString() == "6")
                {
                    statusWindow.Find("PilotChgBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PowerUpBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;
                }

                if (dictionary["ms_type"].ToString() == "6")
                {
                    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MatchInfo").gameObject.SetActive(false);
                }

                // Every slayer badge is hidden first, then each special effect turns on the badges
                // it matches, so several effects can light several badges. The whole step is
                // skipped when the window has no "Slayer" child.
                if (dictionary.Contains("special_effects"))
                {
                    Transform slayer = statusWindow.Find("Slayer");

                    if (slayer)
                    {
                        statusWindow.Find("Slayer").gameObject.SetActive(true);
                        statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/FbLimited").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/flatkx5").gameObject.SetActive(false);
                        statusWindow.Find("Slayer/atkx5").gameObject.SetActive(false);

                        IList skills = (IList) dictionary["special_effects"];

                        foreach (IDictionary skill in skills)
                        {
                            // A battle effect always shows EventLimited; a self ratio of 5 adds
                            // atkx5, and party ratios of 1.5, 2 and 3 pick one of three badges.
                            if (skill["type"].ToString().Equals("battle"))
                            {
                                statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(true);

                                if (skill["target"].ToString().Equals("self"))
                                {
                                    if (float.Parse(skill["ratio"].ToString()).Equals(5f))
                                    {
                                        statusWindow.Find("Slayer/atkx5").gameObject.SetActive(true);
                                    }
                                }

                                if (skill["target"].ToString().Equals("party"))
                                {
                                    if (float.Parse(skill["ratio"].ToString()).Equals(1.5f))
                                    {
                                        statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(true);
                                    }
                                    else if (float.Parse(skill["ratio"].ToString()).Equals(2f))
                                    {
                                        statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(true);
                                    }
                                    else if (float.Parse(skill["ratio"].ToString()).Equals(3f))
                                    {
                                        statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(true);
                                    }
                                }
                            }

                            // A fleet effect on self shows FbLimited (with flatkx5 at ratio 5); a
                            // fleet effect on the party shows EventLimited with the same
                            // party-ratio badges as battle.
                            if (skill["type"].ToString().Equals("fleet"))
                            {
                                if (skill["target"].ToString().Equals("self"))
                                {
                                    statusWindow.Find("Slayer/FbLimited").gameObject.SetActive(true);

                                    if (float.Parse(skill["ratio"].ToString()).Equals(5f))
                                    {
                                        statusWindow.Find("Slayer/flatkx5").gameObject.SetActive(true);
                                    }
                                }

                                if (skill["target"].ToString().Equals("party"))
                                {
                                    statusWindow.Find("Slayer/EventLimited").gameObject.SetActive(true);

                                    if (float.Parse(skill["ratio"].ToString()).Equals(1.5f))
                                    {
                                        statusWindow.Find("Slayer/fatkx15").gameObject.SetActive(true);
                                    }
                                    else if (float.Parse(skill["ratio"].ToString()).Equals(2f))
                                    {
                                        statusWindow.Find("Slayer/fatkx2").gameObject.SetActive(true);
                                    }
                                    else if (float.Parse(skill["ratio"].ToString()).Equals(3f))
                                    {
                                        statusWindow.Find("Slayer/fatkx3").gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                }

                break;
            }
        }

        // The prompt asks whether to board this pilot or this MS, depending on the scene; other
        // scenes leave ChkText as it is, while the red warning below, about the required command
        // value changing and possibly affecting the formation, is always set.
        if (Application.loadedLevelName == "DockPilotSelect")
        {
            GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText").GetComponent<UILabel>().text = "このパイロットを搭乗させますか？";
        }
        else if (Application.loadedLevelName == "DockMSSelect")
        {
            GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText").GetComponent<UILabel>().text = "このMSに搭乗させますか？";
        }

        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/ChkText2").GetComponent<UILabel>().text = "[ff0000]※必要指揮力が増減し、部隊編成に影響が出る可能性があります。";
    }

    /// <summary>
    /// Opens a parts detail popup for the clicked panel, using that panel's num as the index into
    /// the arrays filled by remodelingSum. For example, num 2 shows sum._name[2] and
    /// sum._explain[2].
    /// </summary>
    public void partsDetailBtn(PartsPanel partsCount)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        PartsDetailPopUpScript _popUp = Instantiate(_popUpScript);
        int count = partsCount.num;

        _popUp.SetData(sum._name[count].ToString(), sum._explain[count].ToString());
    }

    #endregion
}
