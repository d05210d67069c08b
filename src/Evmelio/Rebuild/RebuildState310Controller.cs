/*
 * Shows the remaining time of a dock's running rebuild together with the first time-shortening
 * item offered by the server. OnStateEnter registers OnReponse and requests a fresh Index. The
 * response fills the item icon and text, and for status 1 or 2 it starts a one-second UpdateTime
 * loop that counts down to the completion date. OnStateExit unregisters the listener, stops the
 * loop and clears this state's saved data; cancel goes back to STATE_100.
 */
using UnityEngine;
using Evmelio.Api.Rebuild;
using System;
using Evmelio.Manager;
using Evmelio.Api.Common;
using System.Collections.Generic;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
	public class RebuildState310Controller : BaseStateViewController
	{
		[SerializeField] private UILabel LabelDuration;
		[SerializeField] private UISprite TextureItemIcon;
		[SerializeField] private UILabel LabelItemDescription;
		[SerializeField] private DateTime TimeRebuildDate;
		[SerializeField] private GameObject GameObjectRootDetails;
		
		Dictionary<string, object> DictionaryStateData;
		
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
			// Remaining time is the gap measured when the response arrived, minus the span
			// RebuildSceneManager reports as elapsed. The countdown therefore follows that
			// manager's clock rather than counting its own ticks.
			this._difSpan = this._timeRest.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
			this._currentTotalSeconds = this._difSpan.TotalSeconds;
	
			// Hours are floored total hours, so 27 h 5 min 3 s shows "27 : 05 : 03" instead of
			// wrapping at a day.
			if(0.0 <= this._currentTotalSeconds)
			{
				/* 残りの再生成時間 */
				this.LabelDuration.text = string.Format(format, Mathf.RoundToInt((float)Math.Floor(this._difSpan.TotalHours)), this._difSpan.Minutes, this._difSpan.Seconds);
			}
			else
			{
				// Once the time has run out, the loop stops itself and the label stays at zero.
				this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
				this.LabelDuration.text = "00 : 00 : 00";

			}
		}

		private string GetSpriteName(long itemID)
		{
			// Ids 1 and 8 share one sprite, 2 and 9 another, and 100 and 101 a third. Any other id
			// returns null.
			switch(itemID)
			{
			case 1:
				return "0001";
			case 2:
				return "0002";
			case 8:
				return "0001";
			case 9:
				return "0002";
			case 100:
				return "0100";
			case 101:
				return "0100";
			}
			return null;
		}
		
		protected void OnReponse( ResponseBase response_ )
		{		
			var rebuildIndex 			= response_ as Api.Rebuild.Index;
            long buildNo                = RebuildSceneManager.GetSelectedBuildNo()-1;
            // buildNo is zero-based here; an out-of-range dock gives null, which skips the
            // countdown below.
            var rebuild                 = rebuildIndex.rebuild.Length == 0 || buildNo >= rebuildIndex.rebuild.Length ? null : rebuildIndex.rebuild[buildNo];
			// Only the first shortening item is shown. An empty array logs an error and leaves the
			// icon and text as they were.
			var shortenItem				= rebuildIndex.shorten_item.Length > 0 ? rebuildIndex.shorten_item[0] : null;
			this.GameObjectRootDetails.SetActive(true);

			if(shortenItem != null)
			{
				TextureItemIcon.spriteName = GetSpriteName(shortenItem.item_id);
				LabelItemDescription.text = shortenItem.item_name + "\n" + shortenItem.explain + "\n";
			}
			else
			{
				Debug.LogError("アイテム使用されてません。");
			}

			// Only statuses 1 and 2 start the countdown and activate LabelDuration. Other
			// statuses, or a missing dock, skip it.
			if(rebuild != null && (rebuild.status == 1 || rebuild.status == 2))
			{
				int rebuildNo			= rebuild.rebuild_no;
				DateTime serverTime		= RebuildSceneManager.GetServerTime();
				this._serverTimeSpan	= RebuildSceneManager.GetServerTimeSpan();

				// If comp_date fails to parse, TryParse yields DateTime.MinValue. The rest then
				// becomes negative, and the first tick shows 00 : 00 : 00.
				DateTime.TryParse(rebuild.comp_date, out this._timeComplete);
				this._timeRest			= this._timeComplete.Subtract(serverTime);
				// REST 時間表示中
				this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
				// The listener stays registered for the whole state, so a second Index response
				// reruns this. Cancelling first keeps a single timer rather than two.
				this.InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0.0f, 1.0f);
				this.LabelDuration.gameObject.SetActive(true);
			}
			
			Debug.Log ("gp: " + rebuildIndex.gp);
		}

		public void OnClickCancel()
		{
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                             SingletonMonoBehaviour<AudioClipLoader>.Instance);
			RebuildSceneManager.ClearStateData (this._state);
			SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_100);
		}

		override protected void OnStateEnter(RebuildSceneManager.STATE state_)
		{
			// コールバック登録
			ApiManager.AddResponseListener<Api.Rebuild.Index>( OnReponse );
			ApiManager.StartRequest<Api.Rebuild.Index>();
			Debug.Log ("OnStateEnter: " + state_);
		}
		
		override protected void OnStateExit(RebuildSceneManager.STATE state_)
		{
			// コールバック開放
			ApiManager.RemoveResponseListener<Api.Rebuild.Index>( OnReponse );
			// The timer is stopped here because UpdateTime only cancels itself once the rest
			// reaches zero.
			this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
			RebuildSceneManager.ClearStateData (this._state);
			Debug.Log ("OnStateExit: " + state_);
		}
	}
}
