/*
 * Plays the assigned Animation's default clip once, when the component starts.
 */
using UnityEngine;

public class AnimationBG01 : MonoBehaviour
{
	public Animation anim;

	void Start()
	{
		PlayAnimation(anim);
	}

	void PlayAnimation(Animation anim)
	{
		anim.Play();
	}
}
