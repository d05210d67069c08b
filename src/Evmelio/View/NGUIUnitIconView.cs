/*
 * Shows one unit as an NGUI icon and turns NGUI input messages into per-state
 * UnitIconViewClickEvent callbacks. UpdateView stores the unit, rewinds a fade-in tween and starts
 * a coroutine that waits for the end of the frame, requests the unit texture and fills the labels
 * and sprites; the fade plays when the load callback fires. A static _current guard makes every
 * handler return at once while any icon's handler is still running, so a listener that triggers
 * input on another icon cannot re-enter. A press starts a long-press timer that a drag or the next
 * press cancels, and OnDrop uses the clone and dragged flags to decide whether a drop counts.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Evmelio.Api.Common;
using Evmelio.Event;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.View {
    public class NGUIUnitIconView : BaseNGUIView {
        /// <summary>
        /// Formatted with unit_id and SUFFIX; for example, unit_id 123 gives
        /// "card/mypage/mypage_123.png".
        /// </summary>
        public const string ASSET_URL = "card/mypage/mypage_{0}{1}";
        public const string SUFFIX = ".png";
        
        // views
        protected Dictionary<UnitIconViewClickEventState, UnitIconViewClickEvent> _eventDic;
        [SerializeField] protected UILabel          _uiLabel;
        [SerializeField] protected UILabel          _uiAttackValueLabel;
        [SerializeField] protected UITexture        _uiTexture;
        [SerializeField] protected UISprite         _uiRarity;
        [SerializeField] protected Util.UIPlaceHolder _phUnitIconType;
        [SerializeField] protected GameObject       _goSelectBtn;
        [SerializeField] protected NGUIDragDropItem _uiDragDropItem;
       
        
        // cache values
        Api.Common.Unit                         _userUnit;
        bool                                    _dataChanged;
        /// <summary>
        /// Indexed directly by the unit's ms_type, so only values 0 to 7 are valid and any other
        /// value throws.
        /// </summary>
        private static readonly string[] _Types = new string[] {
            "",
            "",
            "srt",
            "mid",
            "lng",
            "fgt",
            "oth",
            "ma",
        };
        /// <summary>
        /// Indexed by rarityGroupId, valid from 0 to 7; both 0 and 1 give "n".
        /// </summary>
        private static readonly string[] _Rarities = new string[] {
            "n",
            "n",
            "np",
            "r",
            "rp",
            "sr",
            "srp",
            "ur",
        };
        
        /// <summary>
        /// The running UpdateViewAsync. New data stops it, so a pending update that has not yet
        /// issued its load request is dropped.
        /// </summary>
        Coroutine _co;
        /// <summary>
        /// Built once with auto-kill off so that it can be rewound and replayed for each new unit.
        /// </summary>
        Sequence _seq;
        
        /// <summary>
        /// 長押しでドラッグを開始するまでの時間
        /// </summary>
        [SerializeField]
        protected float _pressAndHoldDelay = 0.5f;

        /// <summary>
        /// Static, so it is shared by every icon and blocks handlers across all of them.
        /// </summary>
        protected static NGUIUnitIconView _current = null;
        
        [SerializeField]
        protected UISprite _uiType;

        /// <summary>
        /// Set to true by NGUIDragDropItem on the copies it creates.
        /// </summary>
        public bool isClone {
            get { return _isClone; }
            set { _isClone = value; }
        }
        
        public Api.Common.Unit userUnitData {
            get { return _userUnit; }
        }



        //=============================================
        // for NGUIDragDropItem
        [HideInInspector]
        public bool dragDropEnabled {
            // Write-only; forwards the value to the drag item.
            set {
                _uiDragDropItem.enabled = value;
            }
        }

        [HideInInspector]
        public bool destroyClone {
            set {
                _uiDragDropItem.destroyClone = value;
            }
        }
        // for NGUIDragDropItem
        //=============================================

        
        //============================
        // Hold用
        Coroutine _longPressCoroutine;
        /// <summary>
        /// Seconds before LongPress fires; this is separate from the drag item's hold delay.
        /// </summary>
        float _longPressDelay = 2f;

        bool _isClone;
        //============================
        //============================


        protected void Awake() {
            // Every enum value gets an event here, so the handlers can index the dictionary
            // without checking for the key.
            _eventDic = new Dictionary<UnitIconViewClickEventState, UnitIconViewClickEvent>();
            foreach (UnitIconViewClickEventState _t in System.Enum.GetValues (typeof(UnitIconViewClickEventState))) {
                _eventDic.Add(_t, new UnitIconViewClickEvent());
            }
            
            _uiDragDropItem.pressAndHoldDelay = _pressAndHoldDelay;
        }

        protected void Start() {
            // Falls back to the placeholder's sprite when none is assigned.
            if(_uiType == null) {
                // 互換のため
                _uiType = _phUnitIconType.GetWidget<UISprite>();
            }
            
            // The icon starts invisible; the fade-in raises its alpha.
            _uiWidget.alpha = 0;
            
            EnsureSequence();
            
        }

        /// <summary>
        /// Builds the 0.4 second OutExpo fade of the widget alpha to 1, only once. Both Start and
        /// UpdateView call this because UpdateView may run before Start.
        /// </summary>
        private void EnsureSequence() {
            if(_seq != null) {
                return;
            }
            _seq = DOTween.Sequence();
            _seq.Insert(0, DOTween.To(() => _uiWidget.alpha, (val) => _uiWidget.alpha = val, 1.0f, 0.4f)
                    .SetEase(Ease.OutExpo)).OnComplete(OnDOTweenComplete).SetAutoKill(false);
        }


        /// <summary>
        /// Stops a pending long press and removes every listener.
        /// </summary>
        protected override void OnDestroy() {
            if(_longPressCoroutine != null) {
                StopCoroutine(_longPressCoroutine);
            }
            foreach(var _item in _eventDic) {
                _item.Value.RemoveAllListeners();
            }
            _eventDic.Clear();
        }

        /// <summary>
        /// Only stores the unit and shows or hides the object; unlike UpdateView, it does not
        /// redraw.
        /// </summary>
        public void SetData(Api.Common.Unit unit_) {
            if(object.ReferenceEquals(_userUnit, unit_)) {
                _dataChanged = false;
                return;
            } else {
                _userUnit = unit_;
                gameObject.SetActive(_userUnit == null ? false : true);
                _dataChanged = true;
            }

        }
        /// <summary>
        /// Unit要請
        /// </summary>
        /// <param name="model_"></param>
        public override void UpdateView(object model_) {
            // Passing the same unit object again skips the redraw, even if that object's fields
            // have changed.
            if(object.ReferenceEquals(_userUnit, model_)) {
                _dataChanged = false;
                return;
            }
            _dataChanged = true;
            // A model that is not a Unit becomes null and hides the object.
            _userUnit = model_ as Unit;
            this.gameObject.SetActive(_userUnit == null ? false : true);
            if(_co != null) {
                StopCoroutine(_co);
            }
            
            EnsureSequence();
            // Restart followed by Pause rewinds the fade without playing it, and the alpha stays 0
            // until a load completes.
            _seq.Restart(true, -1);
            _seq.Pause();
            _uiWidget.alpha = 0;
            
            
            _co = StartCoroutine(UpdateViewAsync());
        }

        public IEnumerator UpdateViewAsync() {
            // Because each UpdateView stops the previous coroutine, several calls in one frame
            // lead to a single load for the last unit.
            yield return new WaitForEndOfFrame();
            // init texture
            _uiTexture.mainTexture = null;
            if(_userUnit == null) {
                // keep init texture
            }
            else {
                // reference for bundle
                string _url = string.Format(NGUIUnitIconView.ASSET_URL, _userUnit.unit_id, NGUIUnitIconView.SUFFIX);
                AssetManager.LoadCacheOrDownLoadObject (
                    _url, AssetManager.AssetBundleNameToVersion(_url), typeof(Texture),
                    (obj, info) => {
                        if (obj != null) {
                            Texture _tex = obj as Texture;
                            if (_tex != null) {
                                _uiTexture.mainTexture = _tex;
                            }
                        }
                        // The fade plays on every callback, even when no texture came back, so the
                        // icon can appear without an image.
                        this.OnLoadDone();
                    }, null, "Image");

            }
            // The labels are filled right after the load is requested, without waiting for it to
            // finish.
            this.UpdateValues();
            yield return null;

        }

        void OnLoadDone() {
            _seq.Play();
        }
        
        void UpdateValues() {
            _uiLabel.gameObject.isStatic = false;
            _uiType.gameObject.isStatic = false;
            _uiRarity.gameObject.isStatic = false;
            _uiAttackValueLabel.gameObject.isStatic = false;
            
            _uiLabel.text = _userUnit.unit_id.ToString();
            // For example, ms_type 3 gives "ico_type_mid" and rarityGroupId 4 gives
            // "ico_rearity_rp".
            _uiType.spriteName = string.Format("{0}_{1}", "ico_type", _Types[_userUnit.ms_type]);
            _uiRarity.spriteName = string.Format("{0}_{1}", "ico_rearity", _Rarities[_userUnit.rarityGroupId]);
            _uiAttackValueLabel.text = string.Format("{0}", _userUnit.attack);
            
            _uiLabel.gameObject.isStatic = true;
            _uiType.gameObject.isStatic = true;
            _uiRarity.gameObject.isStatic = true;
            _uiAttackValueLabel.gameObject.isStatic = true;
        }
        
        /// <summary>
        /// イベントハンドラー
        /// </summary>
        /// <param name="state_">State_.</param>
        /// <param name="action_">Action_.</param>
        public void AddEventListener(UnitIconViewClickEventState state_, UnityAction<NGUIUnitIconView> action_ ){
            if(!_eventDic.ContainsKey(state_)) {
                _eventDic[state_] = new UnitIconViewClickEvent();
            }
            _eventDic[state_].AddListener(action_);
        }

        public void RemoveEventListener(UnitIconViewClickEventState state_, UnityAction<NGUIUnitIconView> action_) {
            if(_eventDic.ContainsKey(state_)) {
                _eventDic[state_].RemoveListener(action_);
            }
        }

        #region NGUIのイベントハンドラー


        /// <summary>
        /// Each press or release cancels any pending long-press timer; a press fires Press and
        /// starts a new timer, and a release fires Release.
        /// </summary>
        void OnPress(bool pressed) {
            
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            
            if(_longPressCoroutine != null) {
                StopCoroutine(_longPressCoroutine);
            }
            
            if(pressed) {
                _eventDic[UnitIconViewClickEventState.Press].Invoke(this);
                _longPressCoroutine = StartCoroutine(WaitForLongPress());
            }
            else
            {
                _eventDic[UnitIconViewClickEventState.Release].Invoke(this);
            }

            _current = null;
        }

        void OnSelect(bool selected) {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            if(selected) {
                _eventDic[UnitIconViewClickEventState.Select].Invoke(this);
            }else {
                _eventDic[UnitIconViewClickEventState.Deselect].Invoke(this);
            }

            _current = null;
        }
        
        void OnClick() {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            _eventDic[UnitIconViewClickEventState.Tap].Invoke(this);
            _current = null;
        }

        void OnDoubleClick() {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            _eventDic[UnitIconViewClickEventState.DoubleTap].Invoke(this);
            _current = null;
        }

        void OnDragOver(GameObject go_) {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            _eventDic[UnitIconViewClickEventState.DragOver].Invoke(this);
            _current = null;
        }


        void OnDragOut(GameObject go) {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            _eventDic[UnitIconViewClickEventState.DragOut].Invoke(this);
            _current = null;
        }

        void OnDragStart() {
            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;
            _eventDic[UnitIconViewClickEventState.DragStart].Invoke(this);
            _current = null;
        }

        /// <summary>
        /// Any drag move cancels the long-press timer, so LongPress fires only for a hold without
        /// movement.
        /// </summary>
        void OnDrag(Vector2 delta_) {

            // ドラッグが始まったのでタイマー削除
            if(_longPressCoroutine != null) {
                StopCoroutine(_longPressCoroutine);
            }
        }

        void OnDrop(GameObject go_) {

            // 別のボタンで良いなら
            if (_current != null) {
                return;
            }
            _current = this;

            // go_ is the dropped object, and its icon, not this one, is passed to the Drop
            // listeners.
            var unit = go_.GetComponent<NGUIUnitIconView>();
            NGUIDragDropItem item = go_.GetComponent<NGUIDragDropItem>();

            if(unit != null && unit.userUnitData != null) {
                if(item != null) {

                    // cloneOnDrag: Cloneにも対応してるけどデフォルトOnって感じ
                    // item.draggedがtrueならそのゲームオブジェクトがドロップされている
					if(!item.cloneOnDrag && !unit.isClone && item.dragged) {
						// 自分のアイコンを親にしてそこにゲームオブジェクトを追加する
                        _eventDic[UnitIconViewClickEventState.Drop].Invoke(unit);
                    }
                    else if(item.cloneOnDrag && unit.isClone) {
                        // クローンなら自身と他のアイツらを交換
						_eventDic[UnitIconViewClickEventState.Drop].Invoke(unit);
                    }
                }
            }

			Debug.Log("go_: " + go_.name);
            
            _current = null;
        }
        #endregion

        /// <summary>
        /// Fires LongPress after _longPressDelay seconds unless a press or drag stops it first.
        /// </summary>
        private IEnumerator WaitForLongPress() {
            yield return new WaitForSeconds(_longPressDelay);
            _eventDic[UnitIconViewClickEventState.LongPress].Invoke(this);
        }
        
        /// <summary>
        /// Pauses rather than kills the sequence so it can be restarted for the next unit.
        /// </summary>
        private void OnDOTweenComplete() {
            _seq.Pause();
        }
    }
}
