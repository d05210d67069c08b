/*
 * Base for scene controllers, which register in a shared static list and can be looked up by type.
 * On Start, each controller initialises the AudioListenerManager singleton and adds itself to the
 * list. It then waits for the end of the frame before running the overridable OnStart coroutine.
 * OnDestroy removes the controller from the list again. Subclasses that override Start or
 * OnDestroy need to call the base method to keep the list correct.
 */
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Evmelio.Controller.Common
{
    public class ControllerBase : MonoBehaviour
    {
        [SerializeField]
        protected GameObject _goRoot;

        [SerializeField]
        protected UIRoot _uiRoot;

        [SerializeField]
        protected Camera _camRoot;

        [SerializeField]
        protected UICamera _uiCamera;


        protected static List<ControllerBase> _ControllerList = new List<ControllerBase>();

        public static T GetController<T>() where T : ControllerBase
        {
            var type = typeof(T);
            // The type must match exactly, so a subclass of T is not found. With no match, the
            // first clause yields null.
            var obj = _ControllerList.Find((obj_) => { return (obj_.GetType() == type); });
            return obj as T;
        }

        protected virtual void Start()
        {
            SingletonMonoBehaviour<AudioListenerManager>.InitInstance();
            _ControllerList.Add(this);
            StartCoroutine(this.StartProcess());
        }
        protected virtual IEnumerator OnStart()
        {
            yield return null;
        }

        protected virtual void OnDestroy()
        {
            _ControllerList.Remove(this);
        }

        private IEnumerator StartProcess()
        {
            // Waiting for the end of the frame lets OnStart run after every Start called in the
            // same frame.
            yield return new WaitForEndOfFrame();
            StartCoroutine(this.OnStart());
        }

    }
}
