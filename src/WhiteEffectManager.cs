/*
 * Sets an Animator's "isClosed" flag to run a white effect forwards or in reverse, then destroys
 * rootGameObject when OnFinishedAnimation is called.
 */
using UnityEngine;

public class WhiteEffectManager : MonoBehaviour
{
	public GameObject rootGameObject;
	
	public void Play() {
		Animator animator = gameObject.GetComponent<Animator>();
		if (animator == null) {
			return;
		}
		animator.SetBool("isClosed", false);
		animator.Play(0);
	}
	
	public void PlayReverse() {
		Animator animator = gameObject.GetComponent<Animator>();
		if (animator == null) {
			return;
		}
		animator.SetBool("isClosed", true);
		animator.Play(0);
	}
	
	public void OnFinishedAnimation() {
		Destroy(rootGameObject);
	}
}
