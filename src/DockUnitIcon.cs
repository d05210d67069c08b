/*
 * Fills one dock list icon for a mobile suit or a pilot from a unit dictionary and the shared
 * lists in DockResponseManager. CreateMSIcon is the entry point: it stores the ids, then runs the
 * frame, leader label, match, rarity, type, field, stat and skill-check setters in a fixed order,
 * and two of them fill an image dictionary that is handed to the scene's DockImage. Each setter
 * picks its branch from the loaded scene name and from a per-scene tab value read from
 * PlayerPrefs, where tab 0 reads the suit fields and tab 1 the pilot fields. The leader label
 * keeps a list of party entries that PlayLeaderLabelNext cycles through, and SetPartyBlockInfo and
 * SetBlockEnabled let callers toggle the block overlay afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DockUnitIcon : DockListItemBase
{
    [SerializeField]
    private UITexture _msTexture;
    [SerializeField]
    private UITexture _pilotTexture;
    [SerializeField]
    private UISprite _frameSprite;
    [SerializeField]
    private UISprite _matchInfoSprite;
    [SerializeField]
    private UISprite _typeSprite;
    [SerializeField]
    private UISprite _raritySprite;
    [SerializeField]
    private UILabel _levelLable;
    [SerializeField]
    private UILabel _attackLable;
    [SerializeField]
    private UILabel _defenseLable;
    [SerializeField]
    private UILabel _totalCostLable;
    [SerializeField]
    private UILabel _movementLable;
    [SerializeField]
    private UILabel _fieldTypeLable;
    [SerializeField]
    private UILabel _lankLable;
    [SerializeField]
    private UILabel _speedLabel;
    [SerializeField]
    private UILabel _userUnitIdLabel;
    /// <summary>
    /// Overlay shared by the leader labels and the party info; SetLeaderLabel, SetPartyBlockInfo
    /// and SetBlockEnabled all write it, and the last call wins.
    /// </summary>
    [SerializeField]
    private GameObject _block;
    [SerializeField]
    private UILabel _blockLeaderLabel;
    /// <summary>
    /// Tween that is enabled, or restarted from its beginning, each time the leader label text
    /// changes.
    /// </summary>
    [SerializeField]
    private TweenAlpha _twLeader;
    [SerializeField]
    private GameObject _blockPartyInfo;
    [SerializeField]
    private UILabel _mixChkLabel;
    [SerializeField]
    private GameObject _chkFrame;
    [SerializeField]
    private UILabel _chkFrameLabel;
    [SerializeField]
    private UILabel _attackPriorityLabel;
    [SerializeField]
    private UILabel _defensePriorityLabel;

    /// <summary>
    /// Position in _leaderInfos of the entry now shown on _blockLeaderLabel; set back to 0 whenever
    /// SetLeaderLabel rebuilds the list.
    /// </summary>
    private int _leaderInfoIndex = 0;
    /// <summary>
    /// Party membership texts, with NGUI color tags, that the leader label shows one at a time;
    /// while it is empty the label and block stay hidden.
    /// </summary>
    private List<string> _leaderInfos = new List<string>();

    public UISprite frameSprite   { get { return _frameSprite; } }
    public UISprite raritySprite  { get { return _raritySprite; } }
    public GameObject block       { get { return _block; } }
    public GameObject chkFrame    { get { return _chkFrame; } }
    public UILabel chkFrameLabel  { get { return _chkFrameLabel; } }

    /// <summary>
    /// The dictionary passed to CreateMSIcon is kept by reference, so the pilot_id overwrite made
    /// there can be seen through this property and by the caller.
    /// </summary>
    public System.Collections.IDictionary unitData { get; set; }

    public string unitId
    {
        get;
        set;
    }
    public string userUnitId
    {
        get;
        set;
    }
    public int rarity
    {
        get;
        set;
    }
    /// <summary>
    /// Set only when the unit data carries a non-null sale_price; otherwise it keeps its previous
    /// value, 0 on a new icon.
    /// </summary>
    public long salePrice
    {
        get;
        set;
    }

    /// <summary>
    /// Builds the icon from one unit dictionary. unit_id, user_unit_id and rarity must be present,
    /// and rarity must parse as an int, or this throws before any sprite is set. A positive
    /// activePilotId_ replaces an existing pilot_id entry, so the match and image lookups below use
    /// that pilot; 0 leaves the stored pilot as it is.
    /// </summary>
    public void CreateMSIcon(System.Collections.IDictionary unitData_, System.Action<GameObject> onSelect = null, System.Action<GameObject> onLongSelect = null, long activePilotId_ = 0)
    {
        // Registers the tap and long-tap callbacks with the base list item before any data is
        // read.
        base.Setup(onSelect,onLongSelect);
        this.unitData = unitData_;
        this.unitId = unitData["unit_id"].ToString();
        this.userUnitId = unitData["user_unit_id"].ToString();
        this.rarity = int.Parse(unitData["rarity"].ToString());

        if(unitData.Contains("pilot_id") && activePilotId_ > 0)
        {
            unitData["pilot_id"] = activePilotId_;
        }
        
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        GameObject UnitIcon = gameObject;

        // Under a UIDraggablePanel2 the icon copies its scale from the panel's template prefab;
        // with any other parent the scale is left as it is.
        var draggablePanel = UnitIcon.transform.parent.GetComponent<UIDraggablePanel2>();
        if( draggablePanel != null )
        {
            UnitIcon.transform.localScale = draggablePanel.TemplatePrefab.transform.localScale;
        }

        // Collects the image ids for this icon: SetMatchInfo adds pilot_id and SetAbilityLabel
        // adds unit_id, and the filled dictionary goes to DockImage at the end.
        System.Collections.IDictionary iconImage = new System.Collections.Generic.Dictionary<string, object>();

        // Order matters here: SetLeaderLabel reads the frame sprite name chosen by SetIconFrame,
        // and SetAbilityLabel may clear the field-type text that SetFieldType writes just before
        // it.
        this.SetIconFrame(unitData);   //枠ニャ
        this.SetLeaderLabel(unitData); //隊長機ラベルにゃ
        this.SetMatchInfo(unitData, ref iconImage); //相性情報にゃ
        this.SetRarity(unitData); //レアニャ
        this.SetMSType(unitData); //タイプにゃ
        this.SetFieldType(unitData); //フィールドニャ
        this.SetAbilityLabel(unitData, ref iconImage); //ご能力ニャ
        this.SetSkillLabel(unitData); //スキルチェックにゃ
        
        // Reuses a DockIconUnitData already on the icon or adds one, then copies this unit into
        // it.
        var dockIconUnitData = UnitIcon.GetComponent<DockIconUnitData>();

        if( dockIconUnitData == null )
        {
            dockIconUnitData = UnitIcon.AddComponent<DockIconUnitData>();
        }

        dockIconUnitData.CopyFromUnit(unitData);

        if(_msTexture != null)
        {
            GAWUtils.AddShineUIController(_msTexture.gameObject, unitData);
        }
        if(_pilotTexture != null)
        {
            GAWUtils.AddShineUIController(_pilotTexture.gameObject, unitData);
        }

        //画像を入れるにゃ
        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(iconImage, UnitIcon, DockImage.For.BOTH);

        // The price is read only when present; it must then parse as a long.
        if (unitData["sale_price"] != null)
        {
            this.salePrice = long.Parse(unitData["sale_price"].ToString());
        }
    }

    //枠設定にゃ
    private void SetIconFrame(IDictionary unit)
    {
        // The tab key is per scene: in a scene named DockSale the key is DockSalems_tab, and a key
        // never saved gives 0, so such a scene takes the mobile suit branch.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        // skill_ms only matters for a suit that is not the leader; a missing key counts as 0.
        int skill_ms = unit.Contains("skill_ms") == true ? GAWUtils.GetInt(unit, "skill_ms") : 0;

        // A suit with attack_priority "10" gets the leader frame except in the four party-setting
        // and pilot-select scenes, where the frame is left unchanged. A null attack_priority also
        // leaves the frame untouched.
        if( tab == 0 )
        {
                //隊長機の場合、モビルスーツの枠がゴールドになる。
                if(unit["attack_priority"] != null)
                {
                    if (unit["attack_priority"].ToString() == "10")
                    {
                        //モビルスーツ/パイロット選択画面には、隊長マークをつけない.
                        if (Application.loadedLevelName == "DockMissionPartySetting"
                        ||  Application.loadedLevelName == "DockDominatePartySetting"
                        ||  Application.loadedLevelName == "DockPvpPartySetting"
                        ||  Application.loadedLevelName == "DockTournamentPilotSelect")
                        {
                        }else{
                            _frameSprite.spriteName = "frm_unitleader";
                        }
                    }
                    else if(skill_ms != 0)
                    {
                        _frameSprite.spriteName = "frm_unitskill";
                    }
                    else
                    {
                        _frameSprite.spriteName = "frm_unit";
                    }
                }
            
        }
        else if( tab == 1 )
        {
            // A pilot gets the leader frame only when some suit in DockResponseManager.units has
            // this pilot's user_unit_id as its pilot_id and attack_priority "10". Example: a suit
            // with pilot_id 55 and attack_priority 10 makes the icon with user_unit_id 55 a
            // leader. Every suit with a non-null attack_priority must also carry pilot_id.
            string result = "frm_unit";
                //隊長パイロットであるか確認
                foreach(IDictionary u in DockResponseManager.units){
                    if(u["attack_priority"] != null){
                        if(unit["user_unit_id"].ToString() == u["pilot_id"].ToString()){
                            if(u["attack_priority"].ToString() == "10"){
                                //モビルスーツ/パイロット選択画面には、隊長マークをつけない.
                                if(Application.loadedLevelName == "DockMissionPartySetting"
                                    ||  Application.loadedLevelName == "DockPvpPartySetting"
                                    ||  Application.loadedLevelName == "DockDominatePartySetting"
                                    ||  Application.loadedLevelName == "DockTournamentPilotSelect")
                                {}else{
                                    result = "frm_unitleader";
                                }
                                // Stops at the first leader suit that holds this pilot; a matching
                                // suit that is not the leader lets the search go on.
                                break; //ループ抜け
                            }
                        }
                    }
                }
                _frameSprite.spriteName = result;
        }

    }


    //隊長機等のラベル設定
    private void SetLeaderLabel(IDictionary unit)
    {
        // Only the two sale scenes and the two mix scenes show party labels; the key picks which
        // id field of a party member is compared with userUnitId, ms_unit_id for suits and
        // pilot_unit_id for pilots. Every other scene returns before touching the block.
        string unitTypeId = string.Empty;

        if (Application.loadedLevelName == "DockSale" || Application.loadedLevelName == "DockMSMix")
        {
            unitTypeId = "ms_unit_id";
        }
        else if (Application.loadedLevelName == "DockPilotSale" || Application.loadedLevelName == "DockPRMix")
        {
            unitTypeId = "pilot_unit_id";
        }
        else
        {
            return;
        }

        // The list is rebuilt from empty at index 0 with the block and label hidden, so a reused
        // icon drops the entries of its previous unit.
        _leaderInfos.Clear();
        _leaderInfoIndex = 0;

        _block.SetActive(false);
        _blockLeaderLabel.gameObject.SetActive(false);
        //隊長機
        if (_frameSprite.spriteName == "frm_unitleader")
        {
            // Depends on SetIconFrame having run first, since this entry follows the frame sprite
            // name it chose.
            _leaderInfos.Add("[DAA520]隊長機");
        }

        //ミッション
        foreach (IDictionary party in DockResponseManager.mission_parties)
        {
            // Each mission party adds at most one entry, because the inner loop breaks on the
            // first member that matches; every party must carry a units list.
            var units = party["units"] as IList;

            foreach (IDictionary u in units)
            {
                if (u[unitTypeId].ToString() == userUnitId)
                {
                    _leaderInfos.Add(string.Format("[99ff00]ミッション\n部隊{0}", party["party_no"].ToString()));
                    break;
                }
            }
        }

        //リーグ戦
        if (DockResponseManager.league_parties != null)
        {
            // Whether a league entry gets the limited-battle text or the rank-battle text depends
            // only on whether DockResponseManager.LimitedConditions is non-null when the match is
            // found; the party number is shown in both.
            bool isPartyLimit = false;
            foreach (IDictionary party in DockResponseManager.league_parties)
            {
                var units = party["units"] as IList;

                foreach (IDictionary u in units)
                {
                    if (u[unitTypeId].ToString() == userUnitId)
                    {
                        //限定戦開催中
                        IDictionary limit_conditions = DockResponseManager.LimitedConditions;
                        isPartyLimit = limit_conditions == null ? false : true;
                        if(isPartyLimit == true)
                        {
                            _leaderInfos.Add(string.Format("[99ff00]限定戦\n部隊{0}", party["party_no"].ToString()));
                        }
                        else
                        {
                            _leaderInfos.Add(string.Format("[99ff00]階級戦\n部隊{0}", party["party_no"].ToString()));
                        }
                        break;
                    }
                }
            }
        }

        //トーナメント
        if(DockResponseManager.tournament_parties != null)
        {
            // Tournament parties add one fixed text with no party number, once for each party that
            // holds the unit.
            foreach (IDictionary party in DockResponseManager.tournament_parties)
            {
                var units = party["units"] as IList;

                foreach (IDictionary u in units)
                {
                    if (u[unitTypeId].ToString() == userUnitId)
                    {
                        _leaderInfos.Add("[99ff00]最強部隊");
                        break;
                    }
                }
            }
        }

        // The first entry is shown and the tween enabled; later entries are reached only through
        // PlayLeaderLabelNext.
        if (_leaderInfos.Count > 0)
        {
            _block.SetActive(true);
            _blockLeaderLabel.gameObject.SetActive(true);
            _blockLeaderLabel.text = _leaderInfos[_leaderInfoIndex];
            this._twLeader.enabled = true;
        }
    }

    /// <summary>
    /// Moves to the next party entry and restarts the tween from its beginning. After the last
    /// entry it wraps: with three entries, index 2 becomes 3 and then 0. Does nothing while the
    /// list is empty, as it always is in the scenes SetLeaderLabel returns early from.
    /// </summary>
    public void PlayLeaderLabelNext()
    {
        if (_leaderInfos.Count > 0)
        {
            _leaderInfoIndex += 1;

            if (_leaderInfoIndex >= _leaderInfos.Count)
            {
                _leaderInfoIndex = 0;
            }

            _blockLeaderLabel.text = _leaderInfos[_leaderInfoIndex];
            this._twLeader.enabled = true;
            this._twLeader.ResetToBeginning();
            this._twLeader.PlayForward();
        }
    }


    //相性情報表示
    private void SetMatchInfo(IDictionary unit, ref IDictionary iconImage)
    {
        // Picks the affinity sprite. The name starts as ico_fit_star0, a branch may raise it to
        // ico_fit_star1 once a partner is known, and it becomes the sprite ImageUtil gives for the
        // match level when the partner appears in the matches list.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        string user_unit_id = unit["user_unit_id"].ToString();
        string unit_id = unit["unit_id"].ToString();
        string pilot_id = "";
        if (unit["pilot_id"] != null)
        {
            pilot_id = unit["pilot_id"].ToString();
        }

        UISprite matchSprite = _matchInfoSprite;
        string matchInfo = "ico_fit_star0";

        if (tab == 0)
        {
            // On the suit select screen the partner is the pilot chosen there, so this suit's
            // ms_matches is searched for the scene manager's pilot_unit_id. The pilot image key
            // comes from the owned pilot whose user_unit_id equals this suit's pilot_id.
            if (Application.loadedLevelName == "DockMSSelect")
            {
                GameObject DockMSSelectSceneScript = GameObject.Find("DockPilotSelectSceneScript");
                DockMSSelectSceneManager DockMSScript = DockMSSelectSceneScript.GetComponent<DockMSSelectSceneManager>();
                matchInfo = "ico_fit_star1";
                foreach (IDictionary match in unit["ms_matches"] as IList)
                {
                    if (match["pilot_id"].ToString() == DockMSScript.pilot_unit_id)
                    {
                        matchInfo = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
                        break;
                    }
                }

                foreach (IDictionary p in DockResponseManager.pilots)
                {
                    if (p["user_unit_id"].ToString() == pilot_id)
                    {
                        iconImage.Add("pilot_id", p["unit_id"]);
                        break;
                    }
                }
            }
            else
            {
                // Elsewhere a suit with a pilot looks the pilot up in DockResponseManager.pilots,
                // adds its unit_id as the image key and reads the affinity from that pilot's
                // pilot_matches entry for this suit's unit_id. With pilot_id "0" a null image key
                // is stored and the sprite stays star0.
                if (pilot_id != "0")
                {
                    matchInfo = "ico_fit_star1";

                    foreach (IDictionary p in DockResponseManager.pilots)
                    {
                        if (p["user_unit_id"].ToString() == pilot_id)
                        {
                            iconImage.Add("pilot_id", p["unit_id"]);
                            foreach (IDictionary match in p["pilot_matches"] as IList)
                            {
                                if (match["ms_id"].ToString() == unit["unit_id"].ToString())
                                {
                                    matchInfo = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    iconImage.Add("pilot_id", null);
                }
            }

            if (Application.loadedLevelName == "DockSale")
            {
                // In the sale scene the pilot image is tinted to 69/255, about 0.27, on each color
                // channel.
                _pilotTexture.color = new Color(69.0f / 255, 69.0f / 255, 69.0f / 255, 1);
            }
        }
        else
        {
            // A pilot's own unit_id is its image key.
            iconImage.Add("pilot_id", unit["unit_id"]);

            // Both pilot select screens take the partner suit from their scene manager's
            // ms_unit_id and search this pilot's pilot_matches for it.
            if (Application.loadedLevelName == "DockPilotSelect")
            {
                GameObject PilotDockSelectSceneScript = GameObject.Find("DockPilotSelectSceneScript");
                DockPilotSelectSceneManager PilotDockScript = PilotDockSelectSceneScript.GetComponent<DockPilotSelectSceneManager>();
                matchInfo = "ico_fit_star1";
                foreach (IDictionary match in unit["pilot_matches"] as IList)
                {
                    if (match["ms_id"].ToString() == PilotDockScript.ms_unit_id)
                    {
                        matchInfo = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
                        break;
                    }
                }
            }
            else if(Application.loadedLevelName == "DockTournamentPilotSelect")
            {
                GameObject PilotDockSelectSceneScript = GameObject.Find("DockPilotSelectSceneScript");
                DockTournamentPilotSelectSceneManager PilotDockScript = PilotDockSelectSceneScript.GetComponent<DockTournamentPilotSelectSceneManager>();
                matchInfo = "ico_fit_star1";
                foreach (IDictionary match in unit["pilot_matches"] as IList)
                {
                    if (match["ms_id"].ToString() == PilotDockScript.ms_unit_id)
                    {
                        matchInfo = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
                        break;
                    }
                }
            }
            else
            {
                // Other scenes use the suit the pilot sits in: ms_id is matched against
                // user_unit_id in DockResponseManager.units, then that suit's unit_id is searched
                // in pilot_matches. An ms_id of "0", or one not in the list, leaves star0.
                if (unit["ms_id"].ToString() != "0")
                {
                    foreach (IDictionary ms in DockResponseManager.units)
                    {
                        if (unit["ms_id"].ToString() == ms["user_unit_id"].ToString())
                        {
                            matchInfo = "ico_fit_star1";
                            foreach (IDictionary match in unit["pilot_matches"] as IList)
                            {
                                if (match["ms_id"].ToString() == ms["unit_id"].ToString())
                                {
                                    matchInfo = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(match["match"].ToString());
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }

        }
        // Written once at the end, so the value from whichever branch ran is the one shown.
        matchSprite.spriteName = matchInfo;
    }

    //レアリティ設定
    private void SetRarity(IDictionary unit)
    {

        string rarity = unit["rarity"].ToString();
        // The sprite is hidden when ImageUtil returns an empty name, so a rarity with no sprite
        // shows nothing.
        _raritySprite.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(rarity);

        if (_raritySprite.spriteName != string.Empty)
        {
            _raritySprite.enabled = true;
        }
        else
        {
            _raritySprite.enabled = false;
        }
    }

    //MS5種類タイプ
    private void SetMSType(IDictionary unit)
    {
        // Suits show the range-type sprite for ms_type, which must parse as an int; pilots hide
        // it. Any other tab value leaves the sprite as it was.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        if (tab == 0)
        {
            int ms_type = int.Parse(unit["ms_type"].ToString());
            _typeSprite.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(ms_type);
            _typeSprite.gameObject.SetActive(true);

            //懐かしの機体はエフェクトでるよ。
            if (unit.Contains("special_effects"))
            {
                // AddMissingComponent adds the effect controller only when it is absent, so
                // setting up the same icon again does not stack controllers.
                NGUITools.AddMissingComponent<DockUnitSpecialEffectController>(gameObject);
            }

        }
        else if (tab == 1)
        {
            _typeSprite.gameObject.SetActive(false);
        }
    }

    //フィールドタイプ
    private void SetFieldType(IDictionary unit)
    {
        // Pilots keep field_type empty, which matches no case, so the label keeps its previous
        // text; suit values other than 0, 1 and 2 do the same.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        string field_type = string.Empty;
        if (tab == 0)
        {
            field_type = unit["field_type"].ToString();
        }

        switch (field_type)
        {
            case "0":
                _fieldTypeLable.text = "宇宙 / 地上";
                break;
            case "1":
                _fieldTypeLable.text = "地上";
                break;
            case "2":
                _fieldTypeLable.text = "宇宙";
                break;
        }
    }

    //ステータス設定
    private void SetAbilityLabel(IDictionary unit, ref IDictionary iconImage)
    {
        // Builds the stat texts. Values formatted with "{0}" become an empty string when null
        // instead of throwing, while values read through ToString, such as movement and the pilot
        // attack and defense, must be present.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        string user_unit_id = unit["user_unit_id"].ToString();
        string pilot_cost = string.Empty;
        string movement = string.Empty;
        string level = string.Format("{0}", unit["level"]);
        string max_level = string.Format("{0}", unit["max_level"]);
        string attack = string.Format("{0}", unit["attack"]);
        string pilot_attack = string.Empty;
        string defense = string.Format("{0}", unit["defense"]);
        string pilot_defense = string.Empty;
        string cost = string.Format("{0}", unit["total_cost"]);
        string pilot_cost_unit = string.Empty;
        string ms_cost = string.Format("{0}", unit["ms_cost"]);
        string lank = string.Format("{0}", unit["rank"]);
        string pilot_lank = string.Empty;
        string speed = string.Format("{0}", unit["speed"]);

        DockUnitIcon S = this;

        // Suits take their image key from unit_id. Pilots show attack and defense as percentages,
        // so an attack of 15 becomes "15%", and their suit image is tinted to 69/255 on each
        // channel.
        if (tab == 0)
        {
            /* MS情報 */
            pilot_cost = string.Format("{0}", unit["pilot_cost"]);
            movement = unit["movement"].ToString();

            iconImage.Add("unit_id", unit["unit_id"]);
        }
        else
        {
            /* PILOT情報 */
            foreach (IDictionary m in DockResponseManager.units)
            {
                // Only the first suit holding this pilot gives the image key; when none does, no
                // unit_id key is added.
                if (m["pilot_id"].ToString() == unit["user_unit_id"].ToString())
                {
                    iconImage.Add("unit_id", m["unit_id"]);
                    break;
                }
            }

            _msTexture.color = new Color(69.0f / 255, 69.0f / 255, 69.0f / 255, 1);

            pilot_attack = string.Format("{0}%", unit["attack"].ToString());
            pilot_defense = string.Format("{0}%", unit["defense"].ToString());
            pilot_cost_unit = string.Format("{0}", unit["total_cost"]);
            pilot_lank = string.Format("{0}", unit["rank"]);
        }

        if (tab == 0)
        {
            movement = unit["movement"].ToString();
            pilot_cost = string.Format("{0}", unit["pilot_cost"]); //MSは必ず文字で返ってくる
        }

        _userUnitIdLabel.text = user_unit_id;
        _userUnitIdLabel.gameObject.SetActive(false); //ユニットIDは非表示に変更

        //入った情報を表示するにゃ
        if (tab == 0)
        {
            // An ms_type of "6" skips every stat label, clears the field-type text set by
            // SetFieldType and hides the affinity sprite; any other type fills level, attack,
            // defense, cost, rank, movement and, when the prefab has one, speed.
            if(unit["ms_type"].ToString() != "6")
            {
                S._levelLable.text = string.Format("Lv. {0}/{1}", level, max_level);
                S._attackLable.text = string.Format("[ff0000]攻 [-]{0}", attack);
                S._defenseLable.text = string.Format("[06a2cb]耐 [-]{0}", defense);
                // The cost shows its parts only when the pilot adds cost: total 30 with ms_cost 20
                // and pilot_cost 10 reads "30(20+10)", while a pilot_cost of "0" shows just "30".
                if(pilot_cost != "0")
                {
                    S._totalCostLable.text = string.Format("{0}({1}+{2})", cost, ms_cost, pilot_cost);
                }
                else
                {
                    S._totalCostLable.text = cost;
                }
                S._lankLable.text = string.Format("+{0}", lank);
                S._movementLable.text = movement;
                S._matchInfoSprite.gameObject.SetActive(true);

                if(_speedLabel != null)
                {
                    _speedLabel.text = speed;
                }
            }
            else
            {
                S._fieldTypeLable.text = string.Empty;
                S._matchInfoSprite.gameObject.SetActive(false);
            }

        }
        else
        {
            // Pilots with pilot_type "11" keep their old labels and only hide the affinity sprite.
            // Others get the suit layout, but movement is empty here because it is only read for
            // suits.
            if (unit["pilot_type"].ToString() != "11")
            {
                S._levelLable.text = string.Format("Lv. {0}/{1}", level, max_level);
                S._attackLable.text = string.Format("[ff0000]攻 [-]{0}", pilot_attack);
                S._defenseLable.text = string.Format("[06a2cb]耐 [-]{0}", pilot_defense);
                S._totalCostLable.text = pilot_cost_unit;
                S._lankLable.text = string.Format("+{0}", pilot_lank);
                S._movementLable.text = movement;
            }
            else
            {
                S._matchInfoSprite.gameObject.SetActive(false);
            }
        }

        //部隊設定画面のステータス
        if (Application.loadedLevelName == "DockPartySetting")
        {
            // On the party setting screen a unit with attack_priority "10" shows the leader text
            // in both priority labels; other units show their raw attack and defense priorities,
            // so defense_priority must then be present.
            if (unit["attack_priority"].ToString().Equals("10"))
            {
                _attackPriorityLabel.text = "隊長機";
                _defensePriorityLabel.text = "隊長機";
            }
            else
            {
                _attackPriorityLabel.text = unit["attack_priority"].ToString();
                _defensePriorityLabel.text = unit["defense_priority"].ToString();
            }

            _attackPriorityLabel.gameObject.SetActive(true);
            _defensePriorityLabel.gameObject.SetActive(true);
        }
    }

    //スキルチェック
    private void SetSkillLabel(IDictionary unit)
    {
        // Only the two mix scenes show the skill-enhance check. A unit whose type equals the
        // limit, ms_type "6" for suits or pilot_type "11" for pilots, hides the label and is not
        // checked. The label component is enabled only when the scene's saved info value is 8;
        // otherwise the object stays active with its text set but the component disabled.
        int tab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
        string check_type = string.Empty;
        string limit = string.Empty;
        if (Application.loadedLevelName == "DockMSMix")
        {
            //チェックタイプ
            if (tab == 0)
            {
                check_type = "ms_type";
                limit = "6";
            }
            else
            {
                check_type = "pilot_type";
                limit = "11";
            }

            _mixChkLabel.gameObject.SetActive(unit[check_type].ToString() != limit ? true : false);
            _mixChkLabel.enabled = (unit[check_type].ToString() != limit && PlayerPrefs.GetInt(Application.loadedLevelName + "MsInfoInt", 0) == 8) ? true : false; 

            if (unit[check_type].ToString() != limit)
            {
                // skills must be a list; an empty one gets the cross mark without a lookup.
                var skills = unit["skills"] as IList;

                //スキル無いにゃ
                if (skills.Count == 0)
                {
                    _mixChkLabel.text = "スキル強化[ff0000] ✕";
                }
                else
                {
                    GameObject go = GameObject.Find("DockMSMixSceneScript");
                    DockMSMixSceneManager scr = go.GetComponent<DockMSMixSceneManager>();
                    // Only the unit's first skill is compared with the scene's origin_skill_id,
                    // because the loop breaks after one pass whatever the result.
                    foreach (IDictionary m in skills)
                    {
                        if (scr.origin_skill_id == m["skill_id"].ToString())
                        {
                            _mixChkLabel.text = "スキル強化[06a2cb] ○";
                        }
                        else
                        {
                            _mixChkLabel.text = "スキル強化[ff0000] Ｘ";
                        }
                        break;
                    }
                }
            }
        }
        else if (Application.loadedLevelName == "DockPRMix")
        {
            //チェックタイプ
            if (tab == 0)
            {
                check_type = "ms_type";
                limit = "6";
            }
            else
            {
                check_type = "pilot_type";
                limit = "11";
            }

            _mixChkLabel.gameObject.SetActive(unit[check_type].ToString() != limit ? true : false);
            _mixChkLabel.enabled = (unit[check_type].ToString() != limit && PlayerPrefs.GetInt(Application.loadedLevelName + "PilotInfoInt", 0) == 8) ? true : false; 

            if (unit[check_type].ToString() != limit)
            {
                var skills = unit["skills"] as IList;

                //スキル無いにゃ
                if (skills.Count == 0)
                {
                    _mixChkLabel.text = "スキル強化[ff0000] Ｘ";
                }
                else
                {
                    // Counts pairs whose skill_id appears both in the scene manager's skills and
                    // in this unit's skills; any shared id gives the circle. Example: scene skills
                    // A and B against unit skills B and C give cnt 1, so the circle is shown.
                    int cnt = 0;
                    GameObject go = GameObject.Find("DockPRMixSceneScript");
                    DockPRMixSceneManager scr = go.GetComponent<DockPRMixSceneManager>();
                    foreach (IDictionary m in scr.skills)
                    {
                        foreach (IDictionary ms in skills)
                        {
                            if (m["skill_id"].ToString() == ms["skill_id"].ToString())
                            {
                                cnt = cnt + 1;
                            }
                        }
                    }

                    if (cnt > 0)
                    {
                        _mixChkLabel.text = "スキル強化[06a2cb] ○";
                    }
                    else
                    {
                        _mixChkLabel.text = "スキル強化[ff0000] Ｘ";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the block and party info when userUnitId equals the string form of any non-null entry
    /// in units or units2, and hides both otherwise, so each call replaces the previous state.
    /// units must not be null; units2 may be. An int entry 42 matches userUnitId "42" since entries
    /// are compared through ToString.
    /// </summary>
    public void SetPartyBlockInfo(IList units, IList units2 = null)
    {
        _block.SetActive(false);
        _blockPartyInfo.SetActive(false);

        foreach (var unit in units)
        {
            if (unit != null)
            {
                if (userUnitId == unit.ToString())
                {
                    _block.SetActive(true);
                    _blockPartyInfo.SetActive(true);
                    break;
                }
            }
        }

        if (units2 != null)
        {
            foreach (var unit in units2)
            {
                if (unit != null && userUnitId == unit.ToString())
                {
                    _block.SetActive(true);
                    _blockPartyInfo.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Toggles only the block; the party info object and the leader label keep their own active
    /// state.
    /// </summary>
    public void SetBlockEnabled(bool enabled_)
    {
        _block.SetActive(enabled_);
    }
}
