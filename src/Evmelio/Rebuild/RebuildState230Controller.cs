/*
 * Shows the confirmation step of a rebuild. Once the state's enter animation finishes, it reads
 * the units and item chosen in earlier steps from this state's saved data and draws them along
 * with the dock number and the required time. RebuildStart then sends the selection to the server.
 * OnStateEnter registers OnAnimationFinished, which must run before RebuildStart because it is
 * what fills _selectedUnitList and _selectedItem. The Start response reaches OnResponse, which
 * unregisters itself and moves the scene to STATE_100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Rebuild;
using Evmelio.View;
using Evmelio.Manager;
using System;
using Evmelio.Api.Common;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
	public class RebuildState230Controller : BaseStateViewController
	{
		public const string KEY_SELECTED_UNITS	= "selectedUnits";
		public const string KEY_SELECTED_ITEM	= "selectedItem";

		/// <summary>
		/// Views are filled by position in selection order. There must be at least as many views as
		/// selected units, or the indexer in OnAnimationFinished goes out of range.
		/// </summary>
		[SerializeField] protected UnitIconDetailView[] _unitIconViews;
		[SerializeField] protected RebuildItemListObject _rebuildItemListObject;
		[SerializeField] protected UILabel _labelNoItemFound;
        [SerializeField] protected UILabel DockNumber;
        [SerializeField] protected UILabel _lbInfo;

		private List<Dictionary<string, long>> _userUnitIdList = new List<Dictionary<string, long>>();
		private List<Dictionary<string, long>> _materialItemList = new List<Dictionary<string, long>>();
		private long _rebuildNo;
		private System.Collections.ArrayList _selectedUnitList;
		private Api.Rebuild.Item _selectedItem;

        public void RebuildStart()
		{
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                                     SingletonMonoBehaviour<AudioClipLoader>.Instance);

			int rebuildNo = RebuildSceneManager.GetNextUnlockNo();
			List<Dictionary<string, long>> pUserUnitIdList = new List<Dictionary<string, long>>();
			List<Dictionary<string, long>> pMaterialItemList = new List<Dictionary<string, long>>();

			// Needs _selectedUnitList, which only OnAnimationFinished sets. Each entry becomes its
			// own one-key dictionary, so units 12 and 34 are sent as [{unit_id:12},{unit_id:34}].
			// Entries are parsed from their string form, so each must be numeric.
			foreach(object obj in this._selectedUnitList)
			{
				long userUnitId = long.Parse(obj.ToString());
				pUserUnitIdList.Add(new Dictionary<string, long>(){{"unit_id", long.Parse(userUnitId.ToString())}});
			}
			// With no item chosen, material_items is still sent, as an empty list.
			if(this._selectedItem != null)
			{
				pMaterialItemList.Add(new Dictionary<string, long>(){{"item_id", this._selectedItem.item_id}});
			}

			// ステート保持データクリア（初回選択内容は保持しない）
			RebuildSceneManager.ClearStateData (this._state);

			// 次のステート用ステート保持データクリア（2回目以降の選択内容は保持しない）
			RebuildSceneManager.ClearStateData(RebuildSceneManager.STATE.STATE_210);
			RebuildSceneManager.ClearStateData(RebuildSceneManager.STATE.STATE_220);

			// サーバーサーバー通信処理

			Dictionary<string,object> postData = new Dictionary<string, object>();
			postData.Add ("rebuild_no", RebuildSceneManager.GetSelectedBuildNo());
			postData.Add( "material_units", pUserUnitIdList);
			postData.Add( "material_items", pMaterialItemList);

			// イベント登録
			Evmelio.Manager.ApiManager.AddResponseListener<Api.Rebuild.Start>( OnResponse );
			
			// The listener is added before the request starts, so the response already has a
			// handler when it arrives.
			Evmelio.Manager.ApiManager.StartRequest<Api.Rebuild.Start>( postData );

			SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
		}

		override protected void OnStateEnter(RebuildSceneManager.STATE state_)
		{
			long buildNo = RebuildSceneManager.GetSelectedBuildNo();
			// The label is built by prefixing the text "DOCK-0", so dock 3 shows DOCK-03 and dock
			// 12 shows DOCK-012.
			DockNumber.text = "DOCK-0" + buildNo.ToString();
			Debug.Log ("OnStateEnter: " + state_);
			RebuildSceneManager.AddAnimationFinishListener(this._state, this.OnAnimationFinished);
			// The item panel stays hidden until OnAnimationFinished knows whether an item was
			// chosen.
			this._rebuildItemListObject.gameObject.SetActive(false);
		}

		override protected void OnStateExit(RebuildSceneManager.STATE state_)
		{
			Debug.Log ("OnStateExit: " + state_);
			RebuildSceneManager.RemoveAnimationFinishListener(this._state, this.OnAnimationFinished);
		}

		protected void OnAnimationFinished()
		{
			var rebuildIndex = ApiManager.GetResponse<Api.Rebuild.Index>();
			long buildNo = RebuildSceneManager.GetSelectedBuildNo();
			object selectedUnits = RebuildSceneManager.GetStateData (this._state, KEY_SELECTED_UNITS);
			// The as cast gives null both when nothing was stored and when the stored value is
			// another type; in either case the no-item label is shown.
			this._selectedItem = RebuildSceneManager.GetStateData (this._state, KEY_SELECTED_ITEM) as Api.Rebuild.Item;

			if(this._selectedItem != null)
			{
				this._rebuildItemListObject.gameObject.SetActive(true);
				this._rebuildItemListObject.SetValue(this._selectedItem);
			}
			else
			{
				this._labelNoItemFound.gameObject.SetActive(true);
			}

			if(selectedUnits != null)
			{
				this._selectedUnitList = selectedUnits as System.Collections.ArrayList;
				int index = 0;
				foreach (object obj in this._selectedUnitList)
				{
					long userUnitId = long.Parse(obj.ToString());
					var userUnit = RebuildSceneManager.GetUserUnitByUserUnitId(userUnitId);
					this._unitIconViews[index++].UpdateView(userUnit);
				}
			}

            int rebuild_time = 0;
			// The rebuild array is indexed by dock number minus one, so dock 1 reads element 0. If
			// rebuild_time is not an integer string, TryParse leaves 0.
			int.TryParse (rebuildIndex.rebuild [buildNo - 1].rebuild_time, out rebuild_time);
			TimeSpan t = TimeSpan.FromSeconds(rebuild_time);
            // Worked example: 3725 seconds gives t.Hours 1, t.Minutes 2 and t.Seconds 5, shown as
            // 01h:02m:05s.
            _lbInfo.text = string.Format("所要時間：{0:D2}h:{1:D2}m:{2:D2}s", t.Hours, t.Minutes, t.Seconds);
			_lbInfo.gameObject.SetActive(true);
		}
		
		// コールバック
		protected void OnResponse (ResponseBase response_)
		{
			// 通信コールバック開放
			ApiManager.RemoveResponseListener<Api.Rebuild.Start>( OnResponse );
			
			// Whatever the response holds, the handler goes on to STATE_100.
			Api.Rebuild.Start response = response_ as Api.Rebuild.Start;

			// 通信完了なので先に進める
			SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_100);
		}
	}
}
