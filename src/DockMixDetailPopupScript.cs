/*
 * A Unity side panel that shows details for one dock entry on either an MS tab or a pilot tab,
 * lets the player jump between a unit and its pilot, and posts the unit's attack and defense
 * priority. Each setting method reads the selected id from PlayerPrefs "dock_user_unit_id", scans
 * the lists cached in DockResponseManager, and fills NGUI widgets under the object tagged
 * DetailContainer. MSSetting stores pilot_id and PilotSetting stores ms_id; the tab-switch and
 * detail buttons later read these. showSliderCount fills attack_priority and defense_priority, and
 * ChgPriority sends them, so the sliders must report before the post.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class DockMixDetailPopupScript : MonoBehaviour {
  /// <summary>
  /// Each setting method reloads this from PlayerPrefs, falling back to "0" when the key is
  /// missing. ChgPriority later runs long.Parse on it, so it must hold a numeric string.
  /// </summary>
  public string user_unit_id;
  public GameObject msDetailPrefab;
  public GameObject prDetailPrefab;
  public GameObject sellDesitionPrefab;
  public GameObject priorityPrefab;
  /// <summary>
  /// Both lists are re-fetched from DockResponseManager on every setting call, so a newer server
  /// response is picked up the next time a tab is filled.
  /// </summary>
  private IList units;
  private IList pilots;
  /// <summary>
  /// Starts false, so the Toggle call in Start always opens the panel first.
  /// </summary>
  private bool isShowing = false;
  public Animator animator;
  /// <summary>
  /// Only MSSetting sets this, and only when the unit's pilot is found in the pilot list. Otherwise
  /// it keeps its earlier or inspector value.
  /// </summary>
  public string pilot_id;
  /// <summary>
  /// Only PilotSetting sets this, and only when some unit carries the shown pilot.
  /// </summary>
  public string ms_id;
  /// <summary>
  /// Both priorities stay 0 until showSliderCount parses a slider label, and ChgPriority posts
  /// whatever they hold at that moment.
  /// </summary>
  private int attack_priority;
  private int defense_priority;

  /// <summary>
  /// Opens the panel, then picks the tab from a PlayerPrefs key made of the scene name plus
  /// "ms_tab". A missing key reads as 0, so the MS tab is the default. Any value other than 0 or 1
  /// activates neither window and fills nothing.
  /// </summary>
  void Start () {
    Toggle();
    if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0) {
      GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive(true);
      GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive(false);
      MSSetting();
    } else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1) {
      GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive(false);
      GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive(true);
      PilotSetting();
    }
  }
  
  void Update () {
  }

  // MSタブが押された場合の詳細情報
  private void MSSetting() {
    user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

    // These are references to the shared lists, not copies made here.
    units = DockResponseManager.units;
    pilots = DockResponseManager.pilots;

    // Only the first unit whose user_unit_id matches is shown, because of the break at the end of
    // the match. If none matches, every widget keeps its old content.
    foreach (IDictionary unit in units) {
      if (unit["user_unit_id"].ToString() == user_unit_id) {
        // In the DockPartySetting scene, a unit whose attack_priority is "10" gets the warning
        // instead of the priority button. Other scenes leave both objects as they are.
        if (Application.loadedLevelName == "DockPartySetting") {
          if (unit ["attack_priority"].ToString () == "10") {
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityWarning").gameObject.SetActive (true);
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityBtn").gameObject.SetActive (false);
          } else {
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityWarning").gameObject.SetActive (false);
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PriorityBtn").gameObject.SetActive (true);
          }
        }

        // DockImage receives only the unit_id and draws the unit image into MSFrame.
        var paramsData = new Dictionary<string, object>()
        {
          {"unit_id", unit["unit_id"]}
        };

        var msFrame = transform.Find ("Container/StatusWindow/MSFrame").transform.gameObject;
        GameObject.Find ("DockImageManager").GetComponent<DockImage> ().SetDataFromJson (paramsData, msFrame, DockImage.For.MS);

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Name").GetComponent<UILabel> ().text = unit["ms_name"].ToString();

        //レアリティ色
        switch (unit["rarity"].ToString()) {
        case "1":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_n";
          break;
        case "2":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_np";
          break;
        case "3":
        case "4":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_r";
          break;
        case "5":
        case "6":
        case "7":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_rp";
          break;
        case "8":
        case "9":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_sr";
          break;
        case "10":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_srp";
          break;
        case "13":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_ur";
          break;
        }

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Level").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["level"]) + "/" + String.Format ("{0}", unit ["max_level"]);

        // exp is treated as a percentage of the current level. For example, exp 35 gives "65" in
        // NextLevel and a bar value of 0.35.
        int amari = 100- int.Parse (unit ["exp"].ToString ());
        int nokori = int.Parse (unit ["exp"].ToString ());

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/NextLevel").GetComponent<UILabel> ().text = amari.ToString ();
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/NextLevelBar").GetComponent<UISlider> ().value = nokori / 100f;

        // The limit icons build up. For example, limitover_part 2 sets limit01 and limit02 and
        // leaves limit03 and limit04 untouched.
        if (int.Parse (unit ["limitover_part"].ToString ()) >= 1) {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/limit01").GetComponent<UISprite> ().spriteName = "ico_limit_v1";
        }
        if (int.Parse (unit ["limitover_part"].ToString ()) >= 2) {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/limit02").GetComponent<UISprite> ().spriteName = "ico_limit_v2";
        }
        if (int.Parse (unit ["limitover_part"].ToString ()) >= 3) {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/limit03").GetComponent<UISprite> ().spriteName = "ico_limit_v3";
        }
        if (int.Parse (unit ["limitover_part"].ToString ()) >= 4) {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/limit04").GetComponent<UISprite> ().spriteName = "ico_limit_v4";
        }

        // A non-zero pilot bonus shows the total with its split. For example, attack 120,
        // ms_attack 100 and pilot_attack 20 give "120(100+20)". A bonus of "0" shows only the
        // total.
        if (unit ["pilot_attack"].ToString () != "0") {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Attack").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["attack"]) + "(" + String.Format ("{0}", unit ["ms_attack"]) + "+" + String.Format ("{0}", unit ["pilot_attack"]) + ")";
        } else {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Attack").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["attack"]);
        }
        if (unit ["pilot_defense"].ToString () != "0") {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Defense").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["defense"]) + "(" + String.Format ("{0}", unit ["ms_defense"]) + "+" + String.Format ("{0}", unit ["pilot_defense"]) + ")";
        } else {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Defense").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["defense"]);
        }

        // field_type 0 turns on both type sprites, 1 only type1, and 2 only type2. This code only
        // activates sprites and never turns them off.
        switch (unit ["field_type"].ToString ()) {
        case "0":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive (true);
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive (true);
          break;
        case "1":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive (true);
          break;
        case "2":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive (true);
          break;
        }

        // Only the first skill is displayed, because the loop breaks after one pass. The
        // next-level cost is level squared times 10 plus 1, minus exp. For example, level 3 with
        // exp 50 gives 91 - 50 = 41. NextSkill is written only when exp is present.
        IList skills = unit ["skills"] as IList;
        if(0 < skills.Count) {
          foreach (IDictionary skill in skills) {
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Skill").GetComponent<UILabel> ().text = skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
            if (skill ["exp"] != null) {
              double nextLevel = Math.Pow (int.Parse (skill ["level"].ToString ()), 2) * 10 + 1;
              nextLevel = nextLevel - int.Parse (skill ["exp"].ToString ());
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/NextSkill").GetComponent<UILabel> ().text = "スキルEXP: " + skill ["exp"].ToString () + "(次のLvまで" + nextLevel + ")";
            }
            break;
              }
        }

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/TotalCost").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["total_cost"]);
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/Movement").GetComponent<UILabel> ().text = String.Format ("{0}", unit ["movement"]);

        // A pilot_id of "0" means no pilot is aboard. The ChgPilot object is hidden, the button
        // label switches to pilot selection, and PilotOutBtn is disabled.
        if (unit ["pilot_id"].ToString () == "0") {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/ChgPilot").gameObject.SetActive(false);

          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PilotChgBtn/Label").GetComponent<UILabel> ().text = "搭乗パイロット選択";

          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PilotOutBtn").GetComponent<UIButton> ().isEnabled = false;
        } else {
          // The unit's pilot_id is matched against each pilot's user_unit_id. The match icon first
          // defaults to star1, then the pilot_matches entry for this unit_id may override it with
          // 0, 2 or 3. Any other match value keeps star1.
          foreach (IDictionary pilot in pilots) {
            if (pilot ["user_unit_id"].ToString () == unit ["pilot_id"].ToString ()) {
              //indexから相棒検索
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star1";
              foreach ( IDictionary pilot_match in (IList)pilot["pilot_matches"] ) {
                if ( pilot_match ["ms_id"].ToString () == unit ["unit_id"].ToString () ) {
                  switch (pilot_match ["match"].ToString ()) {
                  case "0":
                    GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star0";
                    break;
                  case "2":
                    GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star2";
                    break;
                  case "3":
                    GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star3";
                    break;
                  }
                  break;
                }
              }

              // Saved so ChgPilotDetail and OnPressedPRDetailBtn can open this same pilot.
              pilot_id = unit ["pilot_id"].ToString ();
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PilotChgBtn/Label").GetComponent<UILabel> ().text = "搭乗パイロット変更";
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/PilotOutBtn").GetComponent<UIButton> ().isEnabled = true;
              break;
            }
          }
        }
        break;
      }
    }
  }

  /// <summary>
  /// Mirrors MSSetting for the pilot tab. It shows the first pilot whose user_unit_id equals the
  /// stored id, and leaves the window unchanged if none matches.
  /// </summary>
  private void PilotSetting() {
    user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

    units = DockResponseManager.units;
    pilots = DockResponseManager.pilots;

    foreach (IDictionary pilot in pilots) {
      if (pilot["user_unit_id"].ToString() == user_unit_id) {
        // The pilot's unit_id is used directly as the sprite name, so the atlas needs a sprite
        // with that name.
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Scroll View/Image").GetComponent<UISprite> ().spriteName = pilot ["unit_id"].ToString ();

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Name").GetComponent<UILabel> ().text = pilot["pilot_name"].ToString();
        // As on the MS tab, an unlisted rarity leaves the label text as it was.
        switch (pilot["rarity"].ToString()) {
        case "1":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "N";
          break;
        case "2":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "N+";
          break;
        case "3":
        case "4":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "R";
          break;
        case "5":
        case "6":
        case "7":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "R+";
          break;
        case "8":
        case "9":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "SR";
          break;
        case "10":
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Rarity").GetComponent<UILabel> ().text = "SR+";
          break;
        }

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Level").GetComponent<UILabel> ().text = "level: " + String.Format ("{0}", pilot ["level"]) + "/" + String.Format ("{0}", pilot ["max_level"]);

        // Same percentage rule as the MS tab. For example, exp 80 shows "20" and a bar value of
        // 0.8.
        int amari = 100- int.Parse (pilot ["exp"].ToString());
        int nokori = int.Parse (pilot ["exp"].ToString());

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/NextLevel").GetComponent<UILabel> ().text = amari.ToString ();
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/NextLevelBar").GetComponent<UISlider> ().value = nokori / 100f;

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/limitover_part").GetComponent<UILabel> ().text = "限界突破値: " + pilot["limitover_part"].ToString();

        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Attack").GetComponent<UILabel> ().text = "攻撃力補正値: " + String.Format ("{0}", pilot ["attack"]);
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Defense").GetComponent<UILabel> ().text =  "耐久力補正値: " + String.Format ("{0}", pilot ["defense"]);

        IList skills = pilot ["skills"] as IList;
        // An empty list writes only the bare prefix to Skill1. The Skill2 and Skill3 slots keep
        // whatever text they already had.
        if (skills.Count == 0) {
          GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Skill1").GetComponent<UILabel> ().text = "スキル: ";
        } else {
          int i = 0;
          foreach (IDictionary skill in skills) {
            // Uses the same cost formula as the MS tab, but here every skill must carry exp,
            // because int.Parse runs on it unconditionally.
            double nextLevel = Math.Pow (int.Parse (skill ["level"].ToString ()), 2) * 10 + 1;
            nextLevel = nextLevel - int.Parse (skill ["exp"].ToString ());
            // Skills fill Skill1 to Skill3 in list order. A fourth skill breaks the loop, so extra
            // skills are never shown.
            if (i == 0) {
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Skill1").GetComponent<UILabel> ().text = "スキル1: " + skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/NextSkill1").GetComponent<UILabel> ().text = "スキルEXP: " + skill ["exp"].ToString () + "(次のLvまで" + nextLevel + ")";
            } else if (i == 1) {
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Skill2").GetComponent<UILabel> ().text = "スキル2: " + skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/NextSkill2").GetComponent<UILabel> ().text = "スキルEXP: " + skill ["exp"].ToString () + "(次のLvまで" + nextLevel + ")";
            } else if (i == 2) {
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/Skill3").GetComponent<UILabel> ().text = "スキル3: " + skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
              GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/NextSkill3").GetComponent<UILabel> ().text = "スキルEXP: " + skill ["exp"].ToString () + "(次のLvまで" + nextLevel + ")";
            } else {
              break;
            }
            i++;
          }
        }
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/TotalCost").GetComponent<UILabel> ().text = "必要指揮力: " + String.Format ("{0}", pilot ["total_cost"]);
        // The no-MS state is set first. A pilot that no unit carries therefore ends with ChgMS and
        // PilotOutBtn disabled and the selection label shown.
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/ChgMS").GetComponent<UIButton> ().isEnabled = false;
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/MSChgBtn/Label").GetComponent<UILabel> ().text = "MS選択";
        GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/PilotOutBtn").GetComponent<UIButton> ().isEnabled = false;

        // msの情報を探す
        foreach (IDictionary unit in units) {
          if (unit ["pilot_id"].ToString () == pilot ["user_unit_id"].ToString ()) {
            ms_id =  unit ["user_unit_id"].ToString ();
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/ChgMS").GetComponent<UIButton> ().isEnabled = true;
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/ChgMS").GetComponent<UISprite> ().spriteName = unit ["unit_id"].ToString ();
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/MSChgBtn/Label").GetComponent<UILabel> ().text = "MS変更";
            GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/PilotOutBtn").GetComponent<UIButton> ().isEnabled = true;
            break;
          }
        }
        break;
      }
    }
  }

  // ペアで押されてきたらpilotタブに
  public void ChgPilotDetail() {
    // ポップアップ切り替え
    PlayerPrefs.SetString("dock_user_unit_id", pilot_id);
    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive(false);
    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive(true);

    // pilotタブの詳細セット
    PilotSetting();
  }

  // msタブで押されてきたら
  public void ChgMSDetail() {
    // ポップアップ切り替え
    PlayerPrefs.SetString("dock_user_unit_id", ms_id);

    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive(true);
    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive(false);

    // MSタブの詳細セット
    MSSetting();
  }

  // 搭乗パイロット選択ボタンが押された場合
  public void OnPressedPilotChgBtn() {
    // Each of these buttons only asks LoadTargetControl to open another dock scene, passing no
    // unit id directly.
    LoadTargetControl.LoadTarget("unity:DockPilotSelect", false, true, true);
  }

  // 完熟強化ボタンが押された場合
  public void OnPressedPowerUpBtn() {
    LoadTargetControl.LoadTarget("unity:DockMSMix", false, true, true);
  }

  // MS選択ボタンが押された場合
  public void OnPressedMSChgBtn() {
    LoadTargetControl.LoadTarget("unity:DockMSSelect", false, true, true);
  }

  // common詳細サイドバー開閉
  public void Toggle() {
    // Opening snaps the panel to the local origin before firing "start". Closing only fires
    // "close" and leaves the position to removeMenu.
    if (!isShowing) {
      gameObject.transform.localPosition = new Vector3(0, 0, 0f);
      animator.SetTrigger("start");
      isShowing = true;
    } else {
      animator.SetTrigger("close");
      isShowing = false;
    }
  }

  public void removeMenu() {
    // Moves the panel out to x = 1000 and destroys the first object tagged DetailPopPanel.
    gameObject.transform.localPosition = new Vector3(1000, 0, 0f);
    Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
  }

  // 優先防御/攻撃のスライダー数値を表示
  public void showSliderCount(GameObject obj) {
    // Maps the slider's 0–1 range onto 0–9. For example, 0.37 floors to 3. Value 1 is forced to 9
    // because floor(10) would give 10.
    if (obj.GetComponent<UISlider>().value == 1) {
      obj.transform.Find ("Num").GetComponent<UILabel> ().text = "9";
    } else {
      obj.transform.Find ("Num").GetComponent<UILabel> ().text = Math.Floor(obj.GetComponent<UISlider>().value * 10f).ToString();
    }

    // The label text is parsed back into the field picked by the slider's object name. A slider
    // with any other name only updates its label.
    if (obj.name == "AttackSlider") {
      attack_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
    } else if(obj.name == "DefenseSlider") {
      defense_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
    }
  }

  // 優先防御/攻撃のPOST
  public void ChgPriority(GameObject obj){
    string api = "/api/unit/priority";

    // The callbacks are attached before the coroutine starts so that neither outcome is missed.
    var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + api, ResponseType.Text, 0, 30f, true);
    request.SuccessRequestEvent += (req, jsonResponse) => {

      // Each success replaces the shared DockResponseManager.m_response with a fresh DockResponse
      // that holds only the error block. The (int)(long) cast needs error_code to arrive as a
      // boxed long, which is how MiniJSON stores integers.
      DockResponseManager.m_response = new DockResponse();
      DockResponseManager.m_response.error = new Error();
      IDictionary error = req.Error;
      DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
      DockResponseManager.m_response.error.error_message = (string)error["error_message"];
      Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
      // An error dialog shows only when the code is non-zero and the message is non-empty.
      // Otherwise the passed popup's TweenScale plays in reverse.
      if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
        Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
      } else {
        obj.GetComponent<TweenScale>().PlayReverse();
      }
    };

    // リクエストが失敗した場合のイベント処理
    request.FailRequestEvent += (loginRequest, reason) => {
      Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
    };

    // Sends whichever id the last setting method read from PlayerPrefs, along with the current
    // slider-derived priorities. The data is JSON-serialized into the "input" form field next to
    // the API nonce.
    var data = new Dictionary<string, object>
    {
      {"user_unit_id", long.Parse(user_unit_id) },
      { "attack_priority", attack_priority },
      { "defense_priority",  defense_priority}
    };

    string input = Json.Serialize(data);
    var form = new WWWForm();
    form.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
    form.AddField("input", input);

    // The request runs as a coroutine owned by this component.
    StartCoroutine(request.Request(form));
  }

  // 機体詳細ポップアップ
  public void OnPressedMSDetailBtn(){
    // Hides the Popup child of DetailPopPanel, then passes ms_id through its own PlayerPrefs key
    // to the new prefab. ms_id is set by PilotSetting.
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
    GameObject.FindWithTag ("DetailPopPanel").transform.Find ("Popup").gameObject.SetActive (false);
    PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
    Instantiate(msDetailPrefab);
  }

  // パイロット詳細ポップアップ
  public void OnPressedPRDetailBtn(){
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
    GameObject.FindWithTag ("DetailPopPanel").transform.Find ("Popup").gameObject.SetActive (false);
    // pilot_id here is the one set by MSSetting.
    PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
    Instantiate(prDetailPrefab);
  }

  // mS売却ポップアップ
  public void OnPressedMSSellBtn(){
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
    GameObject.FindWithTag ("DetailPopPanel").transform.Find ("Popup").gameObject.SetActive (false);
    // No id is written before the sell prefab is created.
    Instantiate(sellDesitionPrefab);
  }

  // 優先防御/攻撃ポップアップ
  public void OnPressedPriorityBtn(){
    SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
    // Unlike the other detail buttons, this one leaves the Popup child visible.
    Instantiate(priorityPrefab);
  }

  // 優先防御/攻撃ポップアップの表示周り初期化
  public void SetPriorityPop(GameObject obj){
    // Both sliders are reset to 0, and ForceUpdate makes the widgets redraw at once. The priority
    // fields change only if a slider handler then calls showSliderCount.
    obj.transform.Find ("AttackSlider").GetComponent<UISlider>().value = 0;
    obj.transform.Find ("AttackSlider").GetComponent<UISlider>().ForceUpdate ();
    obj.transform.Find ("DefenseSlider").GetComponent<UISlider>().value = 0;
    obj.transform.Find ("DefenseSlider").GetComponent<UISlider>().ForceUpdate ();
  }
}
