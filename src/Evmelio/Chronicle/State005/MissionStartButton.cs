/*
 * A UIButton that sends a Create request through ApiManager once both an Area and a Stage have
 * been assigned. The two ids go in as request options. Its response handler unregisters itself and
 * switches ChronicleManager to STATE_100, so the state change waits for the server's answer.
 */
using UnityEngine;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.Events.Chronicle;
using Stage = Evmelio.Api.Events.Chronicle.Stage;
using Evmelio.Manager;
using Evmelio.Util;

namespace Evmelio.Chronicle.State005
{
	public class MissionStartButton : UIButton
	{
		[SerializeField] private Area _areaData;
		[SerializeField] private Stage _stageData;

		public Area areaData
		{
			set
			{
				this._areaData = value;
			}
			
			get
			{
				return this._areaData;
			}
		}
		public Stage stageData
		{
			set
			{
				this._stageData = value;
			}
			
			get
			{
				return this._stageData;
			}
		}
		
		
		public void OnClick()
		{
			if (this._areaData == null){ return; }
			if (this._stageData == null){ return; }

			// Options are positional: index 0 holds the area id and index 1 the stage id.
			object[] option = new object[2];
			option[0] = this._areaData.area_id;
			option[1] = this._stageData.stage_id;

			// Removing before adding keeps repeated clicks from registering the listener twice;
			// the response removes it.
			ApiManager.RemoveResponseListener< Create >( this.OnCreateResponse );
			ApiManager.AddResponseListener< Create >( this.OnCreateResponse );
			ApiManager.StartRequest<Create>(null, option, true, true);
		}

		private void OnCreateResponse(ResponseBase response)
		{
			ApiManager.RemoveResponseListener< Create >( this.OnCreateResponse );
			ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_100);
		}
	}
}
