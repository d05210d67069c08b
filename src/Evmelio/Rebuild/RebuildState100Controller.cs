/*
 * Shows the rebuild title step. On Start it requests the rebuild Index, and on each response it
 * rebuilds the grid with one RebuildSlot per rebuild entry, then lays the grid out a moment later.
 * It stops listening for Index responses when its step is exited or the object is destroyed.
 */
using UnityEngine;
using System;
using Evmelio.Manager;
using Evmelio.Api.Rebuild;
using Index = Evmelio.Api.Rebuild.Index;
using Evmelio.Api.Common;

namespace Evmelio.Rebuild
{
	/// <summary>
    /// RebuildState 100: Rebuild Title Controller
    /// </summary>
	public class RebuildState100Controller : BaseStateViewController {

		#region FIELD
		private const string TEXT_TITLE_OUT_OF_DATE = "リビルド準備期間";
		private const string FORMAT_DATE = "yyyy/MM/dd";
		private const string FORMAT_DATE_END = "yyyy/MM/dd HH:mm";

		[SerializeField] protected UILabel _lbTitle;
		[SerializeField] protected UILabel _lbValidDate;
		[SerializeField] protected Vector3 _padding;

		[SerializeField] protected GameObject _prefab;
		[SerializeField] protected UIGrid _gridTable;

		private RebuildSlot[] _slots;
		#endregion
		#region MONO BEHAVIOUR

		private void Start() {
			ApiManager.AddResponseListener<Evmelio.Api.Rebuild.Index>(OnReponse);
			ApiManager.StartRequest<Evmelio.Api.Rebuild.Index>();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			ApiManager.RemoveResponseListener<Evmelio.Api.Rebuild.Index>(OnReponse);
		}
		#endregion
		#region CALLBACK
		/// <summary>
		/// 画面描画指示API結果受け取り処理
		/// </summary>
		protected void OnReponse(ResponseBase response_) {
			// Dismisses the loading overlay that ChangeState shows on entering STATE_100.
			LoadingManager.Instance.ForceDismiss();

			var response = response_ as Index;
			// The slot array is sized by max_rebuild_no, so a response with more rebuild entries
			// than that throws IndexOutOfRangeException in the loop below.
			_slots = new RebuildSlot[response.max_rebuild_no];
			int slotIndex = 0;
			float wForB = 0;

			// The grid stays hidden while the old children, which are only destroyed at frame end,
			// exist alongside the new slots; Reposition shows it and lays it out 0.05 seconds
			// later.
			_gridTable.gameObject.SetActive(false);

			foreach (Transform child_ in _gridTable.transform)
			{
			 	Destroy(child_.gameObject);
			}


			_lbValidDate.gameObject.SetActive(true);
			if (response.is_rebuild) {
				DateTime start_date = new DateTime();
				DateTime end_date = new DateTime();
				DateTime.TryParse(response.start_date, out start_date);
				DateTime.TryParse(response.end_date, out end_date);
			}

			foreach (Evmelio.Api.Rebuild.Rebuild rebuild in response.rebuild) {
				GameObject _goPrefab = NGUITools.AddChild(_gridTable.gameObject, _prefab);
				RebuildSlot _slot = _goPrefab.GetComponent<RebuildSlot>();
				// Each slot gets the whole response plus its index, because it reads the previous
				// entry's status for the unlock check.
				_slot.SetData(slotIndex, response);
				_slots[slotIndex++] = _slot;
			}

			Invoke("Reposition", 0.05f);
		}

		private void Reposition() {
			_gridTable.gameObject.SetActive(true);
			_gridTable.Reposition();
		}
		#endregion
		#region STATE CALLBACK
		protected override void OnStateEnter(RebuildSceneManager.STATE state_) {
			Debug.Log("OnStateEnter: " + state_);
		}

		/// <summary>
		/// Because the listener is removed here, later Index responses, such as a slot's repeated
		/// request, no longer rebuild this grid once the title step is left.
		/// </summary>
		protected override void OnStateExit(RebuildSceneManager.STATE state_) {
			Debug.Log("OnStateExit: " + state_);
			ApiManager.RemoveResponseListener<Evmelio.Api.Rebuild.Index>(OnReponse);
		}
		#endregion
	}
}
