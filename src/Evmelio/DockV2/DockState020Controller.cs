/*
 * Edits the attack and defense parties as state 20 of DockV2Manager. party_flag (0 attack, 1
 * defense) selects which list SetBlockToIcon reads, DockResponseManager's party_attack or
 * party_defense, and which cost PartyCostSetting writes to the serialized StgPowLabel.
 * UpperSrideState switches party_flag when the upper scroll view centers on the other party, then
 * refreshes the lower list's marks and the cost label. The arrow buttons only recenter the view
 * and leave the switch to UpperSrideState.
 */
using UnityEngine;
using System.Collections;
using System;
using Evmelio.Common;
using Evmelio.Api;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo.ServerRequest;

namespace Evmelio.DockV2
{
    /// <summary>
    /// 部隊編成コントローラー
    /// </summary>
    public class DockState020Controller : BaseStateViewController
    {
        #region フィールド
        //スクロールビュー
        [SerializeField] GameObject ScrollView;
        
        //Inspectorに表示
        [SerializeField] GameObject upIconPrefab;
        [SerializeField] GameObject msPilotDetailedPrefab;
        [SerializeField] GameObject settingPowerPrefab;

        //画面更新時(起動時)に必ず0が代入される。以下変数はすべてprivate
        [SerializeField] int party_flag = 0;	//0:攻撃 1:防衛
        [SerializeField] int party_cost_attack = 0;	//攻撃コスト
        [SerializeField] int party_cost_defense = 0;	//防衛コスト

        //表示切替用
        [SerializeField] GameObject DefenceParty;
        [SerializeField] GameObject AttackParty;
        [SerializeField] GameObject LeftArrowSprite;
        [SerializeField] GameObject RightArrowSprite;
        [SerializeField] GameObject UnitScrollView;
        [SerializeField] GameObject ListManager;
        [SerializeField] GameObject AtkUpGrid;
        [SerializeField] GameObject AtkDownGrid;
        [SerializeField] GameObject DefUpGrid;
        [SerializeField] GameObject DefDownGrid;
        [SerializeField] GameObject DefenceSum;
        [SerializeField] UILabel StgPowLabel;
        [SerializeField] UICenterOnChild UpperScrollViewGrid; 	// 画面上部のスキのGrid

        /// <summary>
        /// Written only by PartyCostSetting_Once, with the user's energy maxima; the current costs
        /// are kept separately.
        /// </summary>
        [SerializeField] int party_cost_attack_origin = 0;
        [SerializeField] int party_cost_defense_origin = 0;


        UICenterOnChild _gridCenter;
        GameObject _leftArrowSprite;
        GameObject _rightArrowSprite;
        #endregion
        //-----------------------------------------------
        /// <summary>
        ///  有効化時
        /// </summary>
        protected override void OnEnable()
        {
            // Assigned before base.OnEnable runs, so the base call already sees this controller's
            // state number and manager.
            _state = 20;
	        _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// ステートの開始時
        /// </summary>
        protected override void OnStateEnter(int state_)
        {
            base.OnStateEnter (state_);
        }
        
        /// <summary>
        /// ステートの終了時
        /// </summary>
        protected override void OnStateExit(int state_)
        {
            base.OnStateExit (state_);
        }

        //-----------------------------------------------
        /// <summary>
        /// スクロールビューをアクティブ化
        /// </summary>
        protected void ActiveScrollView()
        {
        }

        //-----------------------------------------------
        /// <summary>
        /// 上部のアイコンの表示切替
        /// </summary>
        protected void UpperSrideState()
        {
            // Acts only when the centered side differs from party_flag, so repeated calls with an
            // unchanged view cost nothing. Example: centering DefenceParty while party_flag is 0
            // sets it to 1, hides the left arrow, shows the right arrow and refreshes.
            if(_gridCenter.centeredObject.name == "AttackParty") {
                if(1 == party_flag){
                    party_flag = 0;
                    _leftArrowSprite.SetActive(true);
                    _rightArrowSprite.SetActive(false);
                    // A switch of party refreshes the lower list and cost label.
                    DownIconSetting();
                    PartyCostSetting();
                }
            }
            else if(_gridCenter.centeredObject.name == "DefenceParty" && party_flag == 0) {
                party_flag = 1;
                _leftArrowSprite.SetActive(false);
                _rightArrowSprite.SetActive(true);
                DownIconSetting();
                PartyCostSetting();
            }
	    }

        //-----------------------------------------------
        /// <summary>
        /// ドック下部のMS一覧設定する
        /// </summary>
        public void DownIconSetting()
        {
		    // Only active objects tagged "MSListIcon" are found, and each gets marks for the party
		    // selected by party_flag.
		    GameObject[] objects = GameObject.FindGameObjectsWithTag("MSListIcon");
		
		    foreach (GameObject obj in objects){
                SetBlockToIcon(obj);
            }
        }

        //-----------------------------------------------
        /// <summary>
        /// MS一覧アイコンを押下した際のイベント
        /// </summary>
        public void OnPressedMSButton(GameObject obj)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            // The detail prefab receives the unit id through PlayerPrefs, so the id is stored
            // before Instantiate.
            string userUnitId = obj.GetComponent<DockUnitIcon>().userUnitId;
            PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
            Instantiate(msPilotDetailedPrefab);
        }

