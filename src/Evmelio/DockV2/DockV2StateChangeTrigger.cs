using UnityEngine;

namespace Evmelio.DockV2
{
	//================================================
	// ステートチェンジ
	//================================================
	public class DockV2StateChangeTrigger : MonoBehaviour {
		[SerializeField]
		protected STATE _changeState;
		[SerializeField]
		protected bool _reverse;

		/// <summary>
		/// Goes to the configured state; _reverse is not passed on.
		/// </summary>
		public void OnClick() {
			DockV2Manager.Instance.ChangeState(_changeState);
		}
	}
}
