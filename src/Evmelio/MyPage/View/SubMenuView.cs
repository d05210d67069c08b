/*
 * Side sub-menu that slides and fades in from the right and fades out, with no model data of its
 * own. Show and Hide each raise onAnimationDone when their tween finishes. Hide stops an
 * unfinished Show so the two do not fight over alpha.
 */
using UnityEngine;
using DG.Tweening;
using Evmelio.Event;
using Evmelio.MyPage;

namespace Evmelio.MyPage.View
{
    public class SubMenuView : Evmelio.View.BaseNGUIView
    {
        #region Private members
        private const float SHOW_POSITION_X = 0.0f;
        private const float HIDE_POSITION_X = 30.0f;
        /// <summary>
        /// Kept so Hide can kill a Show that is still running.
        /// </summary>
        private Sequence _showSequence;
        #endregion Private members

        #region Public members
        public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();
        #endregion Public members

        #region Protected functions
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion Protected functions

        #region Public functions
        /// <summary>
        /// Nothing to bind; this view has no data-driven content.
        /// </summary>
        public override void UpdateView(object model_)
        {

        }

        public void Show(float delay_ = 0.0f)
        {
            // Snaps to 30 units right of the shown X and to full transparency, so every Show
            // starts from the same pose whatever state the view was in.
            Vector3 position = transform.localPosition;
            position.x = HIDE_POSITION_X;
            transform.localPosition = position;

            _uiWidget.alpha = 0.0f;

            _showSequence = DOTween.Sequence()
                .Insert(0, transform.DOLocalMoveX(SHOW_POSITION_X, 0.2f).SetEase(Ease.OutExpo))
                .Insert(0, DOTween.To(() =>
                {
                    return _uiWidget.alpha;
                }, (val) =>
                {
                    _uiWidget.alpha = val;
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
            if (_showSequence != null)
            {
                _showSequence.Kill();
                _showSequence = null;
            }
            _uiWidget.alpha = 1.0f;

            // Only alpha animates, over 0.15 s; the X position stays where Show put it.
            Sequence sequence = DOTween.Sequence()
                .Insert(0, DOTween.To(() =>
                {
                    return _uiWidget.alpha;
                }, (val) =>
                {
                    _uiWidget.alpha = val;
                }, 0.0f, 0.15f).SetEase(Ease.OutExpo))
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
