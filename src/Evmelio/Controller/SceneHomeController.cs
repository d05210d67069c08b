/*
 * Runs the home scene. OnStart shows a loading overlay, starts the background music, resets the
 * back-button stack, takes the header, footer and notice views from their placeholders, and then
 * requests the user index from the API. When the response arrives, it either redirects to another
 * scene or fills each home panel from the index data and sets up the start bonus. It may then load
 * the login bonus scene on top. Only after that does it set _isEnd, dismiss the overlay and show
 * the header. Footer menu clicks then hide or re-show the panels through _seq, and OnDestroy
 * removes the listeners that OnStart added.
 */
using DG.Tweening;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Evmelio.Common;
using Evmelio.Controller;
using Evmelio.Controller.Common;
using Evmelio.Manager;
using Evmelio.MyPage.View;
using Evmelio.Tutorial.StartBonus;
using Evmelio.Util;
using Evmelio.View;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Evmelio.Controller
{
    /// <summary>
    /// OnStart must run before any menu click is handled, because it replaces the serialized
    /// commonMenuManager with the footer's view and subscribes to it.
    /// </summary>
    public class SceneHomeController : ControllerBase
    {
        [SerializeField]
        protected UIPlaceHolder _headerViewHolder;

        [SerializeField]
        protected UIPlaceHolder _footerViewHolder;

        [SerializeField]
        protected SubMenuView _subMenuView;

        [SerializeField]
        protected FlickerView _flickerView;

        [SerializeField]
        protected CommonMenuManagerForAll commonMenuManager;

        [SerializeField]
        protected GameObject errorPopupPrefab;

        [SerializeField]
        protected NewsManager newsManager;

        [SerializeField]
        protected PvpView pvpView;

        [SerializeField]
        protected StartBonusPanel startBonusPanel;

        [SerializeField]
        protected MSPilotManager msPilotManager;

        [SerializeField]
        protected EventManager eventManager;

        [SerializeField]
        protected CampaignManager campaignManager;

        [SerializeField]
        protected GashaManager gashaManager;

        [SerializeField]
        protected UIPlaceHolder _uiNoticeMessageHolder;

        [SerializeField]
        protected UIPanel myPageUiroot;

        [SerializeField]
        protected UIWidget _mobileSuit;

        [SerializeField]
        protected GameObject _goTournamentParty;

        [SerializeField]
        private EventBanner _eventBanner;

        [SerializeField]
        private OfficerBar _officerBar;

        [SerializeField]
        protected PilotGroupView _pilotGroupView;

        /// <summary>
        /// Taken from _uiNoticeMessageHolder in OnStart; it is shown only after the header's show
        /// animation reports that it is done.
        /// </summary>
        protected NoticeMessageManager _noticeMessageView;

        protected HeaderView _headerView;

        private static bool _isSp = false;

        /// <summary>
        /// Holds the sequence from the most recent show or hide. OnClickMenu kills it if it is
        /// still running before building a new one.
        /// </summary>
        private Sequence _seq;

        /// <summary>
        /// Becomes true only at the end of the non-redirect path of the index response. IsEnd
        /// exposes it for polling.
        /// </summary>
        private bool _isEnd;

        private bool _isError;

        [SerializeField]
        private UIRoot uiRoot;

        public bool IsEnd()
        {
            return _isEnd;
        }

        protected override IEnumerator OnStart()
        {
            // The overlay stays up until the index response has been fully handled. The redirect
            // path never dismisses it in this class.
            LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
            SoundManager.Instance.LoadAndPlayBGM(SoundDivExtentions.GetSoundName(SoundDiv.BGM_MYPAGE), AudioClipLoader.Instance, 1f);
            Application.targetFrameRate = 60;
            UnityEngine.Debug.Log("Application.targetFrameRate: " + Application.targetFrameRate);
            // Clearing the stack and then pushing this scene makes this scene the root of back
            // navigation.
            BackButtonController.Instance.Clear();
            BackButtonController.Instance.Push("unity:" + SceneManager.GetActiveScene().name);
            _headerView = _headerViewHolder.GetView<HeaderView>();
            _headerView.SetBackButtonEnabled(false);
            // The footer's view replaces the inspector reference, so OnDestroy unsubscribes from
            // the same instance that was subscribed here.
            commonMenuManager = _footerViewHolder.GetView<CommonMenuManagerForAll>();
            commonMenuManager.onClick += OnClickMenu;
            _noticeMessageView = _uiNoticeMessageHolder.GetView<NoticeMessageManager>();
            campaignManager.onClick.AddListener(OnShowCampaign);
            commonMenuManager.Show(uiRoot);
            // OnStart waits for the request coroutine to finish, but the response itself is
            // processed through the listener registered in RequestUserIndex.
            yield return StartCoroutine(RequestUserIndex());

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            commonMenuManager.onClick -= OnClickMenu;
            campaignManager.onClick.RemoveListener(OnShowCampaign);
        }

        /// <summary>
        /// Builds a fresh, empty sequence and hides each panel directly. The caller plays the
        /// returned sequence.
        /// </summary>
        private Sequence MakeHideMotion()
        {
            _seq = DOTween.Sequence();
            _flickerView.Hide();
            _eventBanner.Hide();
            _subMenuView.Hide();
            _pilotGroupView.Hide();
            startBonusPanel.Hide();
            return _seq;
        }

        /// <summary>
        /// Passes increasing float arguments, from 0.05 to 0.7, to each panel's Show. The event
        /// banner gets none.
        /// </summary>
        private Sequence MakeShowMotion(float delay = 0f)
        {
            _seq = DOTween.Sequence();
            _eventBanner.Show();
            _subMenuView.Show(0.05f);
            _flickerView.Show(0.5f);
            _pilotGroupView.Show(0.6f);
            startBonusPanel.Show(0.7f);
            return _seq;
        }

        private void FixedUpdate()
        {
            Quaternion attitude = Input.gyro.attitude;
        }

        protected IEnumerator RequestUserIndex()
        {
            // The listener is registered before the request starts, so the response is always
            // delivered to OnUserIndexResponse.
            ApiManager.AddResponseListener<Evmelio.Api.User.Index>(OnUserIndexResponse);
            // The two codes listed here are exactly the ones that OnUserIndexResponseAsync
            // branches on: see-other for a redirect and login-bonus for the additive scene.
            Coroutine req = ApiManager.StartRequest<Evmelio.Api.User.Index>(null, null, true, true, false, true, new int[2]
            {
                ErrorManager.ERROR_CODE_SEE_OTHER,
                ErrorManager.ERROR_CODE_LOGIN_BONUS
            });
            yield return req;
        }

        protected void OnUserIndexResponse(ResponseBase response_)
        {
            // The listener callback is synchronous, so the multi-step handling runs as a coroutine
            // on this controller.
            StartCoroutine(OnUserIndexResponseAsync(response_));
        }

        protected IEnumerator OnUserIndexResponseAsync(ResponseBase response_)
        {
            // The listener is removed first, so a later Index response does not run this setup a
            // second time.
            ApiManager.RemoveResponseListener<Evmelio.Api.User.Index>(OnUserIndexResponse);
            // This is an as-cast, so a response of any other type yields null here.
            Evmelio.Api.User.Index user_index = response_ as Evmelio.Api.User.Index;
            string next_scene = user_index.next_scene;
            _headerView.UpdateView(user_index);
            commonMenuManager.UpdateView(user_index);
            _noticeMessageView.UpdateView(user_index);
            // A redirect happens only when the code is see-other and next_scene is non-empty. A
            // see-other code with an empty next_scene falls through and builds the home screen.
            if (user_index.error.error_code == ErrorManager.ERROR_CODE_SEE_OTHER && !string.IsNullOrEmpty(user_index.next_scene))
            {
                // The third argument is false only when the target is "unity:LoginBonusSpecial".
                LoadTargetControl.LoadTarget(next_scene, true, !next_scene.Equals("unity:LoginBonusSpecial"));
            }
            else
            {
                // Unit data is fetched and awaited before any panel is filled.
                if (DockResponseManager.needToGetUnitsData)
                {
                    yield return ApiManager.GetUnitIndex();
                }
                // Becomes true as soon as any officer has item_is_used above 0. For example, with
                // values 0, 2 and 1 the loop stops at the second officer.
                bool itemInUse = false;
                Evmelio.Api.Common.Officer[] array = user_index.officer;
                foreach (Evmelio.Api.Common.Officer officer in array)
                {
                    bool flag = officer.item_is_used > 0;
                    if (flag)
                    {
                        itemInUse = flag;
                        break;
                    }
                }
                newsManager.UpdateView(user_index);
                newsManager.SwapColors(user_index.news.Length > 0);
                _officerBar.SetData(user_index);
                _officerBar.SwapColors(itemInUse);
                pvpView.UpdateView(user_index);
                // The highlight is on only when league_point is exactly 3. A value of 2 or 4
                // leaves it off.
                pvpView.SwapColors(user_index.pvp_info.league_point == 3);
                // One counter supplies both the campaign badge and the event badge.
                EventBadgeCounter eventBadgeCounter = new EventBadgeCounter(user_index);
                campaignManager.UpdateView(user_index);
                campaignManager.SetBagdeCount(eventBadgeCounter.countCampaign);
                campaignManager.SwapColors(eventBadgeCounter.countCampaign > 0);
                _eventBanner.autoPlay = user_index.event_info.autoplay;
                _eventBanner.UpdateView(user_index.event_info.events);
                eventManager.SetBagdeCount(eventBadgeCounter.countEvent);
                // The flicker view is filled and awaited before the index-change listener is
                // added, so the pilot group only follows a flicker view that is ready.
                yield return _flickerView.UpdateViewAsync(user_index);
                _flickerView.AddEventListener(OnIndexChange);
                _pilotGroupView.UpdateView(user_index);
                bool isStartBonusAvailable = false;
                // If bonus_tutorial is present, the panel is driven by its six cleared flags and
                // UseNewStartBonusTutorial is set false. Otherwise, the start_bonus list drives it
                // and the flag is set true.
                if (user_index.bonus_tutorial != null)
                {
                    // The panel is activated if any one of the six steps is not yet cleared.
                    if (!user_index.bonus_tutorial.gacha_cleared || !user_index.bonus_tutorial.mission_cleared || !user_index.bonus_tutorial.param_cleared || !user_index.bonus_tutorial.dock_cleared || !user_index.bonus_tutorial.battle_cleared || !user_index.bonus_tutorial.login_cleared)
                    {
                        startBonusPanel.gameObject.SetActive(true);
                    }
                    // The start bonus button is pressed automatically only while gacha or mission
                    // is uncleared.
                    if (!user_index.bonus_tutorial.gacha_cleared || !user_index.bonus_tutorial.mission_cleared)
                    {
                        startBonusPanel.OnPressedStartBonusButton();
                    }
                    startBonusPanel.UseNewStartBonusTutorial = false;
                }
                else
                {
                    if (user_index.start_bonus != null)
                    {
                        isStartBonusAvailable = true;
                        bool bonusAvailable = false;
                        StartBonus[] startBonus2 = user_index.start_bonus;
                        foreach (StartBonus item in startBonus2)
                        {
                            // A reward counts as pending when is_cleard differs from
                            // is_send_present. For example, 1 and 0 give true, while 1 and 1 give
                            // false.
                            if (item.is_cleard != item.is_send_present)
                            {
                                bonusAvailable = true;
                                break;
                            }
                        }
                        startBonusPanel.CheckBonusActivement(bonusAvailable);
                        int id = 0;
                        string url = string.Empty;
                        int success = 0;
                        startBonus2 = user_index.start_bonus;
                        foreach (StartBonus item2 in startBonus2)
                        {
                            // The id is parsed from its string form, so a value whose text is not
                            // an integer throws a FormatException.
                            id = int.Parse(item2.start_bonus_id.ToString());
                            url = item2.url;
                            success = item2.is_cleard;
                            Evmelio.Tutorial.StartBonus.StartBonusPanel.StartBonus bonus = new Evmelio.Tutorial.StartBonus.StartBonusPanel.StartBonus(id, url, success);
                            // listStartBonus is static and outlives this scene. This method only
                            // appends to it.
                            Evmelio.Tutorial.StartBonus.StartBonusRetentionData.listStartBonus.Add(bonus);
                        }
                    }
                    // This is true whenever start_bonus is non-null, including an empty array.
                    if (isStartBonusAvailable)
                    {
                        startBonusPanel.gameObject.SetActive(true);
                        startBonusPanel.UseNewStartBonusTutorial = true;
                    }
                }
                if (user_index.error.error_code == ErrorManager.ERROR_CODE_LOGIN_BONUS)
                {
                    // The login bonus scene is loaded on top of this one, and it is awaited before
                    // the overlay is dismissed.
                    yield return SceneManager.LoadSceneAsync("LoginBonus", LoadSceneMode.Additive);
                }
                _isEnd = true;
                LoadingManager.Instance.Dismiss();
                // The notice messages appear only after the header animation signals completion.
                _headerView.onAnimationDone.AddListener(delegate
                {
                    _noticeMessageView.Show();
                });
                _headerView.Show();
                _eventBanner.Show();
                _subMenuView.Show(0.05f);
            }
        }

        private void OnClickMenu(CommonMenuManager.MenuType type)
        {
            UnityEngine.Debug.Log(string.Format("OnClickMenu {0}", type));
            // Killing an unfinished sequence keeps two show or hide runs from overlapping.
            if (_seq != null && !_seq.IsComplete())
            {
                _seq.Kill();
            }
            // Mission clicks leave the panels and the current state untouched.
            if (type == CommonMenuManager.MenuType.MISSION)
            {
                return;
            }
            // Every other menu type, including NONE sent by OnShowCampaign, hides the home panels.
            if (type != CommonMenuManager.MenuType.HOME)
            {
                _seq = MakeHideMotion();
            }
            else
            {
                // Returning home first closes any campaign or event view that is open, then shows
                // the panels.
                if (campaignManager.IsShow)
                {
                    campaignManager.Dissmiss();
                }
                if (eventManager.IsShow)
                {
                    eventManager.Dissmiss();
                }
                _seq = MakeShowMotion(0.25f);
            }
            _seq.Play();
        }

        protected void OnIndexChange(int oldIndex_, int newIndex)
        {
            // Keeps the pilot group's selection in step with the flicker view's page index.
            _pilotGroupView.ChangeIndex(oldIndex_, newIndex);
        }

        protected void OnShowCampaign(GameObject go_)
        {
            // Opening a campaign hides the home panels, just as a non-home menu click does.
            OnClickMenu(CommonMenuManager.MenuType.NONE);
        }

        [Obsolete]
        public void SwitchContents(CommonMenuManager.MenuType type)
        {
            // Uses Unity's overloaded null check, so a destroyed component also counts as missing.
            if (!(commonMenuManager == null))
            {
                commonMenuManager.SetContent(type);
                
                if (type != CommonMenuManager.MenuType.HOME)
                {
                    // Setting alpha to 0 hides the widgets while leaving their objects active.
                    _mobileSuit.alpha = 0;
                    myPageUiroot.alpha = 0;
                }
                else
                {
                    _mobileSuit.alpha = 1;
                    myPageUiroot.alpha = 1;
                    MakeShowMotion().Play();
                }
            }
        }

        [Obsolete]
        public void OnClickCampaign()
        {
        }

        [Obsolete]
        public void OnClickEvent()
        {
        }

        [Obsolete]
        public void OnClickChronicle()
        {
        }

        [Obsolete]
        public void OnClickTutorialNew()
        {
        }
    }
}
