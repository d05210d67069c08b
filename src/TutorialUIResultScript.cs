/*
 * Drives the tutorial battle-result screen as a per-frame state machine over m_step, fed canned
 * result JSON from a resource instead of a server response. Start plays the next tutorial talk if
 * the TutorialManager clone exists. The steps go from experience gain through first-clear bonus
 * and item boxes to Finish, which sends one completion request: the start-bonus Finish API when
 * the named mission-stage scene is loaded, otherwise a tutorial next-scene request. Success loads
 * the next scene; an error or failed request clears the once-guard so a later frame retries, and
 * any server response destroys the upper bar.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.StartBonus;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TutorialUIResultScript : UIResultScript
{

    /// <summary>
    /// While true, the item-box step returns without opening boxes.
    /// </summary>
    public bool m_block_item_open = false;
    /// <summary>
    /// Set by Finish so the per-frame calls send one request at a time; cleared on error or failure
    /// to allow a retry.
    /// </summary>
    bool onceDoneFinishing = false;
	
    /// <summary>
    /// Hides the base Instance and is set in Awake, so it points at the most recently awoken result
    /// screen.
    /// </summary>
    private static UIResultScript m_instance;

    public static UIResultScript Instance
    {
        get
        {
            return m_instance;
        }
    }

    protected virtual void Awake()
    {
        m_instance = this;

        base.Awake();
    }

    void Start()
    {
        GameObject TutorialManager = GameObject.Find("TutorialManager(Clone)");
        if (TutorialManager)
        {
            TutorialManagerScript script = TutorialManager.GetComponent<TutorialManagerScript>();
            script.ShowTutorialTalk();
            script.m_tutorialTalk.ShowNextTalk();
            script.m_tutorialTalk.DoActionOfTutorialTalk();
            script.m_tutorialTalk.isPlayingAction = false;
        }
    }

    protected override void Update()
    {
        switch (m_step)
        {
            case RESULT_STEP.STEP_ERROR_MESSAGE:
                // An answer of 1 to the error dialog sends the player home and destroys this
                // result screen.
                if (m_error_message_anser == 1)
                {
                    m_error_message_anser = 0;
                    up_bar.GetComponentInParent<UpperBarJSON>().ToHome();
                    Destroy(this.gameObject);
                }
                break;
            case RESULT_STEP.STEP_GET_EXP:
                // Returns early until every force has finished its experience gain, then advances
                // to the next enum value, so the enum's order defines the step sequence.
                for (int i = 0; i < m_force.Length; i++)
                {
                    if (!m_force[i].IsGetExpFinish())
                        return;
                }

                m_step++;
                break;
            case RESULT_STEP.STEP_EXP_WAIT:
                break;
            case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN:
                // In this scene the bonus and item steps are skipped and Finish runs on the next
                // frame.
                if (Application.loadedLevelName == "StartBonus_TutorialTitleSelect")
                {
                    // Skip tutorial gift
                    m_step = RESULT_STEP.STEP_RELEASE_STAGE_WAIT;
                    break;
                }
                // With no first-clear bonus created, go straight to items; otherwise the step is
                // left unchanged here.
                if (CreateGetFirstClearBonus() == false)
                {
                    m_step = RESULT_STEP.STEP_ITEM_OPEN;
                }
                break;
            case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT:
                break;
            case RESULT_STEP.STEP_ITEM_OPEN:
                CreateGetItem();
                break;
            case RESULT_STEP.STEP_ITEM_BOX_OPEN:
                if (m_block_item_open == true)
                    return;

                // OpenBox true with reading finished moves on to finishing; true but unfinished
                // retries next frame; false waits for the detail view, which then returns to this
                // step.
                if(m_item.OpenBox() == true)
                {
                    if(m_item.IsFinishRead())
                        m_step = RESULT_STEP.STEP_RELEASE_STAGE_WAIT;
                }
                else
                    m_step = RESULT_STEP.STEP_DETAIL_WAIT;
                break;
            case RESULT_STEP.STEP_DETAIL_WAIT:
                if (m_item.IsFinishDetail() == true)
                {
                    m_step = RESULT_STEP.STEP_ITEM_BOX_OPEN;
                }
                break;
            case RESULT_STEP.STEP_RELEASE_STAGE_WAIT:
                // Called every frame while on this step; the onceDoneFinishing guard turns the
                // repeats into no-ops until a retry is allowed.
                Finish();
                break;
            case RESULT_STEP.STEP_END_WAIT:
                break;
        }
    }

    protected override void ServerRequest()
    {
        TutorialJSONData asset = Resources.Load("TutorialJSONData") as TutorialJSONData;
        // Uses the first canned tutorial result in place of a network response.
        Parse(asset.TUTORIAL_RESULT_JSON[0]);
    }

    protected override void Finish()
    {
        if (onceDoneFinishing)
        {
            return;
        }
        onceDoneFinishing = true;

        // アリーナ成長神は、チュートリアル最終ステージとは別完了APIを使う
        if (SceneManager.GetSceneByName("StartBonus_Tutorial_Mission_Stage").isLoaded == true)
        {
            ApiManager.AddResponseListener<Finish>((UnityAction<ResponseBase>)((_response) => {
                Finish finish = _response as Finish;

				// Only error code 0 clears back navigation and loads the title select scene; any
				// other code clears the guard so the next Update retries.
				if ( finish.error.error_code == 0 ) {

					BackButtonController.Instance.Clear();
					
					LoadTargetControl.LoadTarget("unity:TitleSelect0618", false, true, true);
				}
				else {
					Debug.LogError("Error TutorialUIResultScript at Gaw.Api.StartBonus.Finish");
                    onceDoneFinishing = false;
				}

                if (UpperBarJSON.GetInstance() != null
                    && UpperBarJSON.GetInstance().gameObject != null)
                    Destroy(UpperBarJSON.GetInstance().gameObject);

			}));
            
		    ApiManager.StartRequest<Finish>( new Dictionary<string,object>() {{"start_bonus_id", 3 }} );
        }
        else
        {
            // Other stages ask the server for the next scene name.
            ServerRequestJson serverRequestJson = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/tutorial/start/next/TutorialTitleSelect", ResponseType.Text, 0);

            serverRequestJson.SuccessRequestEvent += (ServerRequestJson.SuccessEventHandler)
            ((ServerRequestJson request, System.Collections.IDictionary jsonDictionary) =>
            {
                System.Collections.IDictionary error = request.Error;
                string next_scene = jsonDictionary["next_scene"] as string;
                object error_code = error["error_code"];
                // error_code may arrive as any numeric type, so it is converted before comparing
                // with 0.
                if (System.Convert.ToInt32(error_code) == 0)
                {
                    LoadTargetControl.LoadTarget(next_scene, false, true, true);
                }
                else
                {
                    string error_msg = error["error_message"] as string;
                    Debug.Log("TutorialUIResultScript : Error Code : " + error_code + " ErrorMessage : " + error_msg);

                    onceDoneFinishing = false;
                }

                if (UpperBarJSON.GetInstance() != null
                    && UpperBarJSON.GetInstance().gameObject != null)
                    Destroy(UpperBarJSON.GetInstance().gameObject);
            });

            // On communication failure only the guard is cleared and the upper bar is kept.
            serverRequestJson.FailRequestEvent += (BaseServerRequest.FailEventHandler)((request, reason) =>
            {
                Debug.Log("TutorialUIResultScript : Communication Failed! Reason : " + reason);
                onceDoneFinishing = false;
            });

            // The request runs as a coroutine of this component, so it stops if this object is
            // destroyed first.
            StartCoroutine(serverRequestJson.Request());
        }
    }
}
