/*
 * MonoBehaviour base class with an empty private Awake and no other members.
 */
using UnityEngine;

namespace FenvaTo
{
	public class BaseBehaviour : MonoBehaviour
	{
		void Awake ()
		{
		}
	}
}
