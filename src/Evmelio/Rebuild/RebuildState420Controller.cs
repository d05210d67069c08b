/*
 * Lists the player's items for a dock that has not started rebuilding, or shows the remaining time
 * for one that has. OnStateEnter reads where Back should lead, defaulting to STATE_410, and
 * registers OnAnimationFinished. That method reads the cached Index response: statuses 1 and 2
 * start the one-second countdown, while status 0 hides the time area and builds the item grid.
 * Each row's button either selects the item and opens STATE_430, or, for the item already picked
 * in STATE_210, removes it and goes back.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Api.Rebuild;
using System;
using Evmelio.Manager;
using Evmelio.Api.Common;
using System.Collections.Generic;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
	public class RebuildState420Controller : BaseStateViewController
	{
		public const string KEY_TARGET_BACK_STATE = "targetBackState";
		[SerializeField] private UIGrid GridItemList;
		[SerializeField] private GameObject PrefabItem;
		[SerializeField] private UILabel LabelDuration;
		[SerializeField] private DateTime TimeRebuildDate;
		[SerializeField] private GameObject GameObjectRootDetails;
		[SerializeField] private GameObject GameObjectTimeDuration;
		[SerializeField] private UISprite SpriteBlueBorder;
		[SerializeField] private UIScrollBar ScrollBar;
		
		/// <summary>
		/// Where Back and the remove path lead. It is set on each OnStateEnter from this state's
		/// saved data.
		/// </summary>
		private RebuildSceneManager.STATE _targetBackState;
		private const string INVOKE_UPDATE_REST_TIME	= "UpdateTime";
		private const string	FORMAT						= "0000-00-00 00:00:00";
		private TimeSpan _timeRest;
		private DateTime _timeComplete;
		private TimeSpan _serverTimeSpan;
	
		private TimeSpan _difSpan;
		private double _currentTotalSeconds;
		
		private void UpdateTime()
		{
			string format			= "{0:D2} : {1:D2} : {2:D2}";
			this._difSpan = this._timeRest.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
			this._currentTotalSeconds = this._difSpan.TotalSeconds;
	
			if(0.0 <= this._currentTotalSeconds)
			{
				this.LabelDuration.text = string.Format(format, Mathf.RoundToInt((float)Math.Floor(this._difSpan.TotalHours)), this._difSpan.Minutes, this._difSpan.Seconds);
			}
			else
			{
				this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
				this.LabelDuration.text = "00 : 00 : 00";

			}
		}
		
		private System.Collections.IEnumerator EnumReposition()
		{
			// The grid is laid out 0.05 s after FillList starts this coroutine, so all rows are
			// parented before Reposition runs, rather than in the same frame.
			yield return new WaitForSeconds(0.05f);
			this.GridItemList.Reposition();
            yield return null;
		}
		
		public void FillList(Api.Rebuild.Item[] inventory_item)
		{
			if(inventory_item == null)
			{
				Debug.LogError("時短アイテム list null。");
				return;
			}
			
			// The item already chosen in STATE_210 is read from that state's saved data. A row
			// whose item_id matches it is built in selected form and given the remove action.
			Api.Rebuild.Item selectedItem = RebuildSceneManager.GetStateData(RebuildSceneManager.STATE.STATE_210, "selectedItem") as Api.Rebuild.Item;

			for(int idx = 0; idx < inventory_item.Length; ++idx)
			{
				// Zero-count items get no row. If every count is zero, the grid is empty but is
				// still shown.
				if(inventory_item[idx].item_count == 0)
				   continue;
               bool alreadySelected = selectedItem != null && selectedItem.item_id == inventory_item [idx].item_id;
				RebuildItemListObject list		=  (Instantiate(this.PrefabItem) as GameObject).GetComponent<RebuildItemListObject>();
                // The icon name is the item id padded to four digits, so id 7 becomes "0007". The
                // text is the item name and explanation on two lines.
                list.SetValue(inventory_item[idx].item_id.ToString("D4"), string.Format("{0}\n{1}", inventory_item[idx].item_name, inventory_item[idx].explain), inventory_item[idx].item_count, alreadySelected);
				// Assigning transform.parent keeps the world scale, so the local scale is reset to
				// one to take the grid's scale.
				list.transform.parent	= this.GridItemList.transform;
				list.transform.localScale = Vector3.one;
				list.item				= inventory_item[idx];
                if (!alreadySelected)
                {
				// The row's own handler is added before the navigation delegate, so OnItemSelected
				// runs before the state changes to STATE_430.
				EventDelegate.Add(list.GetComponentInChildren<UIButton>().onClick, list.OnItemSelected);
				EventDelegate.Add(list.GetComponentInChildren<UIButton>().onClick, delegate() {
                        Dictionary<string, object> stateData = RebuildSceneManager.GetStateData(this._state);
                        // A targetNextState stored for this state is passed on to STATE_430.
                        // STATE_430's way back is always set to STATE_420.
                        if (stateData.ContainsKey("targetNextState"))
                        {
                            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, "targetNextState", (RebuildSceneManager.STATE)stateData["targetNextState"]);
                    }
					RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, KEY_TARGET_BACK_STATE, RebuildSceneManager.STATE.STATE_420);
					SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_430);
				});
			}
                else
                {
                    // For the item already chosen, the button runs OnItemRemoved and then returns
                    // to _targetBackState instead of opening STATE_430.
                    EventDelegate.Add(list.GetComponentInChildren<UIButton>().onClick, list.OnItemRemoved);
                    EventDelegate.Add(list.GetComponentInChildren<UIButton>().onClick, delegate ()
                    {
                        SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(this._targetBackState);
                    });
                }
            }
			
			this.GameObjectRootDetails.SetActive(true);
			base.StartCoroutine(this.EnumReposition());
		}

		public void OnClickCancel()
		{
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                                     SingletonMonoBehaviour<AudioClipLoader>.Instance);

            // Cancel and Back share one route; only cancel plays the button sound.
            OnBackButtonClick(null);
		}
		
		public void OnAnimationFinished()
		{
			var rebuildIndex 			    = ApiManager.GetResponse<Api.Rebuild.Index> ();
            long buildNo                    = RebuildSceneManager.GetSelectedBuildNo()-1;
            Api.Rebuild.Rebuild rebuild     = rebuildIndex.rebuild.Length == 0 || buildNo >= rebuildIndex.rebuild.Length ? null : rebuildIndex.rebuild[buildNo];
			Api.Rebuild.Item[] inventory_item				= rebuildIndex.items;
			Api.Rebuild.ShortenItem[] shorten_item 			= rebuildIndex.shorten_item;
			// Without a rebuild entry for this dock, nothing is drawn: no countdown and no list.
			if(rebuild == null)
				return;
			if(rebuild.status == 1 || rebuild.status == 2)
			{
				int rebuildNo			= rebuild.rebuild_no;
				DateTime serverTime		= RebuildSceneManager.GetServerTime();
				this._serverTimeSpan	= RebuildSceneManager.GetServerTimeSpan();

				DateTime.TryParse(rebuild.comp_date, out this._timeComplete);
				this._timeRest			= this._timeComplete.Subtract(serverTime);
				// REST 時間表示中
				this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
				this.InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0.0f, 1.0f);
				this.LabelDuration.gameObject.SetActive(true);
			}

			Dictionary<string, object> stateData = RebuildSceneManager.GetStateData(this._state);

			// Status 0 takes neither countdown branch, so the time area is hidden and the item
			// grid is built.
			if(rebuild.status == 0)
			{
				GameObjectTimeDuration.SetActive(false);
			}

			if(rebuild.status == 0)
			{
				FillList(inventory_item);
			}
			Debug.Log ("gp: " + rebuildIndex.gp);
		}

		override protected void Awake()
		{
			base.Awake();
			
			var rebuildIndex 			    = ApiManager.GetResponse<Api.Rebuild.Index> ();
            long buildNo                    = RebuildSceneManager.GetSelectedBuildNo()-1;
            Api.Rebuild.Rebuild rebuild     = rebuildIndex.rebuild.Length == 0 || buildNo >= rebuildIndex.rebuild.Length ? null : rebuildIndex.rebuild[buildNo];
			if(rebuild != null && rebuild.status == 0)
			{
				// For status 0, the border's bottom anchor is set to relative 0.5 with an absolute
				// offset of -93. It is then reset and updated so the new anchor applies at once.
				this.SpriteBlueBorder.bottomAnchor.Set(0.5f, -93f);
				this.SpriteBlueBorder.ResetAnchors();
				this.SpriteBlueBorder.UpdateAnchors();
			}
		}

		override protected void OnStateEnter(RebuildSceneManager.STATE state_)
		{
			Dictionary<string, object> stateData = RebuildSceneManager.GetStateData(this._state);
			this._targetBackState	= RebuildSceneManager.STATE.STATE_410;
			if(stateData.ContainsKey(KEY_TARGET_BACK_STATE))
			{
				// The stored value must be a RebuildSceneManager.STATE, or the cast throws. When
				// the key is absent, STATE_410 stays.
				this._targetBackState = (RebuildSceneManager.STATE)stateData[KEY_TARGET_BACK_STATE];
			}
			RebuildSceneManager.AddAnimationFinishListener(this._state, this.OnAnimationFinished);
		}
		
		override protected void OnStateExit(RebuildSceneManager.STATE state_)
		{
			RebuildSceneManager.RemoveAnimationFinishListener(this._state, this.OnAnimationFinished);
			this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
			RebuildSceneManager.ClearStateData (this._state);
			Debug.Log ("OnStateExit: " + state_);
		}
		
		public void OnBackButtonClick(GameObject go_)
		{
			SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(this._targetBackState);
		}
	}
}
