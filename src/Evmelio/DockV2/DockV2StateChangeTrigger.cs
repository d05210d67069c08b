/*
 * Button handler set up in the Inspector: OnClick asks DockV2Manager to switch to _changeState,
 * with the animation played backwards when _reverse is set.
 */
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

		public void OnClick() {
			DockV2Manager.Instance.ChangeState((int)_changeState, _reverse);
		}
	}
}
