/*
 * Serializable UnityEvent for scroll view notifications that carry an NGUIUnitIconView.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.View;

namespace Evmelio.Event.UnitScrollView {
    [Serializable]
    public class UnitScrollViewEvent : UnityEvent<NGUIUnitIconView> { }

}
