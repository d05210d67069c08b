/*
 * Base for views: subclasses must implement OnDestroy and UpdateView, while Start does nothing
 * unless overridden.
 */
using UnityEngine;

namespace Evmelio.View
{
    public abstract class BaseView : MonoBehaviour
    {
        protected BaseView() : base() { }

        protected virtual void Start() { }
        protected abstract void OnDestroy();
        public abstract void UpdateView(object model_);
    }
}
