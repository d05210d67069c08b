/*
 * A UnityEvent whose listeners receive an Object and a ConnectResponceInfo.
 */
using System;
using UnityEngine.Events;

namespace Evmelio.Event
{
	public class AssetBundleLoadedEvent : UnityEvent<Object, ConnectResponceInfo> {}
}
