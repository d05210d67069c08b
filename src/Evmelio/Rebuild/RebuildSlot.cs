/*
 * Shows one rebuild slot in the list. SetData picks a view prefab from the slot's status and
 * remaining time, wires the slot's button and chooses the step that button opens. A click stores
 * the slot's rebuild number in RebuildSceneManager and moves the manager to that step. When a
 * running rebuild's view reports completion, the slot swaps in a pending view and requests the
 * Index again 1.5 seconds later.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Evmelio.Common;
using Evmelio.View;
using Evmelio.Api;
using Evmelio.Api.Rebuild;
using Evmelio.Manager;
using Index = Evmelio.Api.Rebuild.Index;

namespace Evmelio.Rebuild
{
  public class RebuildSlot : MonoBehaviour {
		[SerializeField] protected RebuildSceneManager.STATE _targetState;
		[SerializeField] protected bool _reverse;
        [SerializeField] private UILabel TimeLeft;
        [SerializeField] private UIButton RebuildButton;
        private long _rebuildNo;

		/// <summary>
		/// Grows the slot horizontally from zero width to full size with a bouncing ease over
		/// animTime seconds.
		/// </summary>
		public void Activate(float animTime) {
			transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
			HOTween.To(transform, animTime, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutBounce));
		}

		public void OnClick() {
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
			RebuildSceneManager.SetRebuildNo(_rebuildNo);
			RebuildSceneManager.Instance.ChangeState(_targetState, _reverse);
		}

		public void SetData(int index_, Index data_) {
			var data = data_.rebuild[index_];

			int status = data.status;
			var rebuildState = (global::Evmelio.Rebuild.RebuildSceneManager.RebuildState)status;

            DateTime compDate;
            DateTime.TryParse(data.comp_date, out compDate);
            // Remaining time is the completion date minus the server time at the last Index
            // response, minus the seconds elapsed since then. Completion at 12:10:00, server time
            // 12:00:00 and 120 seconds elapsed leave 480 seconds.
            TimeSpan compTimeSpan = compDate.Subtract(RebuildSceneManager.GetServerTime());
            TimeSpan diffTimeSpan = compTimeSpan.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
            double leftTime = diffTimeSpan.TotalSeconds;

			// A Rebuilding slot whose time has run out, and any RebuildingWithItem slot, are shown
			// as finished.
			if ((rebuildState == RebuildSceneManager.RebuildState.Rebuilding && leftTime <= 0) ||
			    rebuildState == RebuildSceneManager.RebuildState.RebuildingWithItem) {
				rebuildState = RebuildSceneManager.RebuildState.RebuildFinished;
			}

			// リビルド不可の場合は前面に表示しない
			if (rebuildState == RebuildSceneManager.RebuildState.Rebuild && (data_.is_rebuild == false)) {
				rebuildState = RebuildSceneManager.RebuildState.RebuildDisabled;
			}

			// The view prefab is named after the final state; for example,
			// Prefabs/Rebuild/ViewRebuildFinished.
			GameObject goPrefab = (GameObject)Resources.Load(string.Format("Prefabs/Rebuild/View{0}", rebuildState));
			GameObject go = NGUITools.AddChild(this.gameObject, goPrefab);
			_rebuildNo = data.rebuild_no;
			var viewBase = go.GetComponent<BaseView>();

			if (viewBase != null) {
				viewBase.UpdateView(data);
				// Only running views get the completion callback, and the cast expects their
				// prefab to carry a ViewRebuilding.
				if (rebuildState == RebuildSceneManager.RebuildState.Rebuilding || rebuildState == RebuildSceneManager.RebuildState.RebuildingWithItem) {
					var viewRebuilding = viewBase as ViewRebuilding;
					viewRebuilding.OnRebuildComplete.AddListener(OnRebuildComplete);
				}

				switch(rebuildState) {
				case RebuildSceneManager.RebuildState.Rebuilding:
					_targetState = RebuildSceneManager.STATE.STATE_410;
					break;
				case RebuildSceneManager.RebuildState.RebuildingWithItem:
					_targetState = RebuildSceneManager.STATE.STATE_310;
					break;
				}
			}

			if(RebuildButton == null) {
				RebuildButton = GetComponentInChildren<UIButton>();
			}

			if(RebuildButton != null) {
				RebuildButton.enabled = true;
				// Clearing before adding keeps a single OnClick handler even if SetData runs again
				// on the same slot.
				RebuildButton.onClick.Clear();
				EventDelegate.Add(RebuildButton.onClick, OnClick);
			}

			// Disables the button of an unlock slot at index 2 or higher whose previous slot also
			// has status 9. At index 3 with slot 2 still locked, the button is off, while index 1
			// is never disabled by this check.
			if(rebuildState == RebuildSceneManager.RebuildState.RebuildUnlock && index_ - 1 > 0 && data_.rebuild[index_ - 1].status == 9) {
				if(RebuildButton != null) {
					RebuildButton.enabled = false;
				}
			}

			// The step the click opens comes from BindStateDic for the final displayed state.
			_targetState = RebuildSceneManager.BindStateDic[rebuildState];
		}

		/// <summary>
		/// Replaces the finished countdown view with the pending view and blocks clicks. After 1.5
		/// seconds it requests the Index again, and the registered Index listeners handle that
		/// response.
		/// </summary>
		private void OnRebuildComplete(ViewRebuilding view_) {
			Destroy(view_.gameObject);
			GameObject goPrefab = (GameObject)Resources.Load(string.Format("Prefabs/Rebuild/ViewRebuildPending"));
			NGUITools.AddChild(this.gameObject, goPrefab);

			if(RebuildButton != null) {
				RebuildButton.enabled = false;
			}

			Invoke("DoubleCheckData", 1.5f);
		}

		private void DoubleCheckData() {
			ApiManager.StartRequest<Index>();
		}
	}
}
