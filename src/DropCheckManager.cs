/*
 * Shows a popup with one dock unit's status and lets the player remove that unit's pilot through
 * the server. Start opens the popup with Toggle. MSSetting then fills the status window from the
 * DockResponseManager.units entry whose user_unit_id matches the "dock_user_unit_id" player pref.
 * OnPressedDesitionBtn posts to the embark API with pilot_user_unit_id set to 0. On success it
 * refreshes the shared unit and pilot data, destroys the detail and message panels and
 * instantiates a result popup; server errors go to ErrorManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using UnityEngine;

public class DropCheckManager : MonoBehaviour
{
    /// <summary>
    /// Records whether the last Toggle sent "start" or "close". It starts false, so the Toggle call
    /// in Start always opens the popup.
    /// </summary>
    bool isShowing = false;
    public Animator animator;

    public GameObject rusultPopPrefab;

    public string user_unit_id;

    /// <summary>
    /// Appended to "/api/unit" to build the request path; the default value gives
    /// "/api/unit/embark".
    /// </summary>
    public string apiEmbarkPath = "/embark";

    IList units;

    [SerializeField]
    GameObject remodelingLabel;

    [SerializeField]
    PartsPanel[] remodelingPanel;

    [SerializeField]
    PartsDetailPopUpScript _popUpScript;

    [SerializeField]
    SkillPanel[] _skillPanel;

    RemodelingSumScript sum = new RemodelingSumScript();

    SkillTitleChange _skillTitleChange = new SkillTitleChange();

    void Start()
    {
        Toggle();
        MSSetting();
    }

    void Update()
    {
    }

    /// <summary>
    /// Alternates between the two animator triggers on each call. Only the opening branch moves the
    /// object back to the local origin, so the popup is visible again after removeMenu has pushed
    /// it aside.
    /// </summary>
    public void Toggle()
    {
        if (!isShowing)
        {
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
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
    /// Hides this popup by moving it to x = 1000 rather than destroying it, then destroys the
    /// object tagged MessagePopPanel.
    /// </summary>
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// In the three dock selection scenes the DetailPopPanel popup is left alone. In every
		// other scene its "Popup" child is re-activated so the underlying detail view shows again.
		if (
			Application.loadedLevelName != "DockMSSelect"
			&& Application.loadedLevelName != "DockPilotSelect"
			&& Application.loadedLevelName != "DockTournamentPilotSelect"
		)
		{
			GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
		}
        gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    //降ろす処理
    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        string apiPath = "/api/user/index";
        apiPath = "/api/unit" + apiEmbarkPath;

        // The request and its handlers are set up first, but nothing is sent until the coroutine
        // at the end of this method starts with the filled form.
        var mypageRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + apiPath, ResponseType.Text, 0, 30f, true);
        mypageRequest.SuccessRequestEvent += (req, jsonResponse) =>
        {
            // The error state is stored in the static DockResponseManager.m_response, which
            // replaces whatever an earlier request left there.
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            IDictionary error = req.Error;
            // The JSON parser boxes integers as long, so the value is unboxed to long before it is
            // narrowed. Unboxing it straight to int would throw InvalidCastException.
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            if (error.Contains("error_title"))
            {
                DockResponseManager.m_response.error.error_title = error["error_title"].ToString();
            }

            if (error.Contains("link"))
            {
                DockResponseManager.m_response.error.link = error["link"].ToString().Trim();
            }

            // An error is shown only when the code is nonzero and the message is non-empty. A
            // response with code 0, or with a code but an empty message, takes the success branch.
            if (DockResponseManager.m_response.error.error_code != 0 &&
                DockResponseManager.m_response.error.error_message != string.Empty)
            {
                // Common error codes are shown with their link. Any other code shows title and
                // message, and its callback either loads the link or, when there is no link,
                // closes this popup.
                if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code))
                {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
                        DockResponseManager.m_response.error.error_code,
                        DockResponseManager.m_response.error.error_message,
                        DockResponseManager.m_response.error.link,
                        string.Empty);
                }
                else
                {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
                        DockResponseManager.m_response.error.error_code,
                        DockResponseManager.m_response.error.error_title,
                        DockResponseManager.m_response.error.error_message,
                        () =>
                        {
                            if (!string.IsNullOrEmpty(DockResponseManager.m_response.error.link))
                            {
                                LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link, true, false, true);
                            }
                            else
                            {
                                removeMenu();
                            }
                        });
                }
            }
            else
            {
                // The shared unit and pilot data are refreshed from the response's "unit" and
                // "pilot" objects before the panels that showed the old state are destroyed.
                DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
                DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);

                if (GameObject.FindGameObjectWithTag("DetailPopPanel")) {
                    Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel").gameObject);
                }

                if (GameObject.FindGameObjectWithTag("MessagePopPanel")) {
                    Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel").gameObject);
                }

                var rusultPop = Instantiate(rusultPopPrefab) as GameObject;
                rusultPop.transform.Find("Popup/Container/Body/CheckText").GetComponent<UILabel>().text = "パイロットを降ろしました。";
            }
        };

        // Transport failures such as a timeout are reported under ERROR_CODE_REQUEST_FAILED with
        // the reason text.
        mypageRequest.FailRequestEvent +=
        (loginRequest, reason) =>
        {
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        // The server receives the JSON "input" field. For a stored id of "42" it would be
        // {"execute":true,"user_unit_id":42,"pilot_user_unit_id":0}. long.Parse throws if the
        // stored pref is not numeric.
        var dict_input = new Dictionary<string, object>();
        dict_input["execute"] = true;

        //dock_user_unit_id
        dict_input["user_unit_id"] = long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"));
        dict_input["pilot_user_unit_id"] = 0;

        var json_input = Json.Serialize(dict_input);

        var wform = new WWWForm();
        wform.AddField("post_nonce", ApiManager.Nonce);
        wform.AddField("input", json_input);

        StartCoroutine(mypageRequest.Request(wform));
    }




    /// <summary>
    /// Scans the units from the dock response for the first entry whose user_unit_id string equals
    /// the stored pref and writes its values into the status window. If nothing matches, the window
    /// keeps its prefab defaults.
    /// </summary>
    void MSSetting()
    {
        if (Application.loadedLevelName == "DockPartySetting")
        {
            // The priority button is enabled only in the DockPartySetting scene.
            GameObject.Find("Body/StatusWindow/PrioritySetBtn").gameObject.SetActive(true);
        }
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        // These global GameObject.Find paths search the whole scene, whereas the MS image target
        // below is found relative to this popup.
        Transform baseTransform = GameObject.Find("Body/StatusWindow").transform;
        Transform MSFrame = baseTransform.Find("MSFrame");

        //ドックレスポンスから値を取ってくるぞよ
        units = DockResponseManager.units;

        foreach (IDictionary Msresponse in units)
        {
            if (Msresponse["user_unit_id"].ToString() == user_unit_id)
            {
                //アタック優先度が10ならリーダーへ変更
                if (Msresponse["attack_priority"].ToString() == "10") {
                    // An attack_priority of 10 marks the unit as leader, which swaps the frame
                    // sprite.
                    GameObject.Find("Body/StatusWindow/MSFrame").GetComponent<UISprite>().spriteName = "frm_unitleader";
                }

                var unit = new Dictionary<string, object>();
                unit.Add("unit_id", Msresponse["unit_id"]);
                GameObject targetGameObj = gameObject.transform.Find("Container/Body/StatusWindow/MSFrame").transform.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(unit, targetGameObj, DockImage.For.MS);

                baseTransform.Find("Name").GetComponent<UILabel>().text = Msresponse["ms_name"].ToString();															//名前
                MSFrame.Find("Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(Msresponse["rarity"].ToString());			//レアリティ
                MSFrame.Find("Type").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(Msresponse["ms_type"].ToString());		//タイプ
                baseTransform.Find("Level").GetComponent<UILabel>().text = Msresponse["level"] + "/" + Msresponse["max_level"];								//レベル
                // Exp is treated as progress out of 100. For example, exp 35 shows 65 as the
                // amount still needed and sets the bar to 0.35.
                int exp_max = 100 - int.Parse(Msresponse["exp"].ToString());
                int exp_now = int.Parse(Msresponse["exp"].ToString());
                baseTransform.Find("NextLevel").GetComponent<UILabel>().text = exp_max.ToString();															//NextLevelテキスト
                baseTransform.Find("NextLevelBar").GetComponent<UISlider>().value = exp_now / 100.0f;															//NextLevelゲージ

                string[] limitList = Evmelio.Util.ImageUtil.GetLimitList(GAWUtils.GetInt(Msresponse, "limitover_part"));
                for (int i = 0; i < limitList.Length; i++)
                {
                    // Entry i goes to the sprite named "limit0" followed by i + 1, so the list
                    // fills limit01, limit02 and so on in order.
                    baseTransform.Find("limit0" + String.Format("{0}", (i + 1))).GetComponent<UISprite>().spriteName = limitList[i];
                }

                baseTransform.Find("Attack").GetComponent<UILabel>().text = "[ff0000]" + Msresponse["ms_attack"];			//攻撃力
                baseTransform.Find("Defense").GetComponent<UILabel>().text = "[ff0000]" + Msresponse["ms_defense"];			//防御力

                // A field_type of "0" turns on both field icons with their default sprites. Any
                // other value turns on only the first icon and sets its sprite from the field
                // type.
                if (Msresponse["field_type"].ToString() == "0")
                {
                    baseTransform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);											//陸(支援)
                    baseTransform.Find("FieldType/type2/Sprite").gameObject.SetActive(true);											//海(支援)
                }
                else
                {
                    baseTransform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);											//陸、海
                    baseTransform.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByFieldType(Msresponse["field_type"].ToString());
                }

                //運搬力
                sum.remodelingSum(Msresponse, remodelingLabel, remodelingPanel);

                //スキルの空き状況
                int max_skill_slot = Msresponse.Contains("max_skill") ? GAWUtils.GetInt(Msresponse, "max_skill") : 0;

                //スキル
                IList skillList = Msresponse["skills"] as IList;
                // num is the 1-based SkillPanel index for the current skill. untypedNum is the
                // next panel for skills that have no skill_type, so untyped skills fill panels 1,
                // 2, ... in response order.
                int num = 1;
                int untypedNum = 1;

                // Stays 0 when the response has no awake_count key.
                int awakCount = 0;
                if (Msresponse.Contains("awake_count"))
                {
                    awakCount = int.Parse(Msresponse["awake_count"].ToString());
                }

                //TitleChange (リストへ渡す)
                List<int> changeTitle = _skillTitleChange.TitleChange(max_skill_slot, awakCount, _skillPanel);

                // When the list is empty, no skill panel is activated.
                if (skillList.Count > 0)
                {
                    foreach (IDictionary skills in skillList)
                    {
                        int slot = int.Parse(skills["slot"].ToString());
                        num = untypedNum;

                        if (skills.Contains("skill_type"))
                        {
                            // A typed skill takes the first slot in changeTitle whose type
                            // matches, and that entry is zeroed so another skill of the same type
                            // lands in a later slot. With changeTitle [2,3,2] and two type-2
                            // skills, they go to panels 1 and 3.
                            num = 1;

                            //TitleLstのSkillTypeとResponseのスキルタイプが一致する場合は、順番がずれてないか判定をいれる
                            for (int i = 0; i < max_skill_slot; i++)
                            {
                                if (changeTitle[num - 1] == int.Parse(skills["skill_type"].ToString()))
                                {
                                    changeTitle[num - 1] = 0;
                                    break;
                                }
                                else
                                {
                                    num++;
                                }
                            }
                            // When no slot matched, the loop leaves num at max_skill_slot + 1 and
                            // the skill is not shown.
                            if (num > max_skill_slot)
                            {
                                continue;
                            }
                        }

                        Transform skill = baseTransform.Find("SkillPanel" + String.Format("{0}", num));
                        string name = skills["name"].ToString();
                        string level = skills["level"].ToString();
                        string exp = skills["exp"].ToString();
                        string explain = skills["explain"].ToString();
                        skill.gameObject.SetActive(true);
                        skill.Find("Skill").GetComponent<UILabel>().text = name + "Lv" + level;

                        // Only untyped skills advance untypedNum, so typed skills do not use up
                        // untyped positions.
                        if (!skills.Contains("skill_type"))
                        {
                            untypedNum++;
                        }
                    }
                }

                baseTransform.Find("TotalCost").GetComponent<UILabel>().text = "[ff0000]" + Msresponse["ms_cost"].ToString();							//総合コスト
                baseTransform.Find("Movement").GetComponent<UILabel>().text = Msresponse["movement"].ToString();										//移動力

                if (Msresponse.Contains("speed"))
                {
                    baseTransform.Find("Speed").GetComponent<UILabel>().text = "[ff0000]" + Msresponse["ms_speed"];										//速度
                }

                // Stops after the first matching unit.
                break;
            }
        }
    }
}
