/*
 * Holds one PilotView per unit of the player's force and shows one pilot at a time, fading the
 * whole panel in and out. UpdateView rebuilds the child views from the Index model and reveals the
 * first one. ChangeIndex takes an old and new index in the shape of IndexChangeEvent, so it can be
 * wired to a FlickerView listener to follow the scrolled unit. Show and Hide animate the panel
 * alpha and raise onAnimationDone when finished.
 */
using UnityEngine;
using Evmelio.Event;
using Evmelio.MyPage;
using DG.Tweening;
using Evmelio.Api.Common;
using Evmelio.Api.User;

namespace Evmelio.MyPage.View
{
    public class PilotGroupView : Evmelio.View.BaseNGUIView
    {
        #region Serialized members
        [SerializeField]
        protected UIPanel _uiPanel;
        [SerializeField]
        protected GameObject _pfPilotView;
        [SerializeField]
        protected GameObject _goParent;
        #endregion Serialized members

        #region Public members
        public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();
        #endregion Public members

        #region Protected members
        protected PilotView[] _pilotViews;
        protected Sequence _showSequence;
        #endregion Protected members

        #region Public functions
        public override void UpdateView(object model_)
        {
            var index = model_ as Index;
            ForceInfo forceInfo = index.force_info;
            Unit[] units = forceInfo.units;
            int unitsLength = units.Length;
            // Views from a previous UpdateView are destroyed so repeated updates do not stack
            // duplicate pilots under the parent.
            if (_pilotViews != null)
            {
                for (int i = 0; i < _pilotViews.Length; i++)
                {
                    UnityEngine.Object.Destroy(_pilotViews[i].gameObject);
                }
            }
            _pilotViews = new PilotView[unitsLength];

            for(int i = 0; i < unitsLength; i++)
            {
                // Each view is parented under _goParent from the prefab; PilotView.UpdateView
                // leaves it faded out and offset, so nothing shows until SetVisible.
                GameObject newObj = NGUITools.AddChild(_goParent, _pfPilotView);
                PilotView view = newObj.GetComponent<PilotView>();
                view.UpdateView(units[i]);
                _pilotViews[i] = view;
            }

            if (unitsLength > 0)
            {
                _pilotViews[0].SetVisible(true);
            }
        }

        public void ChangeIndex(int oldIndex_, int newIndex_)
        {
            // Either index outside 0 to Length-1 makes the call do nothing, e.g. new index 3 with
            // three views.
            if(newIndex_ >= _pilotViews.Length || newIndex_ < 0)
            {
                return;
            }

            if(oldIndex_ >= _pilotViews.Length || oldIndex_ < 0)
            {
                return;
            }

            PilotView oldPilot = _pilotViews[oldIndex_];
            PilotView newPilot = _pilotViews[newIndex_];

            // Every view is told to hide, the new one included, before the new one is shown;
            // SetVisible kills that hide tween, so the show tween wins.
            for (int i = 0; i < _pilotViews.Length; i++)
            {
                _pilotViews[i].SetVisible(false);
            }

            newPilot.SetVisible(true);
        }

        public void Show(float delay_ = 0.0f)
        {
            _uiPanel.alpha = 0.0f;

            _showSequence = DOTween.Sequence()
                .Insert(0, DOTween.To(() =>
                {
                    return _uiPanel.alpha;
                }, (val) =>
                {
                    _uiPanel.alpha = val;
                }, 1.0f, 0.2f).SetEase(Ease.OutExpo))
                .AppendCallback(() =>
                {
                    onAnimationDone.Invoke(gameObject);
                })
                .SetDelay(delay_)
                .Play();
        }

        public void Hide(float delay_ = 0.0f)
        {
            // Stopping a running fade-in keeps two tweens from writing the alpha at once; the
            // fade-out then starts from fully opaque.
            if (_showSequence != null)
            {
                _showSequence.Kill();
                _showSequence = null;
            }
            _uiPanel.alpha = 1.0f;

            Sequence sequence = DOTween.Sequence()
                .Insert(0, DOTween.To(() =>
                {
                    return _uiPanel.alpha;
                }, (val) =>
                {
                    _uiPanel.alpha = val;
                }, 0.0f, 0.2f).SetEase(Ease.OutExpo))
                .AppendCallback(() =>
                {
                    onAnimationDone.Invoke(gameObject);
                })
                .SetDelay(delay_)
                .Play();
        }
        #endregion Public functions
    }
}
