/*
 * Base for unit icon parts; UpdateElement does nothing unless overridden.
 */
using Evmelio.Api.Common;
using UnityEngine;


namespace Evmelio.DockV2.Element {
	public abstract class BaseUnitIconElement : MonoBehaviour {
		public virtual void UpdateElement(Unit unit_)
		{
		}
	}
}
