/*
 * Shows a dock's running rebuild with its remaining time, an offer to use the first
 * time-shortening item, and a randomly chosen character line. Awake picks between the with-item
 * and no-item windows from the cached Index response. OnStateEnter registers OnAnimationFinished,
 * which starts a one-second countdown on two labels and loads a character image; the load callback
 * begins a typewriter display of the speech. Choosing the item hands it to STATE_430 with this
 * state as the way back, and cancel returns to STATE_100.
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
	public class RebuildState410Controller : BaseStateViewController
	{
		[SerializeField] private UILabel LabelDuration;
		[SerializeField] private UILabel LabelDuration2;
		
		[SerializeField] private DateTime TimeRebuildDate;
		[SerializeField] private GameObject GameObjectRootDetails;
		[SerializeField] private UIButton ButtonSelectItem;
		
		/// <summary>
		/// Unity finds invoked methods by this string, so it must match UpdateDialogue's name
		/// exactly; the same holds for INVOKE_UPDATE_REST_TIME and UpdateTime.
		/// </summary>
		public const string INVOKE_CHARACTER_DIALOGUE = "UpdateDialogue";
		[SerializeField] protected GameObject _rootDialogue;
		[SerializeField] protected UITexture _characterTexture;
		[SerializeField] protected UILabel _characterDialogLabel;
		[SerializeField] protected UILabel _characterNameLabel;
		/// <summary>
		/// The number of speech characters currently on screen. SetTalkDialogue resets it to zero
		/// for each new line.
		/// </summary>
		protected int _countCharacterShown = 0;

		private Api.Rebuild.NaviInfo[] _dialogList;
		private Api.Rebuild.RarityUpRates[] _rarityUpRates;
		private Api.Rebuild.NaviInfo _selectedDialog;

        [SerializeField] protected UILabel _itemName;
		
		private const string INVOKE_UPDATE_REST_TIME	= "UpdateTime";
		private const string	FORMAT						= "0000-00-00 00:00:00";
		private TimeSpan _timeRest;
		private DateTime _timeComplete;
		private TimeSpan _serverTimeSpan;
	
		private TimeSpan _difSpan;
		private double _currentTotalSeconds;

		[SerializeField] protected GameObject _windowNoItem;
		[SerializeField] protected GameObject _windowWithItem;

		private void UpdateTime()
		{
			string format			= "{0:D2} : {1:D2} : {2:D2}";
			// Same countdown as UpdateTime elsewhere in the rebuild states. Both labels are
			// written in one assignment, so they always show the same text.
			this._difSpan = this._timeRest.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
			this._currentTotalSeconds = this._difSpan.TotalSeconds;
	
			if(0.0 <= this._currentTotalSeconds)
			{
				// Hours are floored total hours and do not wrap at 24, so 30 h 0 min 9 s shows "30
				// : 00 : 09".
				this.LabelDuration.text = this.LabelDuration2.text = string.Format(format, Mathf.RoundToInt((float)Math.Floor(this._difSpan.TotalHours)), this._difSpan.Minutes, this._difSpan.Seconds);
			}
			else
			{
				this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
				this.LabelDuration.text = this.LabelDuration2.text = "00 : 00 : 00";

			}
		}

		private string GetSpriteName(long itemID)
		{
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

		public void SetTalkDialogue(Api.Rebuild.NaviInfo info)
		{
			// Calling this mid-line replaces the running line: the previous typewriter invoke is
			// cancelled and the count reset before the new one starts.
			this._selectedDialog = info;
			this._countCharacterShown = 0;
			this._characterDialogLabel.text = string.Empty;
			this._characterNameLabel.text = info.name;
			this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			this.InvokeRepeating(INVOKE_CHARACTER_DIALOGUE, 0.0f, 0.1f);
		}
		
		private void UpdateDialogue()
		{
			this._countCharacterShown++;
			// Reveals one more character every 0.1 s, so a 20-character speech is complete after
			// 20 ticks, about 2 s. The speech must be non-empty, since the first tick already asks
			// for one character.
			this._characterDialogLabel.text = this._selectedDialog.speech.Substring(0, this._countCharacterShown);
			// Stops exactly when the count reaches the length, so no tick asks for more characters
			// than the speech has.
			if(this._countCharacterShown == this._selectedDialog.speech.Length)
			{
				this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			}
		}

		public void OnClickCancel()
		{
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                                     SingletonMonoBehaviour<AudioClipLoader>.Instance);
			RebuildSceneManager.ClearStateData (this._state);
			SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_100);
		}
		
		public void OnItemClick()
		{
            Api.Rebuild.Index rebuildIndex = ApiManager.GetResponse<Api.Rebuild.Index> ();
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                                     SingletonMonoBehaviour<AudioClipLoader>.Instance);
            // Requires shorten_item to have at least one entry. STATE_430 is given the first item
            // and this state as its way back. This state's own data is then cleared, so a return
            // here starts fresh.
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, "selectedItem", rebuildIndex.shorten_item[0]);
            RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_430, "targetBackState", RebuildSceneManager.STATE.STATE_410);
			RebuildSceneManager.ClearStateData (this._state);
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_430);
		}

        protected override void Awake()
        {
            base.Awake();

            Api.Rebuild.Index rebuildIndex = ApiManager.GetResponse<Api.Rebuild.Index> ();
            // found needs a cached response, at least one shortening item and a positive count on
            // the first one. If any of these is missing, the no-item window is shown instead.
            bool found              = rebuildIndex != null && rebuildIndex.shorten_item.Length > 0 && rebuildIndex.shorten_item[0].item_count > 0 ? true : false;

            _windowNoItem.SetActive(!found);
            _windowWithItem.SetActive(found);
        }
		
		public void OnAnimationFinished()
		{
			var rebuildIndex 			= ApiManager.GetResponse<Api.Rebuild.Index> ();
            long buildNo                = RebuildSceneManager.GetSelectedBuildNo()-1;
            // Dock numbers are one-based, so dock 2 reads element 1. A dock past the array's end
            // gives null and no countdown.
            var rebuild                 = rebuildIndex.rebuild.Length == 0 || buildNo >= rebuildIndex.rebuild.Length ? null : rebuildIndex.rebuild[buildNo];
			this.GameObjectRootDetails.SetActive(true);
            if (rebuildIndex.shorten_item != null && rebuildIndex.shorten_item.Length > 0)
            {
                // The label is the first item's name followed by the fixed suffix "を使用する".
                _itemName.text = string.Format("{0}を使用する", rebuildIndex.shorten_item[0].item_name);
            }

			if(rebuild != null && (rebuild.status == 1 || rebuild.status == 2))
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
				this.LabelDuration2.gameObject.SetActive(true);
			}

			this._dialogList			= rebuildIndex.navi_info;
			if(this._dialogList != null && this._dialogList.Length > 0)
			{
				int dialogIndex			= 0;
                bool existsSpeech       = false;
                var randomDialogues       = new List<Api.Rebuild.NaviInfo>();
                // Only entries with scene 2 are candidates. If none match, no image loads and the
                // dialogue root keeps its current state.
                for (int i = 0; i < this._dialogList.Length; ++i)
                {
                    if (this._dialogList[i].scene == 2)
                    {
                        existsSpeech = true;
                        randomDialogues.Add(this._dialogList[i]);
                    }
                }
                if (existsSpeech)
				{
                    // Random.Range with int arguments excludes the upper bound, so with 3
                    // candidates the index is 0, 1 or 2.
                    dialogIndex = UnityEngine.Random.Range(0, randomDialogues.Count);
                    // The image arrives asynchronously. The callback captures the chosen entry,
                    // and only inside it are the texture set, the typewriter started and the
                    // dialogue root activated, so nothing appears until loading ends.
                    AssetManager.LoadCacheOrDownLoadObject(string.Format("card/gasha/gasha_{0}.png", randomDialogues[dialogIndex].img), 1, typeof(Texture), delegate(object obj1, ConnectResponceInfo info) {
					Texture2D tex 			= obj1 as Texture2D;
                    this._characterTexture.mainTexture = tex;
                    this.SetTalkDialogue(randomDialogues[dialogIndex]);
                    this._rootDialogue.SetActive(true);
				}, null, "Image", "Texture/Mission/Pilot/100000");
				}
			}
		}

		override protected void OnStateEnter(RebuildSceneManager.STATE state_)
		{
			RebuildSceneManager.AddAnimationFinishListener(this._state, this.OnAnimationFinished);
			Debug.Log ("OnStateEnter: " + state_);
		}
		
		override protected void OnStateExit(RebuildSceneManager.STATE state_)
		{
			RebuildSceneManager.RemoveAnimationFinishListener(this._state, this.OnAnimationFinished);
			this.CancelInvoke(INVOKE_UPDATE_REST_TIME);
			// Both repeating invokes are stopped here because neither ends on exit by itself: the
			// dialogue invoke stops only when its text is complete, and the countdown only at
			// zero.
			this.CancelInvoke(INVOKE_CHARACTER_DIALOGUE);
			RebuildSceneManager.ClearStateData (this._state);
			Debug.Log ("OnStateExit: " + state_);
		}
	}
}
