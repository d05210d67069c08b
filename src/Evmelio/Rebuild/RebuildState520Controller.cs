/*
 * Shows the rebuild result. It takes the animation controller stored by STATE_510, reports that
 * the unit was sent to the present box, shows the unit's details and destroys the finished
 * animation. Entering the state picks a random navigation dialogue for scene 3 from the cached
 * Index response and loads that character's image. The speech is then typed out one character per
 * tick. The download callback starts the typing, so the dialogue panel appears only after the
 * texture has loaded.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api.Rebuild;
using Index = Evmelio.Api.Rebuild.Index;
using Evmelio.Manager;
using Evmelio.Api.Common;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
    public class RebuildState520Controller : BaseStateViewController
    {
        public const string KEY_ROOT_RESULT_ANIMATION = "RootRebuildResultAnimation";
        public const string INVOKE_CHARACTER_DIALOGUE = "UpdateDialogue";
        [SerializeField]
        UILabel LabelMSDescription;
        [SerializeField]
        public DockDetailPopupScript _rebuildMS;

        //デフォルト表示
        [SerializeField]
        protected GameObject _rootDialogue;
        [SerializeField]
        protected UITexture _characterTexture;
        [SerializeField]
        protected UILabel _characterDialogLabel;
        [SerializeField]
        protected UILabel _characterNameLabel;

        /// <summary>
        /// Number of speech characters currently shown by the typing effect.
        /// </summary>
        protected int _countCharacterShown;
        NaviInfo[] _dialogList;
        RarityUpRates[] _rarityUpRates;
        NaviInfo _selectedDialog;

        /// <summary>
        /// Reads the controller STATE_510 stored under KEY_ROOT_RESULT_ANIMATION; its parent is the
        /// instantiated prefab root, which is destroyed after 0.5 seconds.
        /// </summary>
        void Start()
        {
            RebuildAnimationController rebuildController = RebuildSceneManager.GetStateData(RebuildSceneManager.STATE.STATE_520, KEY_ROOT_RESULT_ANIMATION) as RebuildAnimationController;
            LabelMSDescription.text = String.Format("{0}が\nプレゼントボックスに送られました", rebuildController.MSData.unit_name);
            _rebuildMS.SetRebuildUnit(rebuildController.MSData.plant_unit);
            _rebuildMS.Toggle();
            Destroy(rebuildController.transform.parent.gameObject, 0.5f);
        }

        protected void OnReponse(ResponseBase response_)
        {

        }

        /// <summary>
        /// Restarts the typing effect for a new entry: the counter and label are reset, and any
        /// running tick loop is cancelled before a new one starts at once with 0.1 s steps.
        /// </summary>
        public void SetTalkDialogue(NaviInfo info)
        {
            _selectedDialog = info;
            _countCharacterShown = 0;
            _characterDialogLabel.text = string.Empty;
            _characterNameLabel.text = info.name;
            CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
            InvokeRepeating(INVOKE_CHARACTER_DIALOGUE, 0.0f, 0.1f);
        }

        /// <summary>
        /// Each tick reveals one more character; a 5-character speech is complete on the fifth
        /// tick, about 0.4 s after the start, and the loop then stops.
        /// </summary>
        void UpdateDialogue()
        {
            _countCharacterShown++;
            _characterDialogLabel.text = _selectedDialog.speech.Substring(0, _countCharacterShown);
            if (_countCharacterShown == _selectedDialog.speech.Length)
            {
                CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
            }
        }

        protected override void OnStateEnter(RebuildSceneManager.STATE state_)
        {
            Index resIndex = ApiManager.GetResponse<Index>();
            _dialogList = resIndex.navi_info;
            // A null or empty navi_info list leaves the dialogue panel hidden.
            if (_dialogList != null && _dialogList.Length > 0)
            {
                int dialogIndex = 0;
                bool hasRebuildDialog = false;
                List<NaviInfo> randomDialogues = new List<NaviInfo>();
                for (int i = 0; i < _dialogList.Length; i++)
                {
                    // Only entries for scene 3 are candidates here.
                    if (_dialogList[i].scene == 3)
                    {
                        hasRebuildDialog = true;
                        randomDialogues.Add(_dialogList[i]);
                    }
                }
                if (hasRebuildDialog)
                {
                    // The integer overload of Range excludes its upper bound, so any index from 0
                    // to Count - 1 can be picked.
                    dialogIndex = UnityEngine.Random.Range(0, randomDialogues.Count);

                    // The callback captures dialogIndex and the filtered list, so the entry whose
                    // image was loaded is the one that speaks.
                    AssetManager.LoadCacheOrDownLoadObject(string.Format("card/gasha/gasha_{0}.png", randomDialogues[dialogIndex].img),
                    1, typeof (Texture),
                    delegate(object obj1, ConnectResponceInfo info)
                    {
                        Texture2D target = obj1 as Texture2D;
                        _characterTexture.mainTexture = target;

                        SetTalkDialogue(randomDialogues[dialogIndex]);
                        _rootDialogue.SetActive(true);
                    }, null, "Image", "Texture/Mission/Pilot/100000");
                }
            }
            Debug.Log("OnStateEnter: " + state_);
        }

        protected override void OnStateExit(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateExit: " + state_);
        }

        /// <summary>
        /// Opens the present box message page, where the rebuilt unit was sent.
        /// </summary>
        public void OnClickGift()
        {
            LoadTargetControl.LoadTarget("webview:/message/present/", true, true, true);
        }
    }
}
