/*
 * Builds the title-select response from JSON bundled in the TutorialJSONData resource instead of a
 * server reply, so the tutorial title screen reads the same fields as the normal one. Awake first
 * finds or creates the upper bar, sets its back-to-home action and starts the title BGM, then
 * parses the first TUTORIAL_TITLE_JSON entry with MiniJSON. User data goes to the upper bar, while
 * missions, stages, the resume flag and information strings fill m_response and the count fields
 * the title scene reads. The loading indicator is closed and isEnd is set on both the error and
 * the normal path.
 */
using UnityEngine;
using System.Collections;
using System;

public class TutorialTitleSelectJSON : TitleSelectJSON
{

    protected override void Awake()
    {
        // A missing object compares equal to false through Unity's object-to-bool conversion, so a
        // new upper bar is created only when no object named Teltarel is found.
        if (GameObject.Find("Teltarel") == false)
        {
            GameObject upberprefab = Instantiate(Resources.Load("Prefabs/Tutorial/UpbarRoot")) as GameObject;
            upberjson = upberprefab.GetComponent<UpperBarJSON>();
            // Kept across scene loads, so the bar survives into later scenes.
            DontDestroyOnLoad(upberjson);
        }
        else
        {
            // GetComponentInParent checks the found object first and then its ancestors.
            upberjson = GameObject.Find("Teltarel").GetComponentInParent<UpperBarJSON>();
        }

        upberjson.GetComponentInParent<UpperBarJSON>().SetBackToHome(() =>
        {
            // Going home tears down the briefing root held by the title-select manager singleton.
            Destroy(TitleSelectManager.Instance.m_TitleBriefingRoot.gameObject);
        });


        upberjson.PlayTitleBGM();

        TutorialJSONData data = Resources.Load("TutorialJSONData") as TutorialJSONData;

        // Only the first bundled entry is used.
        IDictionary dic_top = MiniJSON.Json.Deserialize(data.TUTORIAL_TITLE_JSON[0]) as IDictionary;
        m_response = new StageSelectResponse();
        m_response.nonce = dic_top["nonce"] as string;        //nonceの取得

        //error------------------------------------------
        m_response.error = new Error();
        IDictionary dic_error = dic_top["error"] as IDictionary;
        // MiniJSON returns whole numbers as boxed Int64, so each value is unboxed as Int64 before
        // narrowing to int; a missing key or a non-integer value throws here.
        m_response.error.error_code = (int)(System.Int64)dic_error["error_code"];
        m_response.error.error_message = (string)dic_error["error_message"];

        //エラー状態がない場合のみ値を取得する
        if(!(m_response.error.error_code != 0 && m_response.error.error_message != string.Empty)) {

            //user---------------------------------------------
            m_response.user_info = new Evmelio.Api.Common.GameUser();
            // Reached unless the error has both a non-zero code and a message, so code 5 with an
            // empty message still parses the body.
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
            // yeen stays a long and is unboxed directly.
            m_response.user_info.yeen = (long)dic_user["yeen"];

            //アップバーの生成------------------
            upberjson.Create(m_response.user_info);

            //missions--------------------------------------------
            IList list_missions = dic_top["missions"] as IList;

            //タイトルUIボタンの描写

            mission_info_list_Count = list_missions.Count;
            // One stage count per mission, read by the title scene to size its mission buttons.
            stage_info_list_Count = new int[list_missions.Count];

            m_response.mission_info = new MissionInfo[mission_info_list_Count];
            for(int i = 0; i < list_missions.Count; i++) {
                IDictionary dic_missions = list_missions[i] as IDictionary;

                m_response.mission_info[i] = new MissionInfo();

                m_response.mission_info[i].symbol = (string)dic_missions["symbol"];
                m_response.mission_info[i].name = (string)dic_missions["name"];
                m_response.mission_info[i].title_bg = (string)dic_missions["title_bg"];
                m_response.mission_info[i].title_logo = (string)dic_missions["title_logo"];
                m_response.mission_info[i].recent_stage_id = (int)(System.Int64)dic_missions["recent_stage_id"];

                IList list_stages = dic_missions["stages"] as IList;

                stage_info_list_Count[i] = list_stages.Count;
                m_response.mission_info[i].stage_info = new Evmelio.ApiData.StageInfo[list_stages.Count];
                for(int j = 0; j < list_stages.Count; j++) {
                    IDictionary dic_stages = list_stages[j] as IDictionary;

                    m_response.mission_info[i].stage_info[j] = new Evmelio.ApiData.StageInfo();

                    m_response.mission_info[i].stage_info[j].stage_id = (int)(System.Int64)dic_stages["stage_id"];
                    // Stage name and mission level go through ToString, so they accept either a
                    // number or a string, while the other stage fields must be integers.
                    m_response.mission_info[i].stage_info[j].stage_name = dic_stages["stage_name"].ToString();
                    m_response.mission_info[i].stage_info[j].mission_level = dic_stages["mission_level"].ToString();
                    m_response.mission_info[i].stage_info[j].gain_exp = (int)(System.Int64)dic_stages["gain_exp"];
                    m_response.mission_info[i].stage_info[j].use_energy = (int)(System.Int64)dic_stages["use_energy"];
                    m_response.mission_info[i].stage_info[j].is_new = (int)(System.Int64)dic_stages["is_new"];
                    m_response.mission_info[i].stage_info[j].field = (int)(System.Int64)dic_stages["field"];
                }
            }

            //executing_mission--------------------------------------------
            m_response.executing_mission = (bool)dic_top["executing_mission"];

            //information--------------------------------------------
            IList list_info = dic_top["information"] as IList;
            m_response.information = new string[list_info.Count];

            for(int i = 0; i < list_info.Count; i++) {
                // Information entries that are not strings become null through the as cast.
                m_response.information[i] = list_info[i] as string;
            }
        }

        upberjson.CloseLoading();
        // Set on both the error and the normal path, after the loading indicator closes.
        isEnd = true;
    }
}
