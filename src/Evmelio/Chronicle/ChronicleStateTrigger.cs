/*
 * Forwards a UI click to ChronicleManager.ChangeState with the state chosen in the inspector,
 * passing false and null as the other two arguments.
 */
namespace Evmelio.Chronicle
{
    using UnityEngine;

    // base class
    public class ChronicleStateTrigger : MonoBehaviour
    {

        // inspector
        [SerializeField]
        protected ChronicleManager.STATE _changeState;

        // method
        public void OnClick()
        {
            ChronicleManager.ChangeState(this._changeState, false, null);
        }
    }
}
