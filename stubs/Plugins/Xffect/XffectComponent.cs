// Stands in for Xffect: the particle effect component, which draws nothing here.
using UnityEngine;

namespace Xft
{
	public class XffectComponent : MonoBehaviour
	{
		/// <summary>Seconds the effect plays; -1 plays until stopped.</summary>
		public float LifeTime = -1f;

		public void Active ()
		{
			gameObject.SetActive (true);
		}
	}
}
