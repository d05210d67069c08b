/*
 * Displays one pilot's card image and slides it in or out from the right. UpdateView resets the
 * widget to transparent at the hidden offset. It deactivates the view when the unit has no pilot
 * (pilot_id 0) and otherwise starts loading the pilot texture. SetVisible then animates position
 * and alpha together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Event;
using Evmelio.MyPage;
using DG.Tweening;
using Evmelio.Api.Common;
using Evmelio.Api.User;

namespace Evmelio.MyPage.View
{
    public class PilotView : Evmelio.View.BaseNGUIView
    {
        #region Constant members
        /// <summary>
        /// Hidden views rest 263 units to the right of their shown X of 0.
        /// </summary>
        private const float POSITION_X_HIDE = 263.0f;
        private const float POSITION_X_SHOW = 0.0f;
        /// <summary>
        /// Filled with the pilot id, e.g. id 12 gives Image/card/gasha/gasha_12.png.
        /// </summary>
        private const string PATH_PILOT = "Image/card/gasha/gasha_{0}.png";
        #endregion Constant members
        #region Serialized members
        [SerializeField]
        protected UITexture _uiTexture;
        [SerializeField]
        protected GameObject _background;
        #endregion Serialized members

        #region Private members
        private Unit _unit;
        private Sequence _sequence;
        #endregion Private members

        #region Public functions
        public override void UpdateView(object model_)
        {
            _unit = model_ as Unit;

            _uiWidget.alpha = 0.0f;
            _uiWidget.transform.localPosition = Vector3.right * POSITION_X_HIDE;

            if (_unit.pilot_id == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _uiWidget.alpha = 0.0f;
                // The object must be active before StartCoroutine, since Unity cannot start a
                // coroutine on an inactive GameObject.
                gameObject.SetActive(true);
                StartCoroutine(LoadTexture(_unit.pilot_id.ToString(), _uiTexture));
            }
        }
        private IEnumerator LoadTexture(string unitId_, UITexture targetTexture_)
        {
            // Waits frame by frame until Unity's cache system is ready before asking AssetManager
            // for the asset.
            while (!Caching.ready)
            {
                yield return null;
            }
            string assetPath = string.Format(PATH_PILOT, unitId_);
            // The texture is assigned in the callback once AssetManager delivers it, while this
            // coroutine yields on the returned load.
            yield return AssetManager.LoadCacheOrDownLoadObject(assetPath, AssetManager.AssetBundleNameToVersion(assetPath), typeof(UnityEngine.Texture), (obj_, info_) =>
            {
                targetTexture_.mainTexture = obj_ as UnityEngine.Texture;
            }
            );

        }

        public void SetVisible(bool isVisible_)
        {
            // Killing the previous tween first makes a quick show after a hide, or the reverse,
            // start from the current position and alpha instead of both tweens running.
            if (_sequence != null && _sequence.IsActive())
            {
                _sequence.Kill();
            }
            // A unit without a pilot always takes the hide branch and never becomes visible;
            // showing takes 0.4 s and hiding 0.3 s, with move and fade starting together.
            if(isVisible_ && _unit.pilot_id != 0)
            {
                _sequence = DOTween.Sequence()
                    .Insert(0, _uiWidget.transform.DOLocalMoveX(POSITION_X_SHOW, 0.4f).SetEase(Ease.OutCubic))
                    .Insert(0, DOTween.To(() =>
                    {
                        return _uiWidget.alpha;
                    }, (val) =>
                    {
                        _uiWidget.alpha = val;
                    }, 1.0f, 0.4f).SetEase(Ease.OutCubic))
                    .Play();
            }
            else
            {
                _sequence = DOTween.Sequence()
                    .Insert(0, _uiWidget.transform.DOLocalMoveX(POSITION_X_HIDE, 0.3f).SetEase(Ease.OutCubic))
                    .Insert(0, DOTween.To(() =>
                    {
                        return _uiWidget.alpha;
                    }, (val) =>
                    {
                        _uiWidget.alpha = val;
                    }, 0.0f, 0.3f).SetEase(Ease.OutCubic))
                    .Play();
            }
        }
        #endregion Public functions
    }
}
