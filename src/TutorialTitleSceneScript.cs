/*
 * Sets up the tutorial title-select screen from data a TutorialTitleSelectJSON object has already
 * parsed, then starts the tutorial talk. Awake takes one of three paths: a communication-error
 * dialog, a server-error dialog, or the normal setup. The normal setup builds title buttons, unit
 * textures and the mission list for the current title, and may add an information or resume
 * dialog. Each dialog's callback destroys the dialog and stores an answer in a field, and
 * AllButtonDisable runs whenever a dialog opens. Start then spawns the tutorial manager, and
 * SkipTutorial, when run as a coroutine, asks the server to advance and loads a result scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;

public class TutorialTitleSceneScript : TitleSceneScript {

    const string DIALOG_MESSAGE_SKIP_TUTORIAL = "チュートリアルをスキップしますか？";

    /// <summary>
    /// Static, so other scripts can reach the first mission button; Awake stores it here and
    /// disables it.
    /// </summary>
    public static UIButton stageSelectButton;

    protected override void Awake() {
        //ステート遷移前の初期化
        title_select_scene_state = TitleSelectSceneState.eMain;
        // The clone's Awake, which parses the data, must already have run, because m_response is
        // read right away below.
        title_select_json = GameObject.Find("TitleSelectJsonPrefab(Clone)").transform.GetComponent<TutorialTitleSelectJSON>();

        //全てのボタン処理が完了するまでin-gameにならないようにする
        bool all_button_disable_flg = false;

        //通信エラー
        if(title_select_json.is_error) {
            title_select_scene_state = TitleSelectSceneState.eCommunicationErroe;
            UIDialogScript dialog_obj = Instantiate(this.m_dialogPrefab);
            dialog_obj.OpenMessageBoxDialog("通信エラーが発生しました。\n\n", () => {
                 Destroy(dialog_obj.gameObject);
                 m_error_message_anser = 1;
            });
            AllButtonDisable();
            all_button_disable_flg = true;
        }
        //エラー情報がある場合はそのエラーを返す
        else if(title_select_json.m_response.error.error_code != 0 && title_select_json.m_response.error.error_message != string.Empty) {
            title_select_scene_state = TitleSelectSceneState.eErrorMessage;
            UIDialogScript dialog_obj = Instantiate(this.m_dialogPrefab);
            dialog_obj.OpenMessageBoxDialog(title_select_json.m_response.error.error_message + "\n\n", () => {
                Destroy(dialog_obj.gameObject);
                m_error_message_anser = 1;
            });
            AllButtonDisable();
            all_button_disable_flg = true;
        } else {
            // my_nonce is static and shared; the briefing script later overwrites it with its own
            // nonce.
            my_nonce = title_select_json.m_response.nonce;
            //最初に必要なプレハブ等のロード
            titleNum = title_select_json.mission_info_list_Count;

            TitleTextureName = new string[titleNum];
            MSTextureName = new string[titleNum];
            missionNum = new int[titleNum];

            for(int i = 0; i < titleNum; i++) {
                //タイトルの名前取得
                TitleTextureName[i] = title_select_json.m_response.mission_info[i].title_logo;
                MSTextureName[i] = title_select_json.m_response.mission_info[i].symbol;

                // Stage counts per title come from the parallel array the JSON parser filled.
                missionNum[i] = title_select_json.stage_info_list_Count[i];
            }

            MSTextureOrigin = new Texture2D[titleNum];

            //ミッション試しに生成
            if(DEBUG) {
                for(int i = 0; i < titleNum; i++) {
                    MSTextureOrigin[i] = Resources.Load("Texture/Tutorial/Unit/" + MSTextureName[i]) as Texture2D;
                }
            } else {
                for(int i = 0; i < titleNum; i++) {
                    // Only the last index passes true: with three titles the calls are (0, false),
                    // (1, false), (2, true).
                    if(i < titleNum - 1) {
                        LoadMSPicture(i, false);
                    } else {
                        LoadMSPicture(i, true);
                    }
                }
            }

            // Only the currently selected title's stages get mission buttons, so the array is
            // sized by that title's stage count.
            missionButtonClone = new GameObject[missionNum[m_CurrentTitle]];
            titleButtonClone = new GameObject[titleNum];
            UIGrid grid = missionButtonGrid.GetComponent<UIGrid>();
            m_MissionGridCellHeight = grid.cellHeight;

            //タイトルのボタン生成
            LogoTextureOrigin = new Texture2D[titleNum];
            for(int i = 0; i < titleNum; i++) {
                titleButtonClone[i] = Instantiate(titleButtonPrefab) as GameObject;

                titleButtonClone[i].transform.parent = titleVeiwGrid.transform;
                // Titles are laid out leftward 700 units apart: title 0 sits at x 0 and title 2 at
                // x -1400.
                titleButtonClone[i].transform.localPosition = new Vector3(-700.0f * i, 0, 0);
                titleButtonClone[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            for(int i = 0; i < titleNum; i++) {
                LoadLogoPicture(i, false);
            }

            //ミッションパネル生成
            CreateMissionButton(missionNum[m_CurrentTitle], false, true);


            // The current title needs at least one stage; otherwise index 0 is out of range.
            stageSelectButton = missionButtonClone[0].GetComponent<UIButton>();
            stageSelectButton.enabled = false;
            GameObject.Find("mission(Clone)").transform.Find("collect_root").gameObject.SetActive(false);

            UIPanel panel = missionScrollView.GetComponent<UIPanel>();
            // The bar size is the visible fraction of the list: a panel 600 high over 8 cells of
            // 150 gives 600 / 1200 = 0.5.
            missionScrollBar.barSize = (panel.height) / (m_MissionGridCellHeight * missionNum[m_CurrentTitle]);
            missionScrollBar.value = 0.0f;

            //ストーリーと他にあるか
            if(titleNum <= 1) {
                GameObject.Find("story_select").transform.Find("left_arrow").gameObject.SetActive(false);
                GameObject.Find("story_select").transform.Find("Right_arrow").gameObject.SetActive(false);

                for(int i = 0; i < titleNum; i++) {
                    titleButtonClone[i].GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                }
            }

            //お知らせ
            m_information_num = title_select_json.m_response.information.Length;
            // Only the first information entry is shown, however many there are.
            if(m_information_num!=0 && title_select_scene_state!=TitleSelectSceneState.eErrorMessage) {
                title_select_scene_state = TitleSelectSceneState.eInformation;
                UIDialogScript dialog_obj = Instantiate(this.m_dialogPrefab);
                dialog_obj.OpenMessageBoxDialog(title_select_json.m_response.information[0] + "\n\n", () => {
                    Destroy(dialog_obj.gameObject);
                    m_information_anser = 1;
                });
                AllButtonDisable();
                all_button_disable_flg = true;
            }

            //進行中のミッション
            if(title_select_json.m_response.executing_mission) {
                m_executing_mission = true;
                if(title_select_scene_state!=TitleSelectSceneState.eErrorMessage
                    && title_select_scene_state!=TitleSelectSceneState.eInformation) {
                        title_select_scene_state = TitleSelectSceneState.eExecutingMission_1;
                        UIDialogScript dialog_obj = Instantiate(this.m_dialogPrefab);
                        dialog_obj.OpenMessageBoxDialog("進行中のエリアが存在します\n\n続きをプレイしますか？\n\n",
                            () => {
                                //OKが押された
                                Destroy(dialog_obj.gameObject);
                                // OK stores 1 and cancel stores 2 in the same answer field.
                                m_executing_mission_anser_1 = 1;
                        }, () => {
                            //cancalが押された
                            Destroy(dialog_obj.gameObject);
                            m_executing_mission_anser_1 = 2;
                        });
                        AllButtonDisable();
                        all_button_disable_flg = true;
                }
            } else {
            }

            TitleTexture.SetActive(false);
            MSTexture[1].SetActive(false);
        }

        // Buttons stay disabled while any dialog opened above is waiting for an answer.
        if(!all_button_disable_flg) {
            AllButtonEnable();
        }
    }

    protected override void Start() {
        base.Start();

        ContinueTutorial();
    }

    protected void ContinueTutorial() {
        GameObject managerObj = Instantiate(Resources.Load("Prefabs/Tutorial/TutorialManager")) as GameObject;
        // The as cast yields null if the loaded prefab is not a GameObject, and then no talk is
        // loaded.
        if(managerObj) {
            TutorialManagerScript manager = managerObj.GetComponent<TutorialManagerScript>();
            manager.LoadTutorialTalk();
        }
    }

    private IEnumerator SkipTutorial() {
        ServerRequestJson req = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + "/api/tutorial/start/next/TutorialTitleSelect", ResponseType.Text, 0, 30f);
        req.FailRequestEvent += OnFailedEvent;
        // Waits for the request to end; the failure handler only logs, so the scene change below
        // runs whether the request succeeded or failed.
        yield return StartCoroutine(req.Request(null));

        // The StartBonus mission stage leads to the StartBonus result scene; every other scene
        // leads to the regular result scene.
        if (Application.loadedLevelName == "StartBonus_Tutorial_Mission_Stage") {
            LoadTargetControl.LoadTarget("unity:unity:StartBonus_TutorialResultScene");
        } else {
            LoadTargetControl.LoadTarget("unity:unity:TutorialResultScene");
        }
    }

    private void OnFailedEvent(IServerRequest request, string reason) {
        Debug.Log("OpeningSceneManager : Communication Failed! Reason : " + reason);
    }
}
