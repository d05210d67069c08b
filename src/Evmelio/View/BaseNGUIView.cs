/*
 * Base for NGUI views that registers every started instance in a static list so GetInstance can
 * find a live view by type; views join in the sealed Start and leave in OnDestroy, so overrides
 * must call the base.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Evmelio.View
{
    public abstract class BaseNGUIView : BaseView
    {
        [SerializeField]
        protected UIWidget _uiWidget;
        protected static List<BaseNGUIView> _InstanceList = new List<BaseNGUIView>();
        protected float _width;
        protected float _height;

        protected BaseNGUIView() : base() { }

        public static T GetInstance<T>() where T : BaseNGUIView
        {
            Type type = typeof(T);
            // Matches the exact runtime type, not subclasses, and returns the first match or null;
            // a view is not found before its Start has run.
            BaseNGUIView instance = _InstanceList.Find(obj_ => obj_.GetType() == type);

            return instance as T;
        }

        protected sealed override void Start()
        {
            _InstanceList.Add(this);
            OnStart();
        }

        protected virtual void OnStart() { }

        protected override void OnDestroy()
        {
            _InstanceList.Remove(this);
        }

        public virtual float width { get; set; }
        public virtual float height { get; set; }
    }
}
