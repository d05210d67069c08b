/*
 * Base class for views that react to one RebuildSceneManager state. Each instance registers enter
 * and exit callbacks for its inspector-set state in Awake and unregisters them in OnDestroy.
 * Subclasses override the two hooks, whose default only logs.
 */
namespace Evmelio.Rebuild
{
    using UnityEngine;


    public abstract class BaseStateViewController : MonoBehaviour
    {

        // inspector
        [SerializeField]
        protected RebuildSceneManager.STATE _state;

        // MonoBehaviour            
        protected virtual void Awake()
        {
            RebuildSceneManager.AddStateEnterListener(this, this._state, this.OnStateEnter);
            RebuildSceneManager.AddStateExitListener(this, this._state, this.OnStateExit);
        }

        /// <summary>
        /// Removes the same pairs that Awake added, keyed by this._state. If _state changed in
        /// between, the removal would look up a different state.
        /// </summary>
        protected virtual void OnDestroy()
        {
            RebuildSceneManager.RemoveStateEnterListener(this, this._state, this.OnStateEnter);
            RebuildSceneManager.RemoveStateExitListener(this, this._state, this.OnStateExit);
        }

        // dist
        protected virtual void OnStateEnter(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateEnter: " + state_);
        }

        protected virtual void OnStateExit(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateExit: " + state_);
        }
    }
}
