/*
 * Waits for its entry animation, then activates the party manager and listens for its raw
 * response. That response is decoded as a dock payload, and the rental unit of the first party is
 * found by matching slot positions and ids, then kept for the rentalUnit property.
 */
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Common;

namespace Evmelio.Chronicle
{
	public class ChronicleState003Controller : BaseAnimatedStateViewController
	{
		public const string KEY_RENTAL_UNIT = "RentalUnit";
		
		// 情報エリア
		[UnityEngine.SerializeField]
		protected ChroniclePartyManager _partyManager;

		private Unit _rentalUnit;
		public Unit rentalUnit { get { return _rentalUnit; }}

		protected void OnRawReponse(string rawResponse_)
		{
			LoadingManager.Instance.ForceDismiss();

			Api.Events.Chronicle.Dock _response = Evmelio.Api.Utils.DecodeJson<Api.Events.Chronicle.Dock>(rawResponse_);
			ChronicleParty chroniclePartyCurrent = _response.chronicle_parties[0];
			Unit[] rentalUnits = _response.rental_units;
			Unit[] currentPartyUnits = chroniclePartyCurrent.units;

			long msUnitId = 0;
			foreach (Unit unit in currentPartyUnits) {
				// Finds the party unit in the rental slot; its ms_unit_id is then matched against
				// each rental unit's user_unit_id. If no unit matches, _rentalUnit keeps its
				// previous value.
				if (unit.position == chroniclePartyCurrent.rental_unit_position) {
					msUnitId = unit.ms_unit_id;
					break;
				}
			}

			foreach (Unit unit in rentalUnits) {
				if (unit.user_unit_id == msUnitId) {
					_rentalUnit = unit;
					_rentalUnit.position = chroniclePartyCurrent.rental_unit_position;
					break;
				}
			}
		}
		
		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);
			gameObject.SetActive (true);
			UpperBarJSON.SetVisible(false);

		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
		}

		protected override void OnAnimationFinished()
		{
			base.OnAnimationFinished();
			_partyManager.AddRawResponseListener(OnRawReponse);
			_partyManager.gameObject.SetActive(true);
		}
	}
}
