/*
 * Drives a start-bonus entry button and a fading panel. The press handler records a preference
 * flag and opens either a Unity target or a web-view sheet, depending on UseNewStartBonusTutorial.
 * The same flag decides whether bonus clear state is looked up at all. Bonus lookups scan the
 * shared StartBonusRetentionData.listStartBonus, matching each entry's numeric ID against the cast
 * STARTBONUS_TYPES value. Show and Hide fade _uiWidget alpha with DOTween and raise
 * onAnimationDone with this object when each fade ends.
 */
using System.Collections.Generic;
using Evmelio.Event;
using UnityEngine;
using DG.Tweening;

namespace Evmelio.Tutorial.StartBonus
{
    public class StartBonusPanel : MonoBehaviour
    {
        /// <summary>
        /// When false, every bonus counts as cleared and the button opens the web-view sheet
        /// instead of the Unity scene.
        /// </summary>
        public bool UseNewStartBonusTutorial = false;
        [SerializeField]
        private UIWidget _uiWidget;
        [SerializeField]
        private GameObject newTab;
        [SerializeField]
        private UISprite bonusCharSprite;
        /// <summary>
        /// Kept so Hide can stop a fade-in that is still running.
        /// </summary>
        private Sequence _showSequence;

        public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();

        /// <summary>
        /// One bonus record; is_cleared starts at 0, and only the value 1 counts as cleared.
        /// </summary>
        public class StartBonus
        {
            int start_bonus_id;
            string url = string.Empty;
            int is_cleared = new int();

            public StartBonus(int id, string url, int is_cleared)
            {
                start_bonus_id = id;
                this.url = url;
                this.is_cleared = is_cleared;
                Debug.Log(string.Format("id {0} url {1} is_cleared {2}", id, url, is_cleared));
            }

            public int ID
            {
                get { return start_bonus_id; }
            }

            public string URL
            {
                get { return url; }
            }

            public bool IsCleared()
            {
                return is_cleared == 1;
            }

            /// <summary>
            /// Marks the record cleared in memory only; nothing is sent or saved here.
            /// </summary>
            public void ClearAction()
            {
                is_cleared = 1;
            }
        }

        public void OnPressedStartBonusButton()
        {
            // Stored in PlayerPrefs, so the flag persists across sessions.
            PlayerPrefs.SetInt("push_start_button", 1);
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            if(UseNewStartBonusTutorial)
            {
                LoadTargetControl.LoadTarget("unity:StartBonus_ugui");
                newTab.SetActive(false);
            }
            else
            {
                LoadTargetControl.LoadTarget("webview:/bonus_tutorial/sheet/index/1/");
            }
        }

        /// <summary>
        /// With the new tutorial this is true only when an entry with this ID exists, is cleared
        /// and has a non-empty URL. An unknown ID gives false, and the first matching entry
        /// decides.
        /// </summary>
        public bool IsBonusCleared(STARTBONUS_TYPES _type)
        {
            if(!UseNewStartBonusTutorial)
            {
                return true;
            }
            else
            {
                int ID = (int)_type;
                List<StartBonus> listBonus = StartBonusRetentionData.listStartBonus;

                for (int i = 0; i < listBonus.Count; i++)
                {
                    if (ID == listBonus[i].ID)
                    {
                        return listBonus[i].IsCleared() && !string.IsNullOrEmpty(listBonus[i].URL);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Falls back to the home scene target when no entry matches, so callers always get a
        /// target string.
        /// </summary>
        public string GetBonusURL(STARTBONUS_TYPES _type)
        {
            int ID = (int)_type;
            List<StartBonus> listBonus = StartBonusRetentionData.listStartBonus;

            for (int i = 0; i < listBonus.Count; i++)
            {
                if (ID == listBonus[i].ID)
                {
                    return listBonus[i].URL;
                }
            }
            return "unity:HomeScene";
        }

        public void CheckBonusActivement(bool isActivement)
        {
            if (isActivement)
            {
                bonusCharSprite.spriteName = "iconbeginner_clear";
            }
            else
            {
                bonusCharSprite.spriteName = "iconbeginner_sien";
            }
        }

        /// <summary>
        /// Alpha is set to 0 first, so the fade starts from invisible even if the widget was
        /// already shown. With delay_ 0.5 the 0.2 s fade runs from 0.5 s to 0.7 s, and then
        /// onAnimationDone fires.
        /// </summary>
        public void Show(float delay_ = 0)
        {
            _uiWidget.alpha = 0.0f;
            _showSequence = DOTween.Sequence();
            _showSequence.Insert(0.0f, DOTween.To(() => _uiWidget.alpha, (val) =>
            {
                _uiWidget.alpha = val;
            }, 1.0f, 0.2f).SetEase(Ease.OutExpo)).AppendCallback(() =>
            {
                onAnimationDone.Invoke(this.gameObject);
            }).SetDelay(delay_).Play();
        }

        public void Hide(float delay_ = 0)
        {
            // Killing the show sequence stops it from pushing alpha back up. It also keeps the
            // show's completion callback from firing after the hide has begun.
            if (_showSequence != null)
            {
                _showSequence.Kill();
                _showSequence = null;
            }
            _uiWidget.alpha = 1.0f;
            var seq = DOTween.Sequence();
            seq.Insert(0.0f, DOTween.To(() => _uiWidget.alpha, (val) =>
            {
                _uiWidget.alpha = val;
            }, 0.0f, 0.2f).SetEase(Ease.OutExpo)).AppendCallback(() =>
            {
                onAnimationDone.Invoke(this.gameObject);
            }).SetDelay(delay_).Play();
        }
    }
}
