/*
 * Controls state 50 of the dock screen, where a unit scroll view and a back button are resolved
 * from placeholders when Start runs. The scroll view is set to mock data, with no drag and drop,
 * and destroyClone switched on. The back button slides in from the left, and clicking it returns
 * the manager to STATE_010.
 */
using DG.Tweening;
using Evmelio.Common;
using Evmelio.Util;

namespace Evmelio.DockV2 {
    public class DockState050Controller : BaseStateViewController {
        [UnityEngine.SerializeField]
        protected UIPlaceHolder _phUnitScrollView;
        [UnityEngine.SerializeField]
        protected UIPlaceHolder _phBackButton;
        protected UnitScrollView _unitScrollView;
        protected UIButton _uiBackButton;

        protected override void Start() {
            _unitScrollView = _phUnitScrollView.GetView<UnitScrollView>();
            _uiBackButton = _phBackButton.GetWidgetContainer<UIButton>();
            _unitScrollView.useMockData = true;
            _unitScrollView.dragDropEnabled = false;
            _unitScrollView.destroyClone = true;
            EventDelegate.Add(_uiBackButton.onClick, OnBackButtonClicked);
            UnityEngine.Vector3 startPosition = _uiBackButton.transform.localPosition;
            // DOTween reads the tween's start value when the tween first updates, which comes
            // after the next line moves the button to x = -640. The button therefore slides from
            // -640 back to its original x over 0.4 seconds, eased with OutCubic and snapped to
            // whole units.
            _uiBackButton.transform.DOLocalMoveX(_uiBackButton.transform.localPosition.x, 0.4f, true).SetEase(Ease.OutCubic);
            startPosition.x = -640f;
            _uiBackButton.transform.localPosition = startPosition;
        }

        private void OnBackButtonClicked() {
            DockV2Manager.Instance.ChangeState(STATE.STATE_010);
        }

        protected override void OnEnable() {
            _state = 50;
            _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
        }
        protected override void OnStateEnter(int state_) {
            base.OnStateEnter(state_);
        }
        protected override void OnStateExit(int state_) {
            base.OnStateExit(state_);
        }
    }
}
