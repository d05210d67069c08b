/*
 * Abstract view base whose subclasses implement OnDestroy and UpdateView with an untyped model.
 */
using System;

using UnityEngine;

namespace Evmelio.View
{	
    public abstract class ViewBase : MonoBehaviour
    {
        protected abstract void OnDestroy();
        public abstract void UpdateView(System.Object model);
	}
}
