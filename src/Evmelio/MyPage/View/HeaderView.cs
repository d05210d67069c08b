/*
 * Top header bar that shows the player's profile stats from an Index model and slides into view.
 * UpdateView stores the model and writes every stat label. It then routes energy and experience
 * through the CurrentEnergy and CurrentExp setters, so the bar sliders are filled from the same
 * stored model. Show activates the object and eases it to its shown height, raising
 * onAnimationDone when done. The back button plays a sound before popping the back-button stack.
 */
using UnityEngine;
using Evmelio.Event;
using Evmelio.MyPage;
using DG.Tweening;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;
using System;
using Evmelio.View;

namespace Evmelio.MyPage.View
{
    public class HeaderView : BaseNGUIView
    {
        #region Serialized members
        [SerializeField]
        protected UISprite _uiFrame;
        [SerializeField]
        protected UISprite _uiRarity;
        [SerializeField]
        protected UILabel _uiLabel;
        [SerializeField]
        protected Action m_prevBackCB = null;
        [SerializeField]
        protected GameObject m_nowLoadingPrefab;
        [SerializeField]
        protected UIButton back_button;
        [SerializeField]
        protected UILabel name;
        [SerializeField]
        protected UILabel level;
        [SerializeField]
        protected UILabel energy;
        [SerializeField]
        protected UILabel energy_max;
        [SerializeField]
        protected UILabel attack_energy;
        [SerializeField]
        protected UILabel attack_energy_max;
        [SerializeField]
        protected UILabel defense_energy;
        [SerializeField]
        protected UILabel defense_energy_max;
        [SerializeField]
        protected UILabel exp;
        [SerializeField]
        protected UILabel next_level_exp;
        [SerializeField]
        protected UILabel friend;
        [SerializeField]
        protected UILabel friend_max;
        [SerializeField]
        protected UILabel yeen;
        [SerializeField]
        protected DegreeView degreeView;
        [SerializeField]
        protected NoticeMessageManager noticeMessage;
        [SerializeField]
        private UISlider _energyBarSlider;
        [SerializeField]
        private UISlider _expBarSlider;
        #endregion Serialized members

        #region Private members
        /// <summary>
        /// Local Y the header moves to in Show.
        /// </summary>
        private const float SHOW_POSITION_Y = 512.0f;
        private const float HIDE_POSITION_Y = 678.0f;
        #endregion Private members

        #region Public members
        public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();
        #endregion Public members

        #region Protected members
        /// <summary>
        /// Last model passed to UpdateView; the property getters and the slider math read from it,
        /// so they need UpdateView to have run with a valid Index first.
        /// </summary>
        protected Index _index;
        protected bool webViewMode;
        #endregion

        #region プロパティ
        /// <summary>
        /// 現在のエナジー
        /// </summary>
        public virtual int CurrentEnergy
        {
            get 
            {
                return _index.user.energy;
            }
            // The label shows value, but the bar's fill is the stored model's energy over
            // energy_max, e.g. 30 of 120 gives 0.25.
            set
            {
                energy.text = value.ToString();
            
                _energyBarSlider.value = (float)(_index.user.energy) / (float)(_index.user.energy_max);
            }
        }

        /// <summary>
        /// 現在の経験値
        /// </summary>
        public virtual int CurrentExp
        {
            // Same pattern as CurrentEnergy: label from value, slider from the model's exp over
            // next_level_exp, e.g. 50 of 200 gives 0.25.
            set
            {
                exp.text = value.ToString();
                _expBarSlider.value = (float)(_index.user.exp) / (float)(_index.user.next_level_exp);
            }
            get 
            {
                return _index.user.exp;
            }
        }

        /// <summary>
        /// 現在のパイロット攻撃エナジー
        /// </summary>
        public int CurrentAttackEnergy
        {
            // Only the label changes; attack energy has no bar and no getter.
            set
            {
                attack_energy.text = value.ToString();
            }
        }

        /// <summary>
        /// 現在のパイロット防御エナジー
        /// </summary>
        public int CurrentDefenseEnergy
        {
            set
            {
                defense_energy.text = value.ToString();
            }
        }
        #endregion プロパティ

        #region Public functions
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void UpdateView(object model_)
        {
            _index = model_ as Index;
            // A null model or one of another type leaves every label as it was.
            if(_index == null)
            {
                return;
            }

            GameUser gameUser = _index.user;

            name.text = gameUser.name;
            level.text = gameUser.level.ToString();
            energy.text = gameUser.energy.ToString();
            energy_max.text = gameUser.energy_max.ToString();
            attack_energy.text = gameUser.attack_energy.ToString();
            attack_energy_max.text = gameUser.attack_energy_max.ToString();
            defense_energy.text = gameUser.defense_energy.ToString();
            defense_energy_max.text = gameUser.defense_energy_max.ToString();
            exp.text = gameUser.exp.ToString();
            next_level_exp.text = gameUser.next_level_exp.ToString();
            friend.text = gameUser.friend.ToString();
            friend_max.text = gameUser.friend_max.ToString();
            yeen.text = gameUser.yeen.ToString();

            // Rewrites the energy and exp labels already set above, and is the step that refreshes
            // both sliders.
            CurrentEnergy = gameUser.energy;
            CurrentExp = gameUser.exp;
            degreeView.UpdateView(gameUser);
        }
        
        public void Show()
        {
            gameObject.SetActive(true);

            // The 0.4 s OutExpo move starts from wherever the header currently is; the callback
            // fires after it finishes and passes this GameObject to listeners.
            Sequence sequence = DOTween.Sequence()
                .Insert(0, transform.DOLocalMoveY(SHOW_POSITION_Y, 0.4f).SetEase(Ease.OutExpo))
                .AppendCallback(() =>
                {
                    onAnimationDone.Invoke(gameObject);
                })
                .Play();
        }

        /// <summary>
        /// Uses NGUI's button enabled state, so while false the button is shown disabled and does
        /// not respond to clicks.
        /// </summary>
        public void SetBackButtonEnabled(bool isEnabled_)
        {
            back_button.isEnabled = isEnabled_;
        }

        public void OnBackButtonClick()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            BackButtonController.Instance.Pop();
        }
        #endregion Public functions
    }
}
