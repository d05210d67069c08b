/*
 * Serializable UnityEvent carrying the clicked NGUIUnitIconView, so handlers can be assigned in
 * the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.View;

namespace Evmelio.Event {
    [Serializable]
    public class UnitIconViewClickEvent : UnityEvent<NGUIUnitIconView> { }
   
}
