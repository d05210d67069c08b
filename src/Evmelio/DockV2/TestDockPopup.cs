/*
 * Test harness for the unit scroll view. Start takes the view from the placeholder, switches it to
 * mock data, cloned-item destruction and vertical movement, then registers a handler for eleven
 * interaction events. Each handler logs the unit_id of the icon involved.
 */
using UnityEngine;
using Evmelio.View;
using Evmelio.Util;
using MiniJSON;
using System.Linq;
using UnityEngine.Events;
using Evmelio.Event.UnitScrollView;

namespace Evmelio.DockV2
{
    public class TestDockPopup : MonoBehaviour
    {
        [SerializeField]
        protected UIPlaceHolder _uiPlaceHolder;
        protected UnitScrollView _unitScrollView;

        // Use this for initialization
        void Start()
        {
            // The placeholder must already hold a UnitScrollView by the time Start runs, since
            // every later call goes through it.
            _unitScrollView = _uiPlaceHolder.GetView<UnitScrollView>();
            _unitScrollView.useMockData = true;
            _unitScrollView.destroyClone = true;
            _unitScrollView.movement = UIScrollView.Movement.Vertical;

            this._unitScrollView.AddEventListener(UnitScrollViewEventState.LongPress, this.OnLongPressItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Press, this.OnPressItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Release, this.OnReleaseItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Select, this.OnSelectItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Deselect, this.OnDeselectItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.DragOver, this.OnDragOverItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.DragOut, this.OnDragOutItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Tap, this.OnTapItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.DoubleTap, this.OnDoubleTapItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.DragStart, this.OnDragStartItem);
            this._unitScrollView.AddEventListener(UnitScrollViewEventState.Drop, this.OnDropItem);
        }

        private void OnLongPressItem(NGUIUnitIconView view_)
        {
            // Long press is logged through LogError, unlike the other events, which use Debug.Log.
            Debug.LogError("OnLongPressItem: view_: " + view_.userUnitData.unit_id);
        }

        private void OnPressItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnPressItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnReleaseItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnRelease: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnSelectItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnSelectItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnDeselectItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDeselectItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnDragOverItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDragOverItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnDragOutItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDragOutItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnTapItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnTapItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnDoubleTapItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDoubleTapItem: unit_: " + view_.userUnitData.unit_id);
        }

        private void OnDragStartItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDragStartItem: " + view_.userUnitData.unit_id);

            // Also logs the name of the object being dragged by the current touch, which
            // UICamera.currentTouch supplies during the drag.
            GameObject go = UICamera.currentTouch.dragged;
            Debug.Log("go: " + go.name);
        }

        private void OnDropItem(NGUIUnitIconView view_)
        {
            Debug.Log("OnDropItem: " + view_.userUnitData.unit_id);
        }
    }
}
