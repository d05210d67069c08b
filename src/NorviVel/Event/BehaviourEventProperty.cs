/*
 * Keeps one value and pushes each change to its listeners. Setting Value to something different
 * from the held value stores it and calls every listener with it, and adding a listener calls it
 * at once if a value is held. Each listener returned is the IDisposable that removes it. A
 * listener tied to a Unity object removes itself on its first call after that object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorviVel.Event
{
    /// <summary>
    /// Holds a value and calls its listeners each time the value changes. A listener added while
    /// a value is held is called with it at once; one made without a first value waits for the
    /// first set.
    /// </summary>
    public class BehaviourEventProperty<T> : IEventProperty<T>
    {
        private T _value;
        /// <summary>
        /// False until the constructor or a set gives a value, so a first set of default(T) still
        /// reaches the listeners.
        /// </summary>
        private bool _hasValue;
        private readonly List<Listener> _listeners = new List<Listener>();

        public BehaviourEventProperty()
        {
        }

        public BehaviourEventProperty(T value)
        {
            _value = value;
            _hasValue = true;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (_hasValue && EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }
                _value = value;
                _hasValue = true;
                // Loops over a copy, so a listener that disposes itself or another during the call
                // does not break the loop.
                foreach (var listener in _listeners.ToArray())
                {
                    listener.Call(value);
                }
            }
        }

        public IDisposable AddOnValueChangeEvent(Action<T> action)
        {
            return Add(new Listener(this, action, null));
        }

        /// <summary>
        /// The listener is dropped once parent is destroyed.
        /// </summary>
        public IDisposable AddOnValueChangeEvent(Action<T> action, Component parent)
        {
            return Add(new Listener(this, action, parent));
        }

        public IDisposable AddOnValueChangeEvent(Action<T> action, GameObject parent)
        {
            return Add(new Listener(this, action, parent));
        }

        private IDisposable Add(Listener listener)
        {
            _listeners.Add(listener);
            if (_hasValue)
            {
                listener.Call(_value);
            }
            return listener;
        }

        private class Listener : IDisposable
        {
            private readonly BehaviourEventProperty<T> _owner;
            private readonly Action<T> _action;
            private readonly UnityEngine.Object _parent;
            private readonly bool _hasParent;

            public Listener(BehaviourEventProperty<T> owner, Action<T> action, UnityEngine.Object parent)
            {
                _owner = owner;
                _action = action;
                _parent = parent;
                // Records whether a parent was passed at all, because Unity's == null later turns
                // true for a destroyed object. Without this flag, a listener with no parent would
                // look like one whose parent is gone.
                _hasParent = !ReferenceEquals(parent, null);
            }

            public void Call(T value)
            {
                if (_hasParent && _parent == null)
                {
                    Dispose();
                    return;
                }
                _action(value);
            }

            public void Dispose()
            {
                _owner._listeners.Remove(this);
            }
        }
    }
}
