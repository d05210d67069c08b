/*
 * Fills the tutorial briefing screen from JSON bundled in TutorialJSONData rather than a server
 * reply, and writes its nonce into the shared TitleSceneScript.my_nonce. On success it writes the
 * win, lose and level labels and fills three fixed enemy slots and three player slots with unit
 * and pilot images. The start button stays disabled until every image load that was started
 * reports back through the shared loadMSPicCount counter. An exclusion dialog may follow. On a
 * server error a dialog is shown instead. The start button is finally rewired to ToNextTutorial,
 * which hands off to the title-select manager singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TutorialUIBriefingScript : UIBriefingScript
{

    /// <summary>
    /// The start button is disabled first; only the image-load callbacks below re-enable it, once
    /// the pending count returns to zero.
    /// </summary>
    protected override void Awake()
    {
        //in-gameに来ないようにする
        AllButtonDisable();

        // Same find-or-create handling of the upper bar as the title-select JSON loader.
        if (GameObject.Find("Teltarel") == false)
        {
            GameObject upberprefab = Instantiate(Resources.Load("Prefabs/Tutorial/UpbarRoot")) as GameObject;
            upberjson = upberprefab.GetComponent<UpperBarJSON>();
            DontDestroyOnLoad(upberjson);
        }
        else
        {
            upberjson = GameObject.Find("Teltarel").GetComponentInParent<UpperBarJSON>();
        }

        // Going back to title select destroys the briefing root owned by the title-select manager
        // singleton.
        upberjson.GetComponentInParent<UpperBarJSON>().SetBackToTitleSelect(() =>
        {
            Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
        });


        //ステート遷移前の初期化
        briefing_scene_state = BriefingSceneState.eMain;

        TutorialJSONData data = Resources.Load("TutorialJSONData") as TutorialJSONData;

        IDictionary dic_top = MiniJSON.Json.Deserialize(data.TUTORIAL_BRIEFING_JSON[0]) as IDictionary;

        m_response = new BriefingResponse();

        //nonceの更新
        m_response.nonce = dic_top["nonce"] as string;
        // Overwrites the static nonce that the title scene set from its own response.
        TitleSceneScript.my_nonce = m_response.nonce;

        //エラーセット---------------------------------------------------------------
        m_response.error = new Error();
        IDictionary dic_error = dic_top["error"] as IDictionary;
        // A missing error block counts as no error: code 0 with an empty message.
        if(dic_error != null) {
            m_response.error.error_code = (int)(System.Int64)dic_error["error_code"];
            m_response.error.error_message = (string)dic_error["error_message"];
        } else {
            m_response.error.error_code = 0;
            m_response.error.error_message = string.Empty;
        }


        //エラー状態がない場合は値を取得する
        if(m_response.error.error_code == 0) {
            //ユーザー情報---------------------------------------------------------------
            m_response.user_info = new UserInfo();
            // Reached only for error code 0. A non-zero code with an empty message matches neither
            // this branch nor the error dialog below, so no labels are filled, no images load and
            // nothing here re-enables the start button.
            IDictionary dic_user = dic_top["user"] as IDictionary;
            m_response.user_info.name = (string)dic_user["name"];
            m_response.user_info.level = (int)(System.Int64)dic_user["level"];
            m_response.user_info.energy = (int)(System.Int64)dic_user["energy"];
            m_response.user_info.energy_max = (int)(System.Int64)dic_user["energy_max"];
            m_response.user_info.attack_energy = (int)(System.Int64)dic_user["attack_energy"];
            m_response.user_info.attack_energy_max = (int)(System.Int64)dic_user["attack_energy_max"];
            m_response.user_info.defense_energy = (int)(System.Int64)dic_user["defense_energy"];
            m_response.user_info.defense_energy_max = (int)(System.Int64)dic_user["defense_energy_max"];
            m_response.user_info.exp = (int)(System.Int64)dic_user["exp"];
            m_response.user_info.next_level_exp = (int)(System.Int64)dic_user["next_level_exp"];
            m_response.user_info.friend = (int)(System.Int64)dic_user["friend"];
            m_response.user_info.friend_max = (int)(System.Int64)dic_user["friend_max"];
            m_response.user_info.yeen = (long)dic_user["yeen"];

            //ミッション名・遷移条件---------------------------------------------------------------
            m_response.mission_name = dic_top["mission_name"] as string;
            
            IDictionary dic_conditions = dic_top["conditions"] as IDictionary;
            m_response.conditions = new BriefingCondition();

            m_response.conditions.win = dic_conditions["win"] as string;
            m_response.conditions.lose = dic_conditions["lose"] as string;
            m_response.conditions.mission_level = (int)(System.Int64)dic_conditions["mission_level"];
            // The stub flag picks the key for the sortie limit, sortie_number when stubbed and
            // sortie_int otherwise; _AppMain must exist and carry a StubFlgScript.
            if (GameObject.Find("_AppMain").GetComponent<StubFlgScript>().isStub) {
                m_response.conditions.sortie_number = (int)(System.Int64)dic_conditions["sortie_number"];
            } else {
                m_response.conditions.sortie_number = (int)(System.Int64)dic_conditions["sortie_int"];
            }
            m_response.conditions.wave = (int)(System.Int64)dic_conditions["wave"];
            m_response.conditions.stage_bg = (int)(System.Int64)dic_conditions["stage_bg"];
            m_response.conditions.field = (int)(System.Int64)dic_conditions["field"];

            //敵機一覧（FIX 3）---------------------------------------------------------------
            IList list_enemy = dic_top["enemies"] as IList;
            // Each enemy entry holds an integer unit id and an integer pilot id.
            m_response.enemy = new EnemiesInfo[list_enemy.Count];
            for(int i = 0; i < list_enemy.Count; i++) {
                IDictionary dic_enemy = list_enemy[i] as IDictionary;
                m_response.enemy[i] = new EnemiesInfo();

                m_response.enemy[i].ms = (int)(System.Int64)dic_enemy["ms"];
                m_response.enemy[i].pilot = (int)(System.Int64)dic_enemy["pilot"];
            }

            //出撃(FIX3)------------------------------------------
            IList list_sortie = dic_top["sorties"] as IList;
            m_response.sortie = new SortiesInfo[list_sortie.Count];
            for(int i = 0; i < list_sortie.Count; i++) {
                IDictionary dic_sortie = list_sortie[i] as IDictionary;

                m_response.sortie[i] = new SortiesInfo();
                m_response.sortie[i].ms = (int)(System.Int64)dic_sortie["ms"];
                m_response.sortie[i].pilot = (int)(System.Int64)dic_sortie["pilot"];
                m_response.sortie[i].state = (int)(System.Int64)dic_sortie["state"];
            }

            //攻撃指揮力(
            IList list_exclude_unit = dic_top["exclude_units"] as IList;
            // Names of units dropped from the party, listed in a dialog further down.
            m_response.exclude_units = new string[list_exclude_unit.Count];
            for(int i = 0; i < list_exclude_unit.Count; i++) {
                m_response.exclude_units[i] = (string)list_exclude_unit[i];
            }
            //------------------------------------------

            //UIに書き込む
            m_winLabel.text = m_response.conditions.win;
            m_loseLabel.text = m_response.conditions.lose;

            m_missionLevelLabel.text = m_response.conditions.mission_level.ToString();

            //敵機の機体、パイロット、出撃の機体、パイロット、表示する数の配列をジャグ配列で確保する
            enemy_cnt = list_enemy.Count;//敵機の数
            sortie_cnt = list_sortie.Count;//自軍の数

            // Only as many sorties as the limit allows are shown: 4 entries with a limit of 3 give
            // sortie_cnt 3.
            if (sortie_cnt > m_response.conditions.sortie_number)
            {
                sortie_cnt = m_response.conditions.sortie_number;
            }

            //敵機のテクスチャを設定

            enemy_ms_tex = new Texture2D[enemy_cnt];
            enemy_pilot_tex = new Texture2D[enemy_cnt];
            sortie_ms_tex = new Texture2D[sortie_cnt];
            sortie_pilot_tex = new Texture2D[sortie_cnt];

            // Slots base_1 to base_3 are fixed, so enemies past the third are not shown. The
            // counter rises before each load starts and each callback lowers it, so the button is
            // enabled only after the last pending image reports. With 2 enemies, base_1 and base_2
            // load and base_3 loses its silhouette.
            for(int i = 0; i < 3; i++) {
                if(i < list_enemy.Count) {
                    loadMSPicCount++;

                    UITexture ui_texture_enemy = GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("ms").GetComponent<UITexture>();
                    LoadMSPicture(() =>
                    {
                        loadMSPicCount--;
                        if(loadMSPicCount == 0)
                        {
                            EnableStartButton();
                        }
                    }, i, "" + m_response.enemy[i].ms, enemy_ms_tex[i], ui_texture_enemy, TEX_KIND.TEX_UNIT);
                    GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("shutter").gameObject.SetActive(false);
                } else {
                    GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("ms_silhouette").gameObject.SetActive(false);
                    //ms_texがなかったら非アクティブにする
                }
            }

            for(int i = 0; i < 3; i++) {
                if(i < list_enemy.Count) {
                    // Pilot id 0 means no pilot: no load starts and the pilot silhouette is
                    // hidden.
                    if(m_response.enemy[i].pilot != 0) {
                        loadMSPicCount++;
                        UITexture ui_texture_enemy = GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot").GetComponent<UITexture>();
                        LoadMSPicture(() =>
                        {
                            loadMSPicCount--;
                            if(loadMSPicCount == 0)
                            {
                                EnableStartButton();
                            }
                        }, i, "" + m_response.enemy[i].pilot, enemy_pilot_tex[i], ui_texture_enemy, TEX_KIND.TEX_PILOT);

                    } else {
                        GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                    }
                } else {
                    GameObject.Find("Briefing_enemy").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                }
            }

            for(int i = 0; i < 3; i++) {
                if(i < sortie_cnt) {
                    loadMSPicCount++;
                    UITexture ui_texture_sortie = GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("ms").GetComponent<UITexture>();
                    LoadMSPicture(() =>
                    {
                        loadMSPicCount--;
                        if(loadMSPicCount == 0)
                        {
                            EnableStartButton();
                        }
                    }, i, "" + m_response.sortie[i].ms, sortie_ms_tex[i], ui_texture_sortie, TEX_KIND.TEX_UNIT);
                    // State 2 hides the error overlay, states 1 and 0 keep it with different
                    // messages, and any other value leaves it untouched.
                    if(m_response.sortie[i].state == 2) {
                        GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").gameObject.SetActive(false);
                    }
                    if(m_response.sortie[i].state == 1) {
                        GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").Find("error_message").GetComponent<UILabel>().text = "一部出撃不可";

                    }
                    if(m_response.sortie[i].state == 0) {
                        GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").Find("error_message").GetComponent<UILabel>().text = "全機出撃不可";

                    }

                } else {
                    GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("error").gameObject.SetActive(false);
                    GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("ms_silhouette").gameObject.SetActive(false);
                }
                // Shutters open by the sortie limit, not by the count shown: a limit of 3 with one
                // sortie opens all three shutters, leaving base_2 and base_3 empty.
                if(i < m_response.conditions.sortie_number) {
                    GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("shutter").gameObject.SetActive(false);
                }
            }

            for(int i = 0; i < 3; i++) {
                if(i < sortie_cnt) {
                    if(m_response.sortie[i].pilot != 0) {
                        loadMSPicCount++;
                        UITexture ui_texture_sortie = GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot").GetComponent<UITexture>();
                        LoadMSPicture(() =>
                        {
                            loadMSPicCount--;
                            if(loadMSPicCount == 0)
                            {
                                EnableStartButton();
                            }
                        }, i, "" + m_response.sortie[i].pilot, sortie_pilot_tex[i], ui_texture_sortie, TEX_KIND.TEX_PILOT);

                    } else {
                        GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                    }
                } else {
                    GameObject.Find("Briefing_player").transform.Find("base_" + (i + 1)).Find("pilot_silhouette").gameObject.SetActive(false);
                }
            }

            //除外リストがあった場合表示する
            if(m_response.exclude_units.Length > 0) {
                // Each excluded unit name is appended on its own line.
                string exclude_message = "攻撃指揮力を超えているため\n部隊から以下のMSを除外しました。\n\n";

                for(int i = 0; i < m_response.exclude_units.Length; i++) {
                    exclude_message += m_response.exclude_units[i] + "\n";
                }

                UIDialogScript dialog_obj = Instantiate(this.m_dialogPrefab);
                dialog_obj.OpenMessageBoxDialog(exclude_message, () => {
                    {
                        Destroy(dialog_obj.gameObject);
                        cost_over_anser = 1;
                    }
                });

                // The start button is disabled while the exclusion dialog is open, and the state
                // records that this dialog is showing.
                AllButtonDisable();

                briefing_scene_state = BriefingSceneState.eCostOverMessage;
            }
        }
        //エラーがある場合ダイアログ情報をセットしにいく
        else if(m_response.error.error_code != 0 && m_response.error.error_message != string.Empty) {
            // Shown only when the code is non-zero and a message exists; the callback only stores
            // 1 in m_error_message_anser.
            briefing_scene_state = BriefingSceneState.eTuusinError;
            dialog_script = Instantiate(this.prefab_error_dialog);
            dialog_script.OpenMessageBoxDialog(m_response.error.error_message + "\n\n", () => {
                
                m_error_message_anser = 1;
            });
        }

        //SEの再生
        StartCoroutine(GetPlayStartMissionSE());

        //スタートボタンのイベントの再設定
        List<EventDelegate> o = new List<EventDelegate>();
        EventDelegate e = new EventDelegate();


        e.target = this;
        e.methodName = "ToNextTutorial";


        //添付モノビヘイビアではなく、同コードから追加した場合はここでリストに追加する
        o.Add(e);
        // Replaces whatever handlers the start button had, so a click calls ToNextTutorial on this
        // object by method name.
        this.m_startButton.onClick = o;
    }

    protected void AllButtonDisable()
    {
        // Only the start button is disabled here.
        m_startButton.GetComponent<UIButton>().isEnabled = false;
    }

    protected void EnableStartButton()
    {
        // Called from the load callbacks when the pending count reaches zero.
        m_startButton.GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>
    /// Loads a unit or pilot image bundle, puts it on base_texture and always calls the callback
    /// once it ends, whether or not a bundle came back.
    /// </summary>
    protected void LoadMSPicture(Action callBackAnonymousMethod, int i, string texture_name, Texture2D texture_2d, UITexture base_texture, TEX_KIND tex_kind)
    {
        string folderName;
        string fileName;

        // Unit and pilot images share the file prefix and differ only in folder: unit 1203 maps to
        // card/mypage/mypage_1203.png and pilot 1203 to card/pilot/mypage/mypage_1203.png.
        if (tex_kind == TEX_KIND.TEX_UNIT)
        {
            folderName = "card/mypage/";
            fileName = "mypage_";
        }
        else
        {
            folderName = "card/pilot/mypage/";
            fileName = "mypage_";
        }

        FenvaTo.ServerRequest.BundleFileRequest bundleRequest = new FenvaTo.ServerRequest.BundleFileRequest(
            FenvaTo.GameConfig.AssetHome,
            new FenvaTo.BundleFileInfo(
                FenvaTo.BundleFileInfo.BundleType.Image,
                folderName + fileName + texture_name + ".png",
                1
            )
        );
        bundleRequest.SuccessRequestEvent +=
            delegate(FenvaTo.ServerRequest.IServerRequest request, object response) {
                AssetBundle asset = response as AssetBundle;
                // An empty response still counts as done, so the pending count drops.
                if (asset == null) {
                    callBackAnonymousMethod.Invoke();
                } else {
                    UnityEngine.Object[] loadedAsset =  asset.LoadAllAssets();

                    // Only the first asset in the bundle is used, as the texture of a new material
                    // with the Unlit/Transparent Colored shader.
                    Texture2D th = loadedAsset[0] as Texture2D;
                    Material sam = new Material(Shader.Find("Unlit/Transparent Colored"));
                    sam.mainTexture = th;

                    base_texture.material = sam;

                    // Unload(false) releases the bundle but keeps the loaded texture, which the
                    // material still uses.
                    asset.Unload(false);
                    Destroy(asset);

                    callBackAnonymousMethod.Invoke();
                }
            };
        bundleRequest.FailRequestEvent +=
            delegate(FenvaTo.ServerRequest.IServerRequest request, string reason) {
                Debug.Log ("Error " + reason);
                // A failure counts as done too, so the pending count keeps dropping.
                callBackAnonymousMethod.Invoke();
            };
        // The request runs as a coroutine on this behaviour, so its lifetime is tied to this
        // object.
        StartCoroutine(bundleRequest.Request(null));
    }

    /// <summary>
    /// 次のチュートリアルへのボタン：上書き
    /// </summary>
    protected void ToNextTutorial()
    {
        // Hands off to whichever manager the singleton holds; the tutorial subclass destroys the
        // briefing root and loads Tutorial_Mission_Stage.
        TitleSelectManager.Instance.ToMissionMain();
    }
}
