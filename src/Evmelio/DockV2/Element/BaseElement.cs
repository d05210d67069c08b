/*
 * Empty abstract MonoBehaviour that dock UI element components derive from.
 */
using UnityEngine;

namespace Evmelio.DockV2.Element {
	public abstract class BaseElement : MonoBehaviour {
	}
}
