/*
 * Shows a popup that fills a status window with the machine flown by the pilot whose id is saved
 * in PlayerPrefs, and can remove that pilot through a server call. Start runs Toggle to play the
 * opening animation and then MSSetting, which reads the cached pilot and unit lists. In MSSetting
 * the pilot's ms_id leads to the unit whose fields set labels, sprites, limit icons and skill
 * panels. OnPressedDesitionBtn posts the removal request; on success it refreshes the cached data
 * and replaces the open popups with a result popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropCheck2Manager : MonoBehaviour {
    /// <summary>
    /// Starts false, so the Toggle call in Start opens the popup.
    /// </summary>
    private bool isShowing;
    public Animator animator;
    /// <summary>
    /// Instantiated once the removal request succeeds, with its CheckText label set.
    /// </summary>
    public GameObject rusultPopPrefab;

    public string apiEmbarkPath = "/embark";

    /// <summary>
    /// Pilot id read in MSSetting from PlayerPrefs key dock_user_unit_id, with "0" when the key is
    /// missing; pilots are matched by comparing it with each entry's user_unit_id as strings.
    /// </summary>
    public string user_unit_id;

    /// <summary>
    /// Both lists are taken from DockResponseManager in MSSetting; each entry is read as an
    /// IDictionary keyed by field name.
    /// </summary>
    private IList units;
    private IList pilots;

    [SerializeField]
    private GameObject remodelingLabel; //改造EFFECT用
    [SerializeField]
    private PartsPanel[] remodelingPanel;   //改造EFFECT用 - パネル

    [SerializeField]
    private PartsDetailPopUpScript _popUpScript;  //PartsDetailPopUpScript

    //0213 追加　スキル
    [SerializeField]
    private SkillPanel[] _skillPanel;//スキルパネル

    //0217 改造
    RemodelingSumScript sum = new RemodelingSumScript();    //改造EFFECT用

    //0217 追加　スキル
    SkillTitleChange _skillTitleChange = new SkillTitleChange();//スキル名称変更


    // Use this for initialization
    void Start () {
        // Toggle comes first so the popup is moved into view and starts animating before its
        // contents are filled.
        Toggle();
        MSSetting();
    }

    // Update is called once per frame
    void Update () {
    }
    /// <summary>
    /// メニュー と PickUpMenu 用　Toggle
    /// </summary>
    public void Toggle()
    {
        // Each call flips between the start and close triggers; removeMenu does not touch
        // isShowing.
        if (!isShowing )
        {

            // Moves back to the origin, undoing the offscreen position removeMenu sets.
            gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            animator.SetTrigger("start");

            isShowing = true;
        } else {
            animator.SetTrigger("close");
            isShowing = false;
        }
    }

    //パイロットを降ろす拡大画面を閉じる
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
        // Outside those two scenes, the Popup under the DetailPopPanel object is made active
        // again.
        if (Application.loadedLevelName != "DockMSSelect" && Application.loadedLevelName != "DockPilotSelect")
        {
            GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
        }

        // Move it
        gameObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);

        //Errorウインドウ削除
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        string apiPath = "/api/user/index";
        apiPath = "/api/unit/embark";

        // The request is posted to ServerDomain plus /api/unit/embark.
        var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest
            (FenvaTo.GameConfig.ServerDomain + apiPath
             , FenvaTo.ServerRequest.ResponseType.Text
             , 0
             , 30f
             , true);
        // The server can send an error inside a successful response, so the error object on the
        // request is read first and stored in a new DockResponse.
        req.SuccessRequestEvent += delegate (
            FenvaTo.ServerRequest.ServerRequestJson request
            , IDictionary jsonResponse)
        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            IDictionary errD = request.Error as IDictionary;
            // Numbers parsed from JSON arrive as long, so the code is unboxed to long before the
            // narrowing cast to int.
            DockResponseManager.m_response.error.error_code = (int)(long)errD["error_code"];
            DockResponseManager.m_response.error.error_message = (string)errD["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            // An error is shown only when the code is nonzero and the message is non-empty; e.g.
            // code 5 with an empty message takes the success path.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {


                Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
                    DockResponseManager.m_response.error.error_code
                    , DockResponseManager.m_response.error.error_message
                    , null, string.Empty);
            }
            else
            {
                // The cached unit and pilot data are replaced from the response, so later screens
                // read the state after the pilot was removed.
                DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
                DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);


                // The detail and message popups are destroyed before the result popup is created,
                // so they do not stay behind it.
                if (GameObject.FindGameObjectWithTag("DetailPopPanel")) {
                    Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
                }


                if (GameObject.FindGameObjectWithTag("MessagePopPanel")) {
                    Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
                }

                GameObject obj = (GameObject)Instantiate(rusultPopPrefab);
                obj.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "パイロットを降ろしました。";

            }
        };

        req.FailRequestEvent += delegate (
            FenvaTo.ServerRequest.IServerRequest loginRequest
            , string reason)
        {
            // Transport failures are reported under the request-failed code, with the reason the
            // request supplies.
            Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        // The payload is sent with user_unit_id 0 and the saved pilot id. long.Parse turns a
        // missing key into 0 and throws if the stored string is not a number.
        Dictionary<string, object> inputData = new Dictionary<string, object>(){
            {"execute",true},
            {"user_unit_id",0},
            {"pilot_user_unit_id",long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"))}
        };

        string strJsonInput = MiniJSON.Json.Serialize(inputData);
        WWWForm wwwForm = new WWWForm();
        // The JSON travels as the form field input, next to the nonce from the API manager.
        wwwForm.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
        wwwForm.AddField("input", strJsonInput);

        // The request runs as a coroutine; the success or fail handler above runs when it
        // completes.
        StartCoroutine(req.Request(wwwForm));




    }
    /// <summary>
    /// MS情報をセットする
    /// </summary>
    private void MSSetting()
    {
        // The priority button is shown only in the DockPartySetting scene.
        if (Application.loadedLevelName == "DockPartySetting") {
            GameObject.Find("Body/StatusWindow/PrioritySetBtn").gameObject.SetActive(true);

        }


        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");




        string ms_user_unit_id = string.Empty;

        pilots = DockResponseManager.pilots;
        units = DockResponseManager.units;

        // The first pilot with a matching id gives ms_id. If none matches, ms_user_unit_id stays
        // empty and the unit loop matches only a unit whose id prints as an empty string.
        foreach (IDictionary child in pilots)
        {

            if (child["user_unit_id"].ToString() == user_unit_id)
            {
                ms_user_unit_id = child["ms_id"].ToString();

                break;
            }

        }

        // Units are matched against the pilot's ms_id through user_unit_id, and the loop stops
        // after the first match.
        foreach (IDictionary child in units)
        {	
            if (child["user_unit_id"].ToString() == ms_user_unit_id)
            {
                //ユニットリーダー
                if (child["attack_priority"].ToString() == "10")
                {
                    GameObject.Find("Body/StatusWindow/MSFrame").GetComponent<UISprite>().spriteName = "frm_unitleader";
                }

                //JSON
                IDictionary unitmasterJson = new Dictionary<string, object>();
                // Only unit_id is passed to DockImage to load the machine image into the frame.
                unitmasterJson.Add("unit_id", child["unit_id"]);

                // The frame is found under this popup, while the other fields use a scene-wide
                // path search that returns whichever matching object is found first.
                GameObject unit_icon2 = this.transform.Find("Container/Body/StatusWindow/MSFrame").transform.gameObject; //Icon to put
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(unitmasterJson, unit_icon2, DockImage.For.MS);

                //MS名前
                GameObject.Find("Body/StatusWindow/Name").GetComponent<UILabel>().text = child["ms_name"].ToString();

                //レアリティ
                switch (child["rarity"].ToString())
                {
                case "1":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
                    break;
                case "2":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
                    break;
                case "3":
                case "4":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
                    break;
                case "5":
                case "6":
                case "7":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
                    break;
                case "8":
                case "9":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
                    break;
                case "10":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
                    break;
                case "13":
                    GameObject.Find("Body/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
                    break;
                }
                //属性        
                GameObject.Find("Body/StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName
                = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(child["ms_type"].ToString());
                //LV
                GameObject.Find("Body/StatusWindow/Level").GetComponent<UILabel>().text = child["level"].ToString() + "/" + child["max_level"].ToString();
                //NextLV
                int nexnum = 100 - int.Parse(child["exp"].ToString());
                int sliderValue = int.Parse(child["exp"].ToString());
                GameObject.Find("Body/StatusWindow/NextLevel").GetComponent<UILabel>().text = nexnum.ToString();
                //ExpBar
                GameObject.Find("Body/StatusWindow/NextLevelBar").GetComponent<UISlider>().value = sliderValue / 100.0f;

                //Limit
                if (int.Parse(child["limitover_part"].ToString()) == 1)
                {
                    GameObject.Find("Body/StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("Body/StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("Body/StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("Body/StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(child["limitover_part"].ToString()) == 2)
                {
                    GameObject.Find("Body/StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("Body/StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("Body/StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("Body/StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(child["limitover_part"].ToString()) == 3)
                {
                    GameObject.Find("Body/StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("Body/StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("Body/StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    GameObject.Find("Body/StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(child["limitover_part"].ToString()) == 4)
                {
                    GameObject.Find("Body/StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("Body/StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("Body/StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    GameObject.Find("Body/StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                }

                //ATK
                GameObject.Find("Body/StatusWindow/Attack").GetComponent<UILabel>().text = "[ff0000]" + child["ms_attack"].ToString(); ;
                //DEF
                GameObject.Find("Body/StatusWindow/Defense").GetComponent<UILabel>().text = "[ff0000]" + child["ms_defense"].ToString(); ;

                //地形適応
                switch (child["field_type"].ToString())
                {
                // Type 0 activates both field sprites without changing their names. Types 1 and 2
                // set only the first sprite, to ground or space, and leave the second as it was.
                case "0":
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                    break;
                case "1":
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
                    break;
                case "2":
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    GameObject.Find("Body/StatusWindow").transform.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
                    break;
                }


                //--------------- 改造 ---------------------------------
                sum.remodelingSum(child, remodelingLabel, remodelingPanel);
                //--------------- 改造 ---------------------------------

                //--------------- スキル ---------------------------------
                int con = child.Contains("max_skill") ? GAWUtils.GetInt(child, "max_skill") : 0;


                IList skillChild = child["skills"] as IList;
                // i is the 1-based panel position for the current skill, and untypedI is the next
                // position for skills without a skill_type.
                int i = 1;
                int untypedI = 1;

                //スキル開放数
                int numReleaseSkill = 0;

                //覚醒回数をかぞえる
                if (child.Contains("awake_count"))
                {
                    numReleaseSkill = int.Parse(child["awake_count"].ToString());
                }

                //スキルの名称を判別する
                List<int> skillCount = _skillTitleChange.TitleChange(con, numReleaseSkill, _skillPanel);

                if (skillChild.Count > 0)
                {
                    foreach (IDictionary skillTree in skillChild)
                    {

                        if (_skillPanel.Length == 0 || _skillPanel == null)
                        {
                            break;
                        }
                        int slot = int.Parse(skillTree["slot"].ToString());
                        i = untypedI;

                        // A typed skill goes to the first position whose expected type equals its
                        // skill_type, and that entry is zeroed so a second skill of the same type
                        // takes the next match. Example: con 3 and [2, 5, 5], two type-5 skills
                        // land at positions 2 and 3, and a third leaves i at 4, so it is skipped.
                        if (skillTree.Contains("skill_type"))
                        {
                            i = 1;
                            for (int ii = 0; ii < con; ii++)
                            {
                                //スキル名定義位置に適切な場所を収める
                                if (skillCount[i - 1] == int.Parse(skillTree["skill_type"].ToString()))
                                {
                                    skillCount[i - 1] = 0;//uiを作ったから
                                    break;
                                }
                                i++;
                            }
                            if (i > con)
                            {
                                continue;
                            }
                        }

                        string name = skillTree["name"].ToString();
                        string level = skillTree["level"].ToString();
                        string exp = skillTree["exp"].ToString();
                        string explain = skillTree["explain"].ToString();

                        // The panel at position i is shown, and its label is the skill name
                        // followed by Lv and the level.
                        _skillPanel[(i - 1)].gameObject.SetActive(true);
                        _skillPanel[(i - 1)].skillLabel.text = (name + "Lv" + level).ToString();

                        // Untyped skills fill panels one by one from where the last untyped skill
                        // left off.
                        if (!skillTree.Contains("skill_type"))
                        {
                            untypedI++;
                        }
                    }
                }
                //--------------- スキル ---------------------------------

                //COS
                GameObject.Find("Body/StatusWindow/TotalCost").GetComponent<UILabel>().text = "[ff0000]" + child["total_cost"].ToString();
                //MOV
                GameObject.Find("Body/StatusWindow/Movement").GetComponent<UILabel>().text = child["movement"].ToString();

                break;
            }
        }
    }
}
