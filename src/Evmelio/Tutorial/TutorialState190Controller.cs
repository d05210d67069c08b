/*
 * Runs tutorial state 190, the reward hand-out. Entering the state requests the tutorial reward
 * API, and a successful response is stored in reward. One icon and one list row are then built per
 * reward, with names formatted from type, count, rarity and warrior type, and textures set through
 * TutorialAssetsManager. A dialogue and then an info popup lead to StartItemList, which swaps the
 * get-item animation for the list, and rows call back into OpenModal with their reward index.
 * Every method that reads reward needs that response first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Evmelio.Api.Common;
using Evmelio.Controller;
using Evmelio.Tutorial;
using Evmelio.Manager;
using DG.Tweening;
using UnityEngine.Events;

namespace Evmelio.Tutorial
{
    public class TutorialState190Controller : Evmelio.Common.BaseStateViewController
    {
        public GameObject GetButton = null;

        //アイテムの並び順保存用
        private IList ItemSortingData = null;

        public Evmelio.Api.Tutorial.Reward reward;

        [SerializeField]
        private GameObject GetItemAnimation;

        [SerializeField]
        //アイテム並び順保存用
        private GameObject GotItemList;

        [SerializeField]
        //アイテム取得時のアイコン
        private TutorialGotItemIcon ItemIcons;

        [SerializeField]
        //アイテム取得一覧で表示されてるアイテム名の親
        private TutorialGetItemList ItemList;

        [SerializeField]
        private GameObject RewardIcons;
        [SerializeField]
        private GameObject RewardItem;

        [SerializeField]
        private GameObject RewardIconsParent;
        [SerializeField]
        private GameObject RewardItemParent;

        // アイテム詳細
        [SerializeField]
        private GameObject ItemModal;

        // ユニット詳細
        [SerializeField]
        private GameObject UnitModal;

        //アイテム詳細のモーダルに表示する情報
        [SerializeField]
        private Text ModalName;
        [SerializeField]
        private Text ModalExplain;
        [SerializeField]
        private Image ModalImage;

        #region unit rarity, warrior type

        /// <summary>
        /// Both tables are indexed directly by unit values: this one by rarity, which must be 0 to
        /// 10, and the next by warrior_type, 0 to 11.
        /// </summary>
        static internal string[] _choice_rarity_short = {
            string.Empty,
            "<color=#30ff00>【N】</color>",
            "<color=#0263ea>【N+】</color>",
            "<color=#ec0000>【R】</color>",
            "<color=#ec0000>【R】</color>",
            "<color=#797979>【R+】</color>",
            "<color=#797979>【R+】</color>",
            "<color=#797979>【R+】</color>",
            "<color=#ecb900>【SR】</color>",
            "<color=#ecb900>【SR】</color>",
            "<color=#c200ff>【SR+】</color>",
        };

        /// <summary>
		/// 機体種別(ミドル)表示
		/// </summary>
		static internal string[] _choice_middle_warrior_type = {
			string.Empty,
			string.Empty,
			"<color=#ff0000>【近】</color>",
			"<color=#02ff3e>【中】</color>",
			"<color=#00a8ff>【遠】</color>",
			"<color=#FFA300>【格】</color>",
			"<color=#909090>【他】</color>",
			"<color=#C200FF>【MA】</color>",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		 };

        #endregion

        override protected void OnEnable()
        {
            // _state and _stateManager are set before base.OnEnable, so they are already in place
            // when it runs.
            _state = 190;
            _stateManager = TutorialNewManager.Instance;

            base.OnEnable();
            
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// 報酬APIのリクエストを開始する
        /// </summary>
        /// <param name="state_"></param>
        override protected void OnStateEnter(int state_)
        {

            // The listener is added before the request starts, and OnResponse removes it on both
            // success and error.
            ApiManager.AddResponseListener<Evmelio.Api.Tutorial.Reward>(OnResponse);

            ApiManager.StartRequest<Evmelio.Api.Tutorial.Reward>(null, null, true, true, false, true, null, false);

            base.OnStateEnter(state_);
        }

        //API撃った後のレスポンスの処理
        public void OnResponse(Evmelio.Api.Common.ResponseBase _response)
        {

            Evmelio.Api.Tutorial.Reward response = _response as Evmelio.Api.Tutorial.Reward;

            // Only error_code 0 stores the reward, builds the views and opens the shutter; any
            // other code logs an error and loads the Login target.
            if (0 == response.error.error_code)
            {
                reward = response;

                // View作成
                CreateViewPrefabs();

                TutorialNewManager.ShutterOpen(null, 0f, true);
            }
            else
            {
                Debug.LogError("state 170 error in Evmelio.Api.Tutorial.Reward request");
                LoadTargetControl.LoadTarget(@"unity:Login", false, true, true);
            }


            Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Tutorial.Reward>(OnResponse);
        }


        override protected void OnStateExit(int state_)
        {

            base.OnStateExit(state_);
        }

        /// <summary>
        /// ダイアログの開始
        /// </summary>
        public void DialogStart()
        {

            // A "comeback" key equal to 1 selects text {190, 1}; a missing key or any other value
            // selects {190, 0}. The reward's user_name is passed into either text.
            if(PlayerPrefs.HasKey("comeback"))
            {
                if(PlayerPrefs.GetInt("comeback") == 1)
                {
                    TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[] { 190, 1 }, reward.user_name), NextAction, null, null);
                }
                else
                {
                    TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[] { 190, 0 }, reward.user_name), NextAction, null, null);
                }
            }else {

                TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[] { 190, 0 }, reward.user_name), NextAction, null, null);
            }
        }

        /// <summary>
        /// ダイアログ終了後アイテムポップアップ確認画面
        /// </summary>
        public void NextAction()
        {
            // Runs as the dialogue callback given in DialogStart: it closes all dialogues, then
            // shows the received-items popup, whose callback is StartItemList.
            TutorialNewManager.HideAllDialogue();
            GotModal();
        }

        //取得アイテムの開始
        public void GotModal()
        {
            TutorialNewManager.ShowInfoPopup("アイテムを受け取りました\nメニュ→プレゼントから受け取れます。", StartItemList);
        }


        ///<summary>
        ///取得アイテム一覧
        ///</summary>
        public void StartItemList()
        {

            // Hides the get-item animation and shows the list that CreateViewPrefabs filled.
            GetItemAnimation.SetActive(false);
            GotItemList.SetActive(true);

        }
        //ボタン用
        public void NextState()
        {
            TutorialNewManager.PlaySFX();
            // Button handler: plays the tap sound, then lets TutorialNewManager finish the
            // tutorial.
            TutorialNewManager.FinishTutorial();
        }

        //View作成
        public void CreateViewPrefabs()
        {
            bool isUnit = false;
            Debug.Log("State190 Rewards List Length" + reward.rewards.Length);

            // Each reward gets one icon and one list row, both cloned from the prefab references
            // and parented with worldPositionStays false, so they keep their prefab local layout.
            for(int i = 0; i < reward.rewards.Length; i++)
            {
                //prefabから生成
                //取得アイテム一覧で使われてるアイテムのアイコン
                TutorialGotItemIcon icon = Instantiate(ItemIcons);
                // The row is later given index i rather than reward_id, so OpenModal can index
                // rewards with it.
                TutorialGetItemList list = Instantiate(ItemList);

                icon.transform.SetParent(RewardIconsParent.transform, false);
                list.transform.SetParent(RewardItemParent.transform, false);

                if (reward.rewards[i].type == "unit")
                {
                    isUnit = true;
                }
                else
                {
                    isUnit = false;
                    // Non-unit rows show the info icon; unit rows leave it as the prefab has it,
                    // and OpenModal ignores units.
                    list.InfoIcon.SetActive(true);
                }

                //名前格納用
                var str = SetItemText(i);
                //もしマイユニットだったらゴールドの判定にする
                icon.SetItemBool(isUnit);

                //アイテムで表示してるのはアイテムのアイコン
                list.SetItemText(str, i);

                //画像検索
                if (reward.rewards[i].type == "unit")
                {
                    // Units use the SMALL texture pattern and other rewards ITEM; the icon and the
                    // row image get the same texture.
                    LoadUnitTexture(reward.rewards[i].reward_id, icon, list);
                }
                else
                {
                    LoadItemTexture(reward.rewards[i].reward_id, icon, list);
                }
            }
        }

        public void OpenModal(int id, Image image)
        {
            // Unit rewards open no modal; for other rewards the modal shows the explanation and
            // reuses the tapped row's sprite.
            if(reward.rewards[id].type != "unit")
            {
                //タップされたアイテムの説明が詳細に飛ぶ
                ModalExplain.text = reward.rewards[id].explain;
                ModalImage.sprite = image.sprite;

                //お金だったら変換した物を
                //お金以外なら元の名前を
                if (reward.rewards[id].type == "yeen")
                {
                    // Money shows the formatted total, e.g. count 12000 gives "12,000資金" under
                    // comma grouping; other items show the plain name without the "x" count
                    // suffix.
                    ModalName.text = SetItemText(id);
                }
                else
                {
                    ModalName.text = reward.rewards[id].name;
                }

                ItemModal.SetActive(true);

            }

        }

        
        public void LoadItemTexture(int id, TutorialGotItemIcon obj_icon, TutorialGetItemList obj_item)
        {
            TutorialAssetsManager.Instance.SetTexture(id, TutorialAssetsManager.TexturePattern.ITEM, obj_icon.IconImage);
            TutorialAssetsManager.Instance.SetTexture(id, TutorialAssetsManager.TexturePattern.ITEM, obj_item.ItemImage);
        }

        public void LoadUnitTexture(int id, TutorialGotItemIcon obj_icon, TutorialGetItemList obj_item)
        {
            TutorialAssetsManager.Instance.SetTexture(id, TutorialAssetsManager.TexturePattern.SMALL, obj_icon.IconImage);
            TutorialAssetsManager.Instance.SetTexture(id, TutorialAssetsManager.TexturePattern.SMALL, obj_item.ItemImage);
        }
        /// <summary>
        /// 表記を整形
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string SetItemText(int id)
        {
            // Example: a reward that is neither unit nor money, named "Potion" with count 3, gives
            // "Potionx3", and with count 1 just "Potion"; a money count of 0 gives "0資金", since
            // the last digit of the format is always shown.
            if (this.reward.rewards[id].type == "unit")
            {
                
                return SetUnitName(id);
            }
            else if (this.reward.rewards[id].type == "yeen")
            {
                return string.Format("{0:#,##0}資金", reward.rewards[id].count);
            }
            else
            {
                var name = this.reward.rewards[id].name;

                if (this.reward.rewards[id].count > 1)
                {
                    name += "x" + this.reward.rewards[id].count;
                }

                return string.Format("{0}", name);
            }
        }

        private string SetUnitName(int id)
        {
            // Only the first entry of the reward's unit array is used.
            var unit = this.reward.rewards[id].unit[0];
            var type = string.Empty;
            var rarity = string.Empty;

            // Rarity and type tags are added only for these six warrior types. Type 10 maps to an
            // empty string in the type table, so only the rarity tag appears, and any other type
            // gives the bare ms_name. Example: type 3 with rarity 8 gives the rarity tag at index
            // 8, then ms_name, then the type tag at index 3.
            if (unit.warrior_type == 2
                || unit.warrior_type == 3
                || unit.warrior_type == 4
                || unit.warrior_type == 5
                || unit.warrior_type == 7
                || unit.warrior_type == 10)
            {
                rarity = _choice_rarity_short[unit.rarity];
                type = _choice_middle_warrior_type[unit.warrior_type];
            }

            return string.Format("{0}{1}{2}", rarity, unit.ms_name, type);
        }

        /// <summary>
        /// ボタンで呼ぶ様にして作られたリワードポップアップを閉じる
        /// </summary>
        public void ItemModalClose()
        {

            // Plays the tap sound, then hides the item modal opened by OpenModal.
            TutorialNewManager.PlaySFX();
            ItemModal.SetActive(false);

        }

    }

}