        //-----------------------------------------------
        /// <summary>
        /// 部隊編成のコスト表示切替
        /// </summary>
        public void PartyCostSetting()
        {
            // Values of party_flag other than 0 and 1 leave the label unchanged.
            if(0 == party_flag){
                StgPowLabel.text = party_cost_attack.ToString();
            }
            else if(1 == party_flag){
                StgPowLabel.text = party_cost_defense.ToString();
            }
        }
        
        //-----------------------------------------------
        /// <summary>
        /// コストの編成最大値・部隊の初期コストを設定
        /// </summary>
        private void PartyCostSetting_Once()
        {
            // Both cost maxima come from the user index response held by ApiManager, not from the
            // dock reply.
            Evmelio.Api.User.Index _index_response = ApiManager.GetResponse<Evmelio.Api.User.Index>();
            Evmelio.Api.Common.GameUser _user = _index_response.user;
            int at_cost_max = _user.attack_energy_max;
            int df_cost_max = _user.defense_energy_max;
            //最初に設定
            IList list = DockResponseManager.party;
            // Costs are set only for party types present in the list, so an empty list leaves the
            // costs and the label untouched. The label is rewritten on each pass, so after the
            // loop it shows the cost for the current party_flag.
            foreach (IDictionary dict in list) {
                if(dict["party_type"].ToString() == "attack") {
                    party_cost_attack = at_cost_max;
                    party_cost_attack_origin = at_cost_max;
                }
                else if(dict["party_type"].ToString() == "defense") {
                    party_cost_defense = df_cost_max;
                    party_cost_defense_origin = df_cost_max;
                }
                if (0 == party_flag) {
                    StgPowLabel.text = party_cost_attack.ToString();
                }
                else if (1 == party_flag) {
                    StgPowLabel.text = party_cost_defense.ToString();
                }
            }
        }
        
        //-----------------------------------------------
        /// <summary>
        /// 右ボタン押下時、防衛パーティーをセンターに置く
        /// </summary>
        public void OnPressedRightBtn()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            // This only moves the view; the flag change and refresh happen once UpperSrideState
            // sees DefenceParty centered.
            UpperScrollViewGrid.CenterOn(DefenceParty.transform);
        }

        //-----------------------------------------------
        /// <summary>
        /// 左ボタンクリック時、攻撃パーティーをセンターに置く
        /// </summary>
        public void OnPressedLeftBtn()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            UpperScrollViewGrid.CenterOn(AttackParty.transform);
        }

        //-----------------------------------------------
        /// <summary>
        /// MS一覧アイコンに部隊の配置情報を設定する
        /// </summary>
        public void SetBlockToIcon(GameObject msListIcon)
        {
            DockUnitIcon iconData = msListIcon.GetComponent<DockUnitIcon>();
            if(party_flag == 0){
                //攻撃
                foreach (IDictionary dct in DockResponseManager.party_attack) {
                    IDictionary units = dct["units"] as IDictionary;
                    if(dct["party_type"].ToString() == "attack") {
                        iconData.SetPartyBlockInfo(units["forward"] as IList, units["back"] as IList);
                    }
                }
            }
            else if(party_flag == 1){
                //防衛
                foreach (IDictionary dct in DockResponseManager.party_defense) {
                    IDictionary units = dct["units"] as IDictionary;
                    if(dct["party_type"].ToString() == "defense") {
                        iconData.SetPartyBlockInfo(units["forward"] as IList, units["back"] as IList);
                    }
                }
            }
        }
    }
}
