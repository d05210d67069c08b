/*
 * OnEnableAfterStart runs once from Start and on every later enable, but not on the enable that
 * comes before Start.
 */
using UnityEngine;

namespace Evmelio.Common
{
	public class BaseMonoBehaviour : MonoBehaviour
	{
		public bool IsStarted { get; private set; }

		protected virtual void Start ()
		{
			IsStarted = true;
			OnEnableAfterStart ();
		}

		public virtual void OnEnable ()
		{
			if (IsStarted) {
				OnEnableAfterStart ();
			}
		}

		public virtual void OnEnableAfterStart ()
		{
		}
	}
}
