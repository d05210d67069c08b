/*
 * Popup for deleting one skill from the dock's selected pilot using a skill-delete item. PopInit
 * is the entry point: it stores the container, calling panel and popup, shows this one, and runs
 * PilotSetting, which fills pilotStatusWindow from the cached pilots, units and skill_delete_items
 * in DockResponseManager. Choosing a skill calls ChgSkillExplan to refresh explanation, slot and
 * the decide button, and OnPressedDesitionBtn posts the deletion for the shown slot. removeMenu
 * cancels and reactivates the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class SkillDelPopScriptV2 : MonoBehaviour
{
    public string user_unit_id;

    public ResultPopupManagerV2 rusultPopPrefab;

	IList units;

    IList pilots;
	IList skills;
	private bool isShowing;
    public Animator animator;

    public string pilot_id;
    public string ms_id;

    /// <summary>
    /// itemMessage is a format string with {0} for the current item count and {1} for the count
    /// after use; emptyMessage replaces it when no items are held.
    /// </summary>
    public string itemMessage;
    public string emptyMessage;

	private int attack_priority;
	private int defense_priority;
    private int skillItemCount;//所持アイテム数
   
    private Transform detailContainer;

    [SerializeField]
    private DockDetailPopupStatusWindow pilotStatusWindow;

    /// <summary>
    /// 呼び出し元のポップアップ
    /// </summary>
    private GameObject detailPopPanel;
    private GameObject detailPopup;

    public void PopInit(Transform _detailContainer, GameObject _detailPopPanel, GameObject _detailPopup)
    {
        this.detailContainer = _detailContainer;
        this.detailPopPanel = _detailPopPanel;
        this.detailPopup = _detailPopup;

        this.Toggle();
        this.PilotSetting();
    }

    /// <summary>
    /// パイロット情報セット
    /// </summary>
    private void PilotSetting()
    {

        // A missing preference gives "0"; when no pilot matches, only the item message is set and
        // the window's other fields keep their values.
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        // The count stays 0 when no item data is cached, which makes OnPressedDesitionBtn return
        // early and ChgSkillExplan disable the decide button.
        skillItemCount = 0; 
        string stockMessage = itemMessage; 
        if(DockResponseManager.skill_delete_items != null) {
            System.Collections.IDictionary item = (DockResponseManager.skill_delete_items["pilot"] as System.Collections.IDictionary);
            skillItemCount = GAWUtils.GetInt(item, "count");               
            string item_name = item["name"].ToString(); 
            // Builds "<item name>{0}→[FF0000]{1}[-]" with NGUI colour markup; with 3 items the
            // text ends 3→2, with the 2 in red.
            stockMessage =  item_name + "{0}→[FF0000]{1}[-]";
        }
        
        pilotStatusWindow.checkText.text = string.Format(stockMessage, skillItemCount, skillItemCount - 1); 
        // With zero items the formatted text, which would read 0→-1, is replaced by emptyMessage.
        if (skillItemCount < 1) {
            pilotStatusWindow.checkText.text = emptyMessage;          
        }

        foreach (System.Collections.IDictionary pilot in pilots) {
            if (pilot["user_unit_id"].ToString() == user_unit_id) {
                // MSInfo gathers the pilot id and, further down, the unit id, and is handed to
                // DockImage.SetDataFromJson.
                var MSInfo = new System.Collections.Generic.Dictionary<string, object>();
                MSInfo.Add("pilot_id", pilot["unit_id"]);

                GameObject frame = pilotStatusWindow.msFrame.gameObject;

                pilotStatusWindow.nameLabel.text = pilot["pilot_name"].ToString();
                pilotStatusWindow.raritySprite.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(GAWUtils.GetInt(pilot, "rarity"));
                
                pilotStatusWindow.level1Label.text = string.Format("{0}",pilot["level"]) + "/" + string.Format("{0}",pilot["max_level"]);

                // Experience is treated as a 0 to 100 value: exp 35 shows 65 remaining and fills
                // the bar to 0.35.
                var nextLevel = 100 - int.Parse(pilot["exp"].ToString());
                var nextLevelBarValue = int.Parse(pilot["exp"].ToString());
                pilotStatusWindow.nextLevelLabel.text = nextLevel.ToString();
                pilotStatusWindow.nextLevelBar.value = nextLevelBarValue / 100.0f;

	            // Writes one sprite name per entry returned, so limitSprites needs at least that
	            // many elements.
	            var sprites = Evmelio.Util.ImageUtil.GetLimitList(GAWUtils.GetInt(pilot, "limitover_part"));
                for (int i = 0; i < sprites.Length; i++) {
                    pilotStatusWindow.limitSprites[i].spriteName = sprites[i];
                }

                pilotStatusWindow.attack1Label.text = string.Format("{0}", pilot["attack"]) + "%";
                pilotStatusWindow.defense1Label.text = string.Format("{0}", pilot["defense"]) + "%";
                
				skills = pilot["skills"] as IList;

                if (skills.Count > 0) {
                    int j = 0;
                    bool first = true;
                    foreach (System.Collections.IDictionary skill in skills) {

                        // Skills with org_skill equal to 1 are left out of the list, so they
                        // cannot be picked here.
                        if (skill.Contains("org_skill") && GAWUtils.GetInt(skill, "org_skill") == 1) {
                            continue;
                        }

                        // Entries read name + "Lv." + level, the same text ChgSkillExplan matches
                        // against the label; a skill named X at level 2 becomes XLv.2.
                        pilotStatusWindow.skillFrame.items.Add(skill["name"].ToString() + "Lv." + skill["level"].ToString());
                        
                        // The first listed skill fills the label, explanation and slot, so the
                        // window opens with a selection.
                        if (first) {
                            pilotStatusWindow.skillFrameLabel.text = skill["name"].ToString() + "Lv." + skill["level"].ToString();
                            pilotStatusWindow.skillExplane.text = skill["explain"].ToString();
                        	pilotStatusWindow.skillSlot.text = skill["slot"].ToString();

                            first = false;
                        }
                        j++;
                    }
                }

                pilotStatusWindow.totalCostLabel.text = string.Format("{0}", pilot["total_cost"]);
                
                // The matching unit is the one whose pilot_id equals the pilot's user_unit_id; its
                // ids go into ms_id and MSInfo, and if none matches MSInfo holds only the pilot
                // id.
                foreach (System.Collections.IDictionary unit in units) {
                    if (unit["pilot_id"].ToString() == pilot["user_unit_id"].ToString()) {
                        ms_id = unit["user_unit_id"].ToString();
                        MSInfo.Add("unit_id", unit["unit_id"]);
                        break;
                    }
                }

				var image = GameObject.Find("DockImageManager").GetComponent<DockImage>();
				image.SetDataFromJson(MSInfo, frame, DockImage.For.BOTH);

                // Tints the texture a dark grey of 69/255 per channel at full alpha.
                Color deplicatedColor = new Color(69.0f/255.0f, 69.0f/255.0f, 69.0f/255.0f, 255.0f/255.0f);
                pilotStatusWindow.msTexture.color = deplicatedColor;
                
                break;
            }
        }
    }

    /// <summary>
    /// スキル選択で説明を変更する処理
    /// </summary>
    public void ChgSkillExplan()
    {
        // Finds the selected skill by comparing its built label text with skillFrameLabel; skills
        // is set by PilotSetting, which must have run first.
        foreach (System.Collections.IDictionary skill in skills) {
           if (skill["name"].ToString() + "Lv." + skill["level"].ToString() == pilotStatusWindow.skillFrameLabel.text) {

                pilotStatusWindow.skillExplane.text = skill["explain"].ToString();
				pilotStatusWindow.skillSlot.text = skill["slot"].ToString();
                // With no items the button is disabled; otherwise it is enabled only for a skill
                // whose org_skill is 0, and left unchanged when the key is absent or holds another
                // value.
                if (skillItemCount < 1) {
                    pilotStatusWindow.decideButton.isEnabled = false;
                }
                else if (skill.Contains("org_skill") && GAWUtils.GetInt(skill, "org_skill") == 0){
                	pilotStatusWindow.decideButton.isEnabled = true;
                }

                break;
            }
        }
    }

    public void Toggle()
    {
        if(!this.isShowing) {
            // This moves the animator's own transform rather than a separate popup object.
            this.animator.transform.localPosition = new Vector3(0.0f,0.0f, 0.0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        } else {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }

    //-----------------------------------------------
    #region Window Events
    /// <summary>
    /// メニューの削除
    /// </summary>
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.detailPopup.SetActive(true);

        this.animator.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        
        GameObject.Destroy(gameObject);
    }

	/// <summary>
	/// 決定ボタン実行
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Without an item nothing is sent, though the button sound has already played.
		if(skillItemCount < 1)return;
		
        var reqPath = "/api/unit/skill_delete_pilot";

        // リクエストを投げる
        var req = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + reqPath);
        req.SuccessRequestEvent += (ServerRequestJson loginRequest, IDictionary jsonResponse) => {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            IDictionary jsonError = loginRequest.Error;
            // MiniJSON returns integers as long, so the code is unboxed as long and then narrowed.
            DockResponseManager.m_response.error.error_code = (int)((long)jsonError["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)jsonError["error_message"];
            
            // The check below needs both a non-zero code and a non-empty message to treat the
            // reply as an error.
            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            //---エラーチェック
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
                // Code 300 is handled as the no-item case: the popups close and the result popup
                // reports a missing item and a failed deletion. Other codes only show the error
                // dialog and leave this popup open.
                if (DockResponseManager.m_response.error.error_code == 300) {
                    //--- 削除に失敗
                    if (this.detailPopPanel) {
                        GameObject.Destroy(this.detailPopPanel);
                    }
                    
                    if (gameObject) {
                        GameObject.Destroy(gameObject);
                    }
                    
                    ResultPopupManagerV2 rusultPop = Instantiate(rusultPopPrefab);
                    rusultPop.checkTextLabel.text = "スキル削除アイテムを持っていません。" + "\n" + "スキル削除に失敗しました。";
                }
            } else {
                //---スキルの削除実行
                // ポップアップを削除
                if (this.detailPopPanel) {
                    GameObject.Destroy(this.detailPopPanel);
                }
                // ポップアップを削除
                if (gameObject) {
                    GameObject.Destroy(gameObject);
                }
                
                ResultPopupManagerV2 rusultPop = Instantiate(rusultPopPrefab);
                //---アイテム情報取得
                System.Collections.IDictionary _skill_delete_item = jsonResponse["skill_delete_items"] as System.Collections.IDictionary;
                // The cached item data is replaced with the server's, so the next PilotSetting
                // reads the new count.
                DockResponseManager.skill_delete_items = _skill_delete_item;
                                
                System.Collections.IDictionary _skill_delete_pilot = _skill_delete_item["pilot"] as System.Collections.IDictionary;
                // The count after deletion goes into the result message, shown in red through the
                // [ff0000] markup.
                skillItemCount = int.Parse(_skill_delete_pilot["count"].ToString());
                
                //---更新された情報の取得                        
                
                DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as System.Collections.IDictionary);
                System.Collections.IDictionary deleteSkillDic = (jsonResponse["delete_skill"] as System.Collections.IDictionary);

                rusultPop.checkTextLabel.text = deleteSkillDic["name"].ToString() + "Lv." + deleteSkillDic["level"].ToString() + "を削除しました。" + "\n" +"スキル削除 " + "[ff0000]" + skillItemCount.ToString();
            }
        };
        req.FailRequestEvent += (IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

		// The slot comes from an active object named SkillSlot holding a UILabel, found by name at
		// press time; int.Parse throws if its text is not a number.
		int slot = int.Parse(GameObject.Find("SkillSlot").GetComponent<UILabel>().text);
		// user_unit_id is sent here as the preference string, together with the slot number.
		string strInput = Json.Serialize(new Dictionary<string, object>() { { "user_unit_id", user_unit_id }, { "slot",  slot }});
        WWWForm param = new WWWForm();
        
        param.AddField("post_nonce", ApiManager.Nonce);
        param.AddField("input", strInput);
        StartCoroutine(req.Request(param));
    }
    #endregion
}
