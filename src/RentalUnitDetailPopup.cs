/*
 * Drives a unit detail popup that slides in and out through an Animator, fills status fields from
 * unit dictionaries and opens further detail popups. SetData writes into serialized label fields
 * from a DockUnitIcon's data. MSSetting instead looks up the unit whose id is saved in PlayerPrefs
 * among DockResponseManager's cached units and pilots, and writes into scene objects found by tag
 * and child path. When that unit has special effects, Update flips its type icon on a timer.
 * Button handlers play a sound, hide the current popup, save an id to PlayerPrefs and instantiate
 * the next popup's prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RentalUnitDetailPopup : MonoBehaviour
{
    public DockImage dockImage; // ダックアイコンのスクリプト

    public GameObject _goMSImage;
    public GameObject _goPilotImage;

    // 敵作成専用
    public GameObject goSlayer;
    public GameObject goEventLimited;
    public GameObject goFbLimited;

    public GameObject goFatkx15;
    public GameObject goFatkx2;
    public GameObject goFatkx3;

    public GameObject goFlatkx5;

    public GameObject goFatkx5;

    public GameObject goAtkx5;

    public UILabel lbName;
    public UILabel lbLevel;
    public UILabel lbLevel2;
    public UILabel lbNextLevel;
    public UISlider uiNextLevel;
    public UISprite[] uiLimits;
    public UILabel lbMovement;
    public UILabel lbSpeed;
    public UILabel lbAttack;
    public UILabel lbAttack2;
    public UILabel lbDefense;
    public UILabel lbDefense2;
    public UILabel lbTotalCost;
    public GameObject goFieldType1;
    public GameObject goFieldType2;
    public GameObject[] goSkillPanels;
    public GameObject[] goSkillDetails;
    public UIButton[] uiSkillDetailBtns;
    public UILabel[] lbSkillNames;
    public GameObject goMapSkillPanel;
    public UILabel lbMapSkill;
    public GameObject goMapSkillDetail;
    public UILabel lbPilotName;

    public GameObject goPilotDetailBtn;

    public UISprite uiMatchInfo;

    public GameObject skillDetailPrefab;
    public GameObject forceSkillDetailPrefab;
    public GameObject prDetailPrefab;
    public GameObject msDetailPrefab;

    /// <summary>
    /// Id of the unit shown by MSSetting, read from PlayerPrefs. It is also matched against AtkIcon
    /// labels and saved again before skill popups open.
    /// </summary>
    public string user_unit_id;

	/// <summary>
	/// Decides which trigger Toggle fires next; starting false makes the Toggle from Start open the
	/// popup.
	/// </summary>
	private bool isShowing = false;

    public Animator animator;

	/// <summary>
	/// User unit id of the shown unit's pilot, set by MSSetting only when a matching pilot is
	/// found; OnPressedPRDetailBtn2 saves it for the pilot popup.
	/// </summary>
	public string pilot_id;
	/// <summary>
	/// Set by MSSetting to the unit's user_unit_id and saved by OnPressedMSDetailBtn for the MS
	/// detail popup.
	/// </summary>
	public string ms_id;

    protected MissionPartyManager _missionPartyManager;

    [SerializeField]
    protected GameObject _goContainer;

    /// <summary>
    /// Root of the status window. MSSetting reaches every label, sprite and button by child path
    /// under it, so the child names are part of what this code relies on.
    /// </summary>
    [SerializeField]
    protected Transform _statusWindowT;

	//各項目格納用
	protected IDictionary _unit;
	/// <summary>
	/// Cached unit and pilot lists, copied from DockResponseManager at the start of MSSetting.
	/// </summary>
	private IList units;
	private IList pilots;

	/// <summary>
	/// Set by MSSetting when the unit has special_effects; together with the icon and type below
	/// it, it enables the sprite flipping in Update.
	/// </summary>
	bool showSpecialEffets;
	GameObject ShowSpecialEffetsIcon;
	string ShowSpecialEffetsType;

	//表示切替用変数（文字列）
	float nextTime;
	/// <summary>
	/// Seconds between flips of the type icon; Update schedules each next flip at Time.time +
	/// interval.
	/// </summary>
	float interval = 1f;


    /// <summary>
    /// MSSetting reads party1_reader_unit_id through this, so it has to be assigned before
    /// MSSetting runs.
    /// </summary>
    public MissionPartyManager missionPartyManager
    {
        set 
        {
            _missionPartyManager = value;
        }

        get
        {
            return _missionPartyManager;
        }
    }

    /// <summary>
    /// Opens the popup on the first frame and starts the flip clock from the current time.
    /// </summary>
    void Start()
    {
        Toggle();

		nextTime = Time.time;
    }

	/// <summary>
	/// Once interval has passed while special effects are shown, swaps the type icon between
	/// ico_type_sly and the unit's range-type sprite. With interval 1, a flip at t=3.2 sets
	/// nextTime to 4.2, and the next flip happens on the first frame after 4.2.
	/// </summary>
	void Update () { 


		//時間経過したら特殊効果アイコンに文字列で表示
		if(Time.time > nextTime && showSpecialEffets)
		{
			if(ShowSpecialEffetsIcon != null)
			{
				// The current sprite picks the direction: ico_type_sly becomes the range-type
				// sprite, and any other sprite becomes ico_type_sly.
				if(ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
				{
					ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);

				}
				else
				{
					ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";

				}

				// The clock only advances when the icon exists, so without an icon nextTime stays
				// in the past.
				nextTime = Time.time + interval ;

			}
		}
	}

    /// <summary>
    /// Fills the serialized fields from a dock icon's unit dictionary. The keys are read directly,
    /// with speed the only one checked for presence first. Numeric fields come back as objects and
    /// are shown through string.Format.
    /// </summary>
    public void SetData(DockUnitIcon dockUnitIcon_)
    {
        _unit = dockUnitIcon_.unitData;
        Dictionary<string, object> ms_params = new Dictionary<string, object>();
        ms_params.Add("unit_id", dockUnitIcon_.unitId);
        Dictionary<string, object> pilot_params = new Dictionary<string, object>();
        // The unit's pilot_id is the pilot's user_unit_id. The image needs the pilot's master unit_id.
        object pilotImageId = dockUnitIcon_.unitData[ "pilot_id" ];
        // Linear search of the cached pilots; if none matches, the raw pilot_id is passed on
        // unchanged as the image id.
        foreach (IDictionary pilot in DockResponseManager.pilots)
        {
            if (pilot["user_unit_id"].ToString() == string.Format("{0}", pilotImageId))
            {
                pilotImageId = pilot["unit_id"];
                break;
            }
        }
        pilot_params.Add("pilot_id", pilotImageId);
        // Both images come from the same DockImage: the MS image keyed by unit_id and the pilot
        // image by the resolved master id.
        dockImage.SetDataFromJson(ms_params, _goMSImage, DockImage.For.MS);
        dockImage.SetDataFromJson(pilot_params, _goPilotImage, DockImage.For.PILOT);

        lbName.text = _unit["ms_name"].ToString();
        lbLevel.text = string.Format("{0}", _unit["level"]);
        lbLevel2.text = string.Format("/{0}", _unit["max_level"]);

        //機体の経験値ゲージ
        int next_exp = 100 - int.Parse(_unit["exp"].ToString());
        int exp = int.Parse(_unit["exp"].ToString());
        // exp is treated as progress out of 100 within the level: exp 35 shows 65 to go and fills
        // the bar to 0.35.
        lbNextLevel.text = next_exp.ToString();
        uiNextLevel.value = ((float)exp / 100);

        // GetLimitList turns limitover_part into one sprite name per slot, so uiLimits needs at
        // least as many entries as the list returns.
        string[] limit_list = Evmelio.Util.ImageUtil.GetLimitList(int.Parse(_unit["limitover_part"].ToString()));
        for (int i = 0; i < limit_list.Length; i++)
        {
			uiLimits[i].spriteName = string.Format("{0}", limit_list[i]);
		}

        // A non-zero pilot bonus adds a breakdown such as (120+30) beside the total; with a zero
        // bonus only the total is written and the breakdown label keeps whatever text it had.
        if (_unit["pilot_attack"].ToString() != "0")
        {
            lbAttack.text = string.Format("{0}", _unit["attack"]);
            lbAttack2.text = "(" + string.Format("{0}", _unit["ms_attack"]) + "+" + string.Format("{0}", _unit["pilot_attack"]) + ")";
        }
        else
        {
            lbAttack.text = string.Format("{0}", _unit["attack"]);
        }

        if (_unit["pilot_defense"].ToString() != "0")
        {
            lbDefense.text = string.Format("{0}", _unit["defense"]);
            lbDefense2.text = "(" + string.Format("{0}", _unit["ms_defense"]) + "+" + string.Format("{0}", _unit["pilot_defense"]) + ")";
        }
        else
        {
            lbDefense.text = string.Format("{0}", _unit["defense"]);
        }

        // field_type 0 lights both terrain markers, while 1 and 2 light one each; any other value
        // changes nothing, and this switch only turns markers on.
        switch (_unit["field_type"].ToString())
        {
            case "0":
                goFieldType1.SetActive(true);
                goFieldType2.SetActive(true);
                break;
            case "1":
                goFieldType1.gameObject.SetActive(true);
                break;
            case "2":
                goFieldType2.gameObject.SetActive(true);
                break;
        }

        // Slots are filled from index 0, and the count check stops after the fourth skill, so the
        // panel, detail, button and name arrays need four entries for units with four or more
        // skills.
        IList skill_list = _unit["skills"] as IList;
        if (skill_list.Count > 0)
        {
            int count = 0;
            foreach (IDictionary skill_data in skill_list)
            {
                if (count > 3) { break; }
                string skillName = skill_data["name"].ToString();
                string skillLevel = skill_data["level"].ToString();
                string skillExp = skill_data["exp"].ToString();
                string skillExplain = skill_data["explain"].ToString();
                goSkillPanels[count].SetActive(true);
                goSkillDetails[count].SetActive(true);
                lbSkillNames[count].text = skillName + "Lv" + skillLevel;
                // Each handler captures that skill's own strings. EventDelegate.Set replaces the
                // button's existing handlers rather than adding to them.
                EventDelegate.Set(uiSkillDetailBtns[count].onClick, delegate
                {
                    this.OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
                });
                count++;
            }
        }

        // The map-skill panel is hidden here, but the force skill's name is still written and its
        // detail object shown.
        if (_unit["force_skill"] != null)
        {
			goMapSkillPanel.SetActive(false);//ブラッシュアップ変更されたので
            lbMapSkill.text = (_unit["force_skill"] as IDictionary)["name"].ToString();
            goMapSkillDetail.SetActive(true);
        }

        lbTotalCost.text = string.Format("{0}", _unit["total_cost"]);
        lbMovement.text = string.Format("{0}", _unit["movement"]);

        // Speed is optional; without it lbSpeed keeps its previous text.
        if (_unit.Contains("speed"))
        {
            lbSpeed.text = string.Format("{0}", _unit["speed"]);
        }

	}

	/// <summary>
	/// Finds the unit whose user_unit_id equals the id saved under dock_user_unit_id (default "0")
	/// and writes its details into objects found by tag and child path. Only the first matching
	/// unit is used. If nothing matches, the window is left as it was.
	/// </summary>
	private void MSSetting()
	{

        // PrioritySetBtn is shown only in the DockPartySetting scene.
        if (Application.loadedLevelName == "DockPartySetting")
        {
            GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/PrioritySetBtn").gameObject.SetActive(true);
        }

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		units		= DockResponseManager.units;
		pilots		= DockResponseManager.pilots;

		foreach (IDictionary unit in units)
		{
			if (unit["user_unit_id"].ToString() == user_unit_id)
			{
				ms_id = unit["user_unit_id"].ToString();

                // The leader frame is used only for party 1's leader; near the end of the method
                // the frame's sprite name is read back to lock the leader button.
                if (user_unit_id == missionPartyManager.party1_reader_unit_id)
                {
                    GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame").GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
                }
                
                // One dictionary carries unit_id and, once a pilot matches, pilot_id; it feeds
                // both the pilot and the MS image requests.
                IDictionary ms_params = new Dictionary<string, object>();
				ms_params.Add("unit_id", unit[ "unit_id" ]);

                // The pilot rarity badge is hidden first and shown again only when a pilot
                // matches, so a unit without a pilot shows no badge.
                _statusWindowT.Find("PilotFrame/Rarity").gameObject.SetActive(false);

				// As in SetData, pilots are matched by their user_unit_id against the unit's
				// pilot_id.
				foreach (IDictionary pilot in pilots)
				{
					if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
					{
                        _statusWindowT.Find("PilotName").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
                        // Starts at one star; the pilot_matches entry for this MS can change it to
                        // 0, 2 or 3 stars, while a match of 1 or any other value keeps one star.
                        _statusWindowT.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

                        foreach(IDictionary llist in pilot["pilot_matches"] as IList)
                        {
                            //相性情報の表示
                            if(llist["ms_id"].ToString() == unit["unit_id"].ToString())
                            {
                                switch (llist["match"].ToString())
                                {
                                    case "0":
                                        _statusWindowT.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
                                        break;

                                    case "2":
                                        _statusWindowT.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
                                        break;
                                    
                                    case "3":
                                        _statusWindowT.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
                                        break;
                                }
                                break;
                            }											
                        }

                        _statusWindowT.Find("PRDetailBtn").gameObject.SetActive(true);

                        pilot_id = unit["pilot_id"].ToString();

                        GameObject rarity_new = _statusWindowT.Find("PilotFrame/Rarity").gameObject;
                        rarity_new.SetActive(true);
                        rarity_new.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(pilot["rarity"].ToString());

                        ms_params.Add("pilot_id", pilot["unit_id"]);
                        GameObject go = _statusWindowT.Find("PilotFrame").transform.gameObject;
                        dockImage.SetDataFromJson(ms_params, go, DockImage.For.PILOT);

						break;
					}
				}

                // The MS image is requested after the pilot loop, so its parameters also include
                // pilot_id when a pilot was found.
                dockImage.SetDataFromJson(ms_params, _goMSImage, DockImage.For.MS);
                GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();
                GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = 
                    Evmelio.Util.ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

                GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());
                GameObject type = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Type").gameObject;

				// A unit with special_effects turns on the icon flipping in Update and rebuilds
				// the Slayer badges: every badge is hidden first, then each effect switches on the
				// ones it matches.
				if(unit.Contains("special_effects"))
				{
					showSpecialEffets = true;
					ShowSpecialEffetsIcon = type;
					ShowSpecialEffetsType = unit["ms_type"].ToString();


					Transform statusWindow = _statusWindowT;
					Transform goSlayerT = statusWindow.Find("Slayer");//友軍対イベント嵌まり補正
					goSlayerT.gameObject.SetActive(true);
					goSlayerT.Find("EventLimited").gameObject.SetActive(false);
					goSlayerT.Find("FbLimited").gameObject.SetActive(false);

					goSlayerT.Find("fatkx15").gameObject.SetActive(false);
					goSlayerT.Find("fatkx2").gameObject.SetActive(false);
					goSlayerT.Find("fatkx3").gameObject.SetActive(false);

					goSlayerT.Find("flatkx5").gameObject.SetActive(false);

					goSlayerT.Find("atkx5").gameObject.SetActive(false);

					goSlayerT.Find("ptx15").gameObject.SetActive(false);

					IList special_effect_list = unit["special_effects"] as IList;
					foreach(IDictionary special_effect_data in special_effect_list)
					{
						// A battle effect always shows EventLimited. Ratio 5 on self adds atkx5,
						// and ratio 1.5, 2 or 3 on party adds the matching party badge; other
						// ratios add none.
						if(special_effect_data["type"].ToString().Equals("battle"))
						{
							goSlayerT.Find("EventLimited").gameObject.SetActive(true);
							if(special_effect_data["target"].ToString().Equals("self"))
							{
								if(float.Parse(special_effect_data["ratio"].ToString()).Equals(5f))
								{

									goSlayerT.Find("atkx5").gameObject.SetActive(true);
								}

							}

							if(special_effect_data["target"].ToString().Equals("party"))
							{
								if(float.Parse(special_effect_data["ratio"].ToString()).Equals(1.5f))
								{

									goSlayerT.Find("fatkx15").gameObject.SetActive(true);
								}
								else if(float.Parse(special_effect_data["ratio"].ToString()).Equals(2f))
								{

									goSlayerT.Find("fatkx2").gameObject.SetActive(true);
								}
								else if(float.Parse(special_effect_data["ratio"].ToString()).Equals(3f))
								{

									goSlayerT.Find("fatkx3").gameObject.SetActive(true);
								}
							}
							
						}

						// A fleet effect on self shows FbLimited, and at ratio 5 also flatkx5. On
						// party it hides FbLimited, shows EventLimited and adds the same party
						// badges as battle. Effects apply in list order, so a later party fleet
						// effect hides an FbLimited shown by an earlier self one.
						if(special_effect_data["type"].ToString().Equals("fleet"))
						{
							if(special_effect_data["target"].ToString().Equals("self"))
							{
								goSlayerT.Find("FbLimited").gameObject.SetActive(true);
								if(float.Parse(special_effect_data["ratio"].ToString()).Equals(5f))
								{

									goSlayerT.Find("flatkx5").gameObject.SetActive(true);

								}

							}
							
							if(special_effect_data["target"].ToString().Equals("party"))
							{
								goSlayerT.Find("FbLimited").gameObject.SetActive(false);
								goSlayerT.Find("EventLimited").gameObject.SetActive(true);
								if(float.Parse(special_effect_data["ratio"].ToString()).Equals(1.5f))
								{

									goSlayerT.Find("fatkx15").gameObject.SetActive(true);
								}
								else if(float.Parse(special_effect_data["ratio"].ToString()).Equals(2f))
								{

									goSlayerT.Find("fatkx2").gameObject.SetActive(true);
								}
								else if(float.Parse(special_effect_data["ratio"].ToString()).Equals(3f))
								{

									goSlayerT.Find("fatkx3").gameObject.SetActive(true);
								}
							}
							
						}

						// A point effect shows ptx15 whatever its target or ratio.
						if(special_effect_data["type"].ToString().Equals("point"))
						{
							goSlayerT.Find("ptx15").gameObject.SetActive(true);
						}
					}
				}

                _statusWindowT.Find("Level").GetComponent<UILabel>().text = string.Format("{0}", unit["level"]);
                _statusWindowT.Find("Level2").GetComponent<UILabel>().text = "/" + string.Format("{0}", unit["max_level"]);
                //機体の経験値ゲージ
                int next_exp = 100 - int.Parse(unit["exp"].ToString());
                int exp = int.Parse(unit["exp"].ToString());
                _statusWindowT.Find("NextLevel").GetComponent<UILabel>().text = next_exp.ToString();
                // Same exp-out-of-100 rule as SetData: exp 80 shows 20 to go and a bar at 0.8.
                _statusWindowT.Find("NextLevelBar").GetComponent<UISlider>().value = ((float)exp / 100);

                string[] limit_list = Evmelio.Util.ImageUtil.GetLimitList(int.Parse(unit["limitover_part"].ToString()));
                for (int i = 0; i < limit_list.Length; i++)
                {
                    // Limit sprites go to children named limit01, limit02 and so on, so i = 0
                    // writes limit01.
                    _statusWindowT.Find("limit0" + string.Format("{0}", i + 1)).GetComponent<UISprite>().spriteName = limit_list[i];
                }

				if (unit["pilot_attack"].ToString() != "0")
				{
                    _statusWindowT.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}", unit["attack"]);
                    _statusWindowT.Find("Attack2").GetComponent<UILabel>().text = "(" + string.Format("{0}", unit["ms_attack"]) + "+" + string.Format("{0}", unit["pilot_attack"]) + ")";
				}
				else
				{
					_statusWindowT.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}", unit["attack"]);
				}

				if (unit["pilot_defense"].ToString() != "0")
				{
                    _statusWindowT.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}", unit["defense"]);
                    _statusWindowT.Find("Defense2").GetComponent<UILabel>().text = "(" + string.Format("{0}", unit["ms_defense"]) + "+" + string.Format("{0}", unit["pilot_defense"]) + ")";
				}
				else
				{
                    _statusWindowT.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}", unit["defense"]);
                }

				switch (unit["field_type"].ToString())
				{
					case "0":
                        _statusWindowT.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        _statusWindowT.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
						break;
					case "1":
						_statusWindowT.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
						break;
					case "2":
						_statusWindowT.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                        break;
				}

				// Slots here are numbered from 1 (SkillPanel1 to SkillPanel3), so at most three
				// skills are shown.
				IList skill_list = unit["skills"] as IList;
				if(skill_list.Count > 0)
				{
					int count = 1;
					foreach (IDictionary skill_data in skill_list)
					{
						if(count > 3){ break; }

						Transform skillPanelT = _statusWindowT.Find("SkillPanel" + string.Format("{0}", count));

						string skillName = skill_data["name"].ToString();
						string skillLevel = skill_data["level"].ToString();
						string skillExp = skill_data["exp"].ToString();
						string skillExplain = skill_data["explain"].ToString();

						skillPanelT.gameObject.SetActive(true);
						skillPanelT.Find("SkillDetail").gameObject.SetActive(true);
						skillPanelT.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;

						EventDelegate.Set( skillPanelT.Find("SkillDetail").GetComponent<UIButton>().onClick, delegate
						{
							this.OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
						});
						count++;
					}
				}

				if (unit["force_skill"] != null)
				{
                    // As in SetData, the panel is hidden, but the name and detail button are still
                    // set.
                    _statusWindowT.Find("MapSkillPanel").gameObject.SetActive(false);//falseに修正（ブラシュアップ変更されたので)
					IDictionary forceSkillData = unit["force_skill"] as IDictionary;
                    _statusWindowT.Find("MapSkillPanel/Skill").GetComponent<UILabel>().text = forceSkillData["name"].ToString();
                    _statusWindowT.Find("MapSkillPanel/SkillDetail").gameObject.SetActive(true);
				}

                _statusWindowT.Find("TotalCost").GetComponent<UILabel>().text = string.Format("{0}", unit["total_cost"]);
                _statusWindowT.Find("Movement").GetComponent<UILabel>().text = string.Format("{0}", unit["movement"]);

				if (unit.Contains("speed"))
				{
                    _statusWindowT.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}", unit["speed"]);
				}

                // Reads back the leader frame set earlier; for party 1's leader the leader button
                // is relabelled as already set and disabled.
                if (_statusWindowT.Find("MSFrame").GetComponent<UISprite>().spriteName == "frm_unitleader_sht")
                {
                    _statusWindowT.Find("LeaderSetBtn/Label").GetComponent<UILabel>().text = "隊長機設定済み";
                    _statusWindowT.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;
                }
				// Stops after the first unit with the saved id.
				break;
			}
		}

	}

	/// <summary>
	/// Alternates between the open and close animations. Opening also moves the popup back to the
	/// origin, undoing the offset that removeMenu and OnPressedReaderChgBtn apply.
	/// </summary>
	public void Toggle() {

		if (!isShowing) {
            gameObject.transform.localPosition = new Vector3(0,0,0);
            animator.SetTrigger("start");
			isShowing = true;
		} else {
            animator.SetTrigger("close");
			isShowing = false;
		}
	}

    public void removeMenu()
    {
        // ポップアップを閉じる音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // The popup is moved off to x = 1000 rather than destroyed itself, while the
        // DetailPopPanel-tagged object is destroyed; Unity carries out Destroy at the end of the
        // frame.
        this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
    }

    /**
     * PT機体変更ボタン押下
     */
	public void OnPressedReaderChgBtn()
	{
        // 機体決定ボタン押下音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Finds the attack icon labelled with this unit's id and records the unit as leader of the
		// party named by that icon's great-grandparent; icons outside Party1, Party2 and Party3
		// change nothing.
		GameObject[] atkIcons = GameObject.FindGameObjectsWithTag("AtkIcon");
		foreach (GameObject atkIcon in atkIcons){
			if (atkIcon.transform.Find("user_unit_id").GetComponent<UILabel>().text == user_unit_id) {

				if(atkIcon.transform.parent.transform.parent.transform.parent.name == "Party1")
				{
					GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().party1_reader_unit_id = user_unit_id;
				}
				else if(atkIcon.transform.parent.transform.parent.transform.parent.name == "Party2")
				{
					GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().party2_reader_unit_id = user_unit_id;
				}
				else if(atkIcon.transform.parent.transform.parent.transform.parent.name == "Party3")
				{
					GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().party3_reader_unit_id = user_unit_id;
				}
			}
		}
		// SetParty runs after any leader change, even when no icon matched.
		GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().SetParty();
		this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));

	}

	/**
	 * スキル詳細ボタン押下
	 */
	public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
	{
        // ポップアップを開く音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Hides the current popup before the next one opens over it.
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

		// Saved under dock_user_unit_id, the same key MSSetting reads.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);

		Instantiate(skillDetailPrefab);
		// The new popup is found by tag right after Instantiate, so this relies on a
		// MessagePopPanel-tagged object with a Popup child that carries SkillDetailPopupScript.
		GameObject goMSDetailContainer = GameObject.FindWithTag("MessagePopPanel");
		Transform t = goMSDetailContainer.transform.Find("Popup");
		t.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);

	}

	/**
	 * 特殊能力詳細ボタン(移動力アップ)押下
	 */
	public void OnPressedForceSkillDetailBtn()
	{
        // ポップアップを開く音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);

		// Unlike the skill popup, nothing is passed directly; the saved unit id is all this popup
		// is given.
		Instantiate(forceSkillDetailPrefab);
	}

    /**
	 * パイロット詳細ボタン押下
	 */
    public void OnPressedPRDetailBtn2()
    {
        // ポップアップを開く音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        // The pilot popup receives the pilot's user unit id only through PlayerPrefs.
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);

        Instantiate(prDetailPrefab);

    }

    /**
	 * MS詳細ボタン押下
	 */
    public void OnPressedMSDetailBtn()
    {
        // ポップアップを開く音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);



        // The MS popup gets the saved id through PlayerPrefs and the unit dictionary stored by
        // SetData through its own SetData.
        GameObject go = GameObject.Instantiate(msDetailPrefab) as GameObject;
        DockMSDetailPopupScript script = go.GetComponentInChildren<DockMSDetailPopupScript>();
        script.SetData(_unit);
    }

    public void OnPressedPilotChgBtn()
    {
        // 機体決定ボタン押下音を再生する
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Goes to the DockPilotSelect target through LoadTargetControl rather than opening another
        // popup here.
        LoadTargetControl.LoadTarget("unity:DockPilotSelect", false, true, true);
    }

}
