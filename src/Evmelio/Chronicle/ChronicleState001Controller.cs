/*
 * Controls the first chronicle state. When enabled, it requests the chronicle index with units and
 * pilots included, and while the state is active it keeps the background hidden. The start button
 * picks the next state from the cached index response's next_action, and the end of the state's
 * camera animation shows the common menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Evmelio.Api;
using Evmelio.Manager;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.Api.Events.Chronicle;
using Index = Evmelio.Api.Events.Chronicle.Index;

namespace Evmelio.Chronicle
{
	public class ChronicleState001Controller : BaseAnimatedStateViewController
	{
		private enum NEXT_ACTION_TYPE
		{
			OPENING = 0,
			EVENT_TOP,
			RENTAL,
			RENTAL_DOCK,
			RELEASE_STAGE
		}

		/// <summary>
		/// next_action maps to NEXT_ACTION_TYPE by number, from 0 for OPENING to 4 for
		/// RELEASE_STAGE; both OPENING and RENTAL lead to STATE_002.
		/// </summary>
		private Dictionary<NEXT_ACTION_TYPE, ChronicleManager.STATE> _nextActionDic = new Dictionary<NEXT_ACTION_TYPE, ChronicleManager.STATE>()
		{
			{NEXT_ACTION_TYPE.OPENING, ChronicleManager.STATE.STATE_002},
			{NEXT_ACTION_TYPE.RENTAL, ChronicleManager.STATE.STATE_002},
			{NEXT_ACTION_TYPE.RENTAL_DOCK, ChronicleManager.STATE.STATE_003},
			{NEXT_ACTION_TYPE.EVENT_TOP, ChronicleManager.STATE.STATE_004},
			{NEXT_ACTION_TYPE.RELEASE_STAGE, ChronicleManager.STATE.STATE_006}
		};
		
		private void OnEnable()
		{
			ApiManager.AddResponseListener<Index>(OnResponse);
			ApiManager.StartRequest<Api.Events.Chronicle.Index>(new Dictionary<string, object>() { { "with_units", 1 }, { "with_pilots", 1 } }, null);
		}

		protected void OnResponse(ResponseBase response_)
		{
			Index response = response_ as Index;
			if(response == null)
			{
				return;
			}
		}

		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);

			ApiManager.AddResponseListener<Index>(OnResponse);

			// The background is hidden on enter and shown again on exit, so it toggles around this
			// state.
			ChronicleManager.SetBackgroundVidsible(false);
		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
			
			ApiManager.RemoveResponseListener<Index>(OnResponse);

			ChronicleManager.SetBackgroundVidsible(true);
		}

		/// <summary>
		/// Falls back to STATE_004 when no index response is cached or next_action is not a key in
		/// the map. For example, 3 gives RENTAL_DOCK and STATE_003, while 7 gives STATE_004.
		/// </summary>
		public void OnStartClick()
		{
			ChronicleManager.STATE nextScene = ChronicleManager.STATE.STATE_004;
			Index index = ApiManager.GetResponse<Index>();
			if(index != null)
			{
				NEXT_ACTION_TYPE nextAction = (NEXT_ACTION_TYPE)index.next_action;
				if(_nextActionDic.ContainsKey(nextAction))
				{
					nextScene = _nextActionDic[nextAction];
				}
			}

			ChronicleManager.ChangeState(nextScene);
		}

		protected override void OnAnimationFinished()
		{
			base.OnAnimationFinished();

			CommonMenuManagerForAll.SetVisible(true);
		}
	}
}
