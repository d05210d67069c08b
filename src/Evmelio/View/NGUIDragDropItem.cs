/*
 * Extends NGUI's drag-drop item with a forced drag triggered by jitter, a clone that shows the
 * same unit as the original, and optional destruction of the clone on release. OnDrag sets a force
 * flag when the horizontal delta changes by more than 10 between events, which lets a
 * press-and-hold restriction start before its delay has passed. With cloneOnDrag, OnDragStart
 * copies the GameObject under the same parent, places the copy at the touch, refreshes its
 * NGUIUnitIconView and hands the touch to it. On release without cloning, the item is reparented
 * into the container found under the drop, or else back to its previous parent.
 */
using NorviVel;
using DG.Tweening;
using Evmelio.Api.Common;
using UnityEngine;

namespace Evmelio.View {
	public class NGUIDragDropItem : UIDragDropItem {

        /// <summary>
        /// Set once a drag move has been applied; NGUIUnitIconView.OnDrop reads it to tell a moved
        /// original from one that was never dragged.
        /// </summary>
        [HideInInspector]
        public bool dragged = false;

        /// <summary>
        /// Written through NGUIUnitIconView.destroyClone and read only on release when cloneOnDrag
        /// is on.
        /// </summary>
        [HideInInspector]
        public bool destroyClone = false;

        private GameObject _clone;

        // ドラッグ中判定
        private bool _forceDrag = false;

        // 最後のdelta
        private Vector2 _lastDelta = Vector2.zero;

		void OnPress (bool isPressed)
		{
			// The press time feeds the press-and-hold check in OnDragStart; both press and release
			// clear the forced-drag state.
			if (isPressed) mPressTime = RealTime.time;

            // ドラッグ状態解除
            _lastDelta = Vector2.zero;
            _forceDrag = false;
        }

		void OnDrag (Vector2 delta_)
		{
            // For example, a previous x delta of 2 followed by 15 differs by 13, so the drag is
            // forced and OnDragStart is tried again; its own mTouchID guard decides whether a drag
            // actually begins.
            if(Mathf.Abs(_lastDelta.x - delta_.x) > 10f) {
                // ドラッグ中判定
                _forceDrag = true;
                OnDragStart();
            }
            _lastDelta = delta_;

            // Moves apply only while the touch that owns the drag is the current one.
            if (!enabled || mTouchID != UICamera.currentTouchID) return;
			OnDragDropMove((Vector3)delta_ * mRoot.pixelSizeAdjustment);
            dragged = true;
        }



		protected override void OnDragStart ()
		{
			// int.MinValue means no touch owns this item, so a drag already in progress is not
			// started again.
			if (!enabled || mTouchID != int.MinValue) return;

			if (restriction != Restriction.None)
			{
				if (restriction == Restriction.Horizontal)
				{
					var delta = UICamera.currentTouch.totalDelta;
					if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
				}
				else if (restriction == Restriction.Vertical)
				{
					var delta = UICamera.currentTouch.totalDelta;
					if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) return;
				}
				else if (restriction == Restriction.PressAndHold)
				{
					// The forced flag lets fast horizontal jitter bypass the hold delay.
					if (mPressTime + pressAndHoldDelay > RealTime.time && !_forceDrag) return;
				}
			}

			if (cloneOnDrag)
			{
				// クローン配置
				_clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
				// クローン座標修正
				_clone.transform.localPosition = NGUIMath.ScreenToParentPixels(UICamera.currentTouch.pos, _clone.transform);
                _clone.transform.localRotation = transform.localRotation;	// 回転を修正する
                _clone.transform.localScale = transform.localScale;			// スケールを修正する
                
                // クローンの表示内容変更（selected状態を除く）
                NGUIUnitIconView iconTemplate = GetComponent<NGUIUnitIconView>();
                NGUIUnitIconView icon = _clone.GetComponent<NGUIUnitIconView>();
                // Marks the copy as a clone so that NGUIUnitIconView.OnDrop can tell it apart,
                // then shows the original's unit on it.
                icon.isClone = true;
                icon.UpdateView(iconTemplate.userUnitData);
                
                // クローンのボタン色修正
                UIButtonColor buttonColor = _clone.GetComponent<UIButtonColor>();
                if(buttonColor != null) {
                    // デフォルト色取得用のstateは正常に動作しない
                    buttonColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
                }
                
				// Later drag events go to the clone. Start is called directly so the clone's setup
				// runs before OnDragDropStart.
				UICamera.currentTouch.dragged = _clone;
				var item = _clone.GetComponent<NGUIDragDropItem>();
				item.Start();
				item.OnDragDropStart();

				// 移動するアイテムはボタンDownアニメーションをキャンセル
				var template = GetComponent<NGUIUnitIconView>();
				// Stops every coroutine on the original icon, including its long-press timer and
				// any pending view update.
				template.StopAllCoroutines();
			}
			else
			{
				OnDragDropStart();
			}
		}

		protected override void OnDragDropRelease (GameObject surface)
		{
			if (!cloneOnDrag)
			{
				// Giving up ownership of the touch allows the next press to start a drag.
				mTouchID = int.MinValue;

                if (mButton != null) {
                    mButton.isEnabled = true;
                } else if (mCollider != null) {
                    mCollider.enabled = true;
                }

				// ドロップコンテナの検索
				var container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

				// コンテナが見つかれば親に設定しなおす
                if (container)
				{
					// z is reset to 0 so the dropped item sits on the container's plane.
					mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
					Vector3 pos = mTrans.localPosition;
					pos.z = 0f;
					mTrans.localPosition = pos;
				}
				// ドロップされたら何かしら不都合な状態だったので初期位置へ戻す
				else mTrans.parent = mParent;

				// コンテナの（可能性がある）親を取得しなおす
				mParent = mTrans.parent;
				// The grid and table are looked up again from the new parent so that the correct
				// layout repositions.
				mGrid = NGUITools.FindInParents<UIGrid>(mParent);
				mTable = NGUITools.FindInParents<UITable>(mParent);

				if (mDragScrollView != null) mDragScrollView.enabled = true;

				NGUITools.MarkParentAsChanged(gameObject);

				if (mTable != null) mTable.repositionNow = true;
				if (mGrid != null) mGrid.repositionNow = true;
			}
            else if(destroyClone) {
                // Only cloned drags reach this point, and only when destroyClone is set.
                NGUITools.Destroy(gameObject);
            }
		}
	}
}
