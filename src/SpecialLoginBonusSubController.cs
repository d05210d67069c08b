/*
 * Forwards an animation callback to the screen script's motionEnd.
 */
using UnityEngine;

public class SpecialLoginBonusSubController : MonoBehaviour
{
	public void motionEnd() {
		UnityEngine.GameObject.Find("SpecialLoginBonusManager").GetComponent<SpecialLoginBonusScript>().motionEnd();
	}
}
