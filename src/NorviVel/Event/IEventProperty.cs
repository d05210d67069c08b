/*
 * Subscribes actions to value changes and returns an IDisposable for each subscription; overloads
 * also take a Component or GameObject parent.
 */
using System;
using UnityEngine;

namespace NorviVel.Event
{
    public interface IEventProperty<T>
    {
        IDisposable AddOnValueChangeEvent(Action<T> action);
        IDisposable AddOnValueChangeEvent(Action<T> action, Component parent);
        IDisposable AddOnValueChangeEvent(Action<T> action, GameObject parent);
    }
}
