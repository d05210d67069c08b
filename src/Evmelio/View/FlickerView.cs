/*
 * Horizontally scrolling strip of unit images that tracks which unit is centered and reports
 * changes. UpdateView, or UpdateViewAsync when a caller needs to wait, counts the units and runs
 * LoadBegin. LoadBegin creates one grid cell per unit and loads a PNG texture or an animated GIF
 * into it, then reveals all cells together. FixedUpdate turns the scroll view's X offset into a
 * cell index, raises the old and new index to listeners added with AddEventListener and toggles
 * the arrow sprites. Show and Hide fade the widget alpha and raise onAnimationDone.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;
using Evmelio.Event;
using Evmelio.MyPage;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;
using OldMoatGames;

namespace Evmelio.View
{
     public class FlickerView : BaseNGUIView
    {
        #region Constant members
        /// <summary>
        /// Filled with the unit id, e.g. id 7 gives Image/card/home/home_7.png; animated units use
        /// the .bytes variant below.
        /// </summary>
        private const string PATH_MS = "Image/card/home/home_{0}.png";
        private const string PATH_MS_GIF = "Image/card/home/home_{0}.bytes";
        #endregion Constant members

        #region Serialized members
        [SerializeField]
        protected GameObject _pfTexture;
        [SerializeField]
        protected UIScrollView _uiScrollView;
        [SerializeField]
        protected UIGrid _uiGrid;
        [SerializeField]
        protected UISprite _uiArrowLeft;
        [SerializeField]
        protected UISprite _uiArrowRight;
        #endregion Serialized members

        #region Public members
        public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();
        #endregion Public members

        #region Private members
        /// <summary>
        /// Cell index last reported; starts at 0, matching the first unit.
        /// </summary>
        protected int _currentIndex;
        /// <summary>
        /// Grid spacing captured in OnStart; FixedUpdate divides by it, so it must be set before
        /// scrolling is tracked.
        /// </summary>
        protected float _gridCellWidth;
        protected int _maxUnitCount;
        protected IndexChangeEvent _onIndexChange = new IndexChangeEvent();
        protected Sequence _showSequence;
        #endregion Private members

        #region Public functions
        public void AddEventListener(UnityAction<int, int> action_)
        {
            _onIndexChange.AddListener(action_);
        }

        public void RemoveEventListener(UnityAction<int, int> action_)
        {
            _onIndexChange.RemoveListener(action_);
        }
        
        #endregion Public functions

        #region Protected functions
        protected override void OnStart()
        {
            _gridCellWidth = _uiGrid.cellWidth;
        }

        public override void UpdateView(object model_)
        {
            var index = model_ as Index;
            ForceInfo forceInfo = index.force_info;
            Unit[] units = forceInfo.units;
            // Only the right arrow is turned on here; the left arrow's state is left to
            // FixedUpdate.
            _maxUnitCount = units.Length;
            if(_maxUnitCount > 0)
            {
                _uiArrowRight.gameObject.SetActive(true);
            }

			StartCoroutine(LoadBegin(units));
        }
        /// <summary>
        /// Same setup as UpdateView, but yields until every unit has loaded, so a calling coroutine
        /// can wait for the strip to be ready.
        /// </summary>
        public IEnumerator UpdateViewAsync(object model_)
        {
            var index = model_ as Index;
            ForceInfo forceInfo = index.force_info;
            Unit[] units = forceInfo.units;
            _maxUnitCount = units.Length;
            if (_maxUnitCount > 0)
            {
                _uiArrowRight.gameObject.SetActive(true);
            }

            yield return StartCoroutine(LoadBegin(units));
        }
		#region Coroutine
        IEnumerator LoadBegin(Unit[] units_) {
			var goList = new List<GameObject>();
			// Units load one after another, each yield waiting for the previous image; cells stay
			// inactive meanwhile so none appears half-loaded.
			for (int i=0; i<units_.Length; ++i) {
				GameObject go = NGUITools.AddChild(_uiGrid.gameObject, _pfTexture);
				UITexture uiTex = go.GetComponent<UITexture>();
				go.SetActive(false);
				// A nonzero is_animation_2d selects the GIF path; zero selects the static texture.
				if (units_[i].is_animation_2d != 0) {
                    yield return StartCoroutine(LoadGif(units_[i].unit_id.ToString(), uiTex));
				} else {
                    yield return StartCoroutine(LoadTexture(units_[i].unit_id.ToString(), uiTex));
                }
				goList.Add(go);
			}
			// Once every load has finished, all cells are activated at once and the grid is
			// repositioned so its layout covers the now-active cells.
			for (int i=0; i<goList.Count; ++i) {
				goList[i].gameObject.SetActive(true);
			}
			_uiGrid.Reposition ();
		}
		#endregion

        #region Texture
        private IEnumerator LoadTexture(string unitId_, UITexture targetTexture_)
        {
            while(!Caching.ready){
                yield return null;
            }
            string assetPath = string.Format(PATH_MS,unitId_);

            // MakePixelPerfect resizes the widget to the loaded texture's native size.
            yield return AssetManager.LoadCacheOrDownLoadObject(assetPath, AssetManager.AssetBundleNameToVersion(assetPath), typeof(UnityEngine.Texture), (obj_,info_)=>
            {
                targetTexture_.mainTexture = obj_ as UnityEngine.Texture;
                targetTexture_.MakePixelPerfect();
            }
            );

        }
        #endregion Texture

        #region Gif
        private IEnumerator LoadGif(string unitId_,UITexture targetTexture_)
        {
            while(!Caching.ready){
                yield return null;
            }
            string assetPath = string.Format(PATH_MS_GIF, unitId_);

            yield return AssetManager.LoadCacheOrDownLoadObject(assetPath, AssetManager.AssetBundleNameToVersion(assetPath), typeof(UnityEngine.TextAsset), (obj_,info_)=>
            {
				// The prefab's AnimatedGifPlayer receives the raw bytes as its File, then is
				// enabled and initialised to play on this texture.
				AnimatedGifPlayer player = targetTexture_.GetComponent<AnimatedGifPlayer>();
                player.File = obj_ as UnityEngine.TextAsset;
				player.enabled = true;
				player.Init();
                targetTexture_.MakePixelPerfect();
            }
            );
        }
        #endregion Gif

        private void FixedUpdate()
        {
            Vector3 position = _uiScrollView.transform.localPosition;
            // Rounds the distance scrolled over the cell width, e.g. width 600 and x -1250 gives
            // 1250/600 ≈ 2.08, so index 2.
            int index = Mathf.RoundToInt(Mathf.Abs(position.x) / _gridCellWidth);
            // Nonnegative X, resting on or dragged past the first cell, changes nothing; small
            // negative offsets still round to index 0, e.g. -100 over 600.
            if (position.x >= 0)
            {
            }
            else if (index != _currentIndex)
            {
                UnityEngine.Debug.Log("OnIndexChange: " + _currentIndex + " -> " + index);
                // Listeners get the old index before _currentIndex is updated to the new one.
                _onIndexChange.Invoke(_currentIndex, index);
                _currentIndex = index;

                // Both arrows are reset to shown, then the ends hide one: index 0 hides the left
                // and the last index hides the right, e.g. index 4 of 5 units.
                _uiArrowLeft.gameObject.SetActive(true);
                _uiArrowRight.gameObject.SetActive(true);
                if (index == 0)
                {
                    _uiArrowLeft.gameObject.SetActive(false);
                    if (_maxUnitCount > 0)
                    {
                        _uiArrowRight.gameObject.SetActive(true);
                    }
                }
                else if (index >= _maxUnitCount - 1)
                {
                    _uiArrowRight.gameObject.SetActive(false);
                }
            }
        }
        
        public void Show(float delay_ = 0.0f)
        {
            _uiWidget.alpha = 0.0f;

            _showSequence = DOTween.Sequence()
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
            // Stops an unfinished fade-in so Hide's fade-out from full alpha is the only tween on
            // alpha.
            if (_showSequence != null)
            {
                _showSequence.Kill();
                _showSequence = null;
            }
            _uiWidget.alpha = 1.0f;

            Sequence sequence = DOTween.Sequence()
                .Insert(0, DOTween.To(() =>
                {
                    return _uiWidget.alpha;
                }, (val) =>
                {
                    _uiWidget.alpha = val;
                }, 0.0f, 0.2f).SetEase(Ease.OutExpo))
                .AppendCallback(() =>
                {
                    onAnimationDone.Invoke(gameObject);
                })
                .SetDelay(delay_)
                .Play();
        }
        #endregion Protected functions
    }
}
