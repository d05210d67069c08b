/*
 * Plays a set of box-opening tweens. IsOpenBox is true only after BoxOpen has run and every tween
 * is disabled, which DisableTween also brings about.
 */
using UnityEngine;

public class UIResultContainerSprite : MonoBehaviour {
	public UITweener[] box_open;

	bool m_is_open;


	// Use this for initialization
	void Awake () {
	
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BoxOpen()
	{
		foreach (var tween in box_open)
		{
			tween.Play(true);
		}

		m_is_open = true;
	}

	public bool IsOpenBox()
	{
		if (!m_is_open)
		{
			return false;
		}

		foreach (var tween in box_open)
		{
			if (tween.enabled)
			{
				return false;
			}
		}

		return true;
	}

	public void DisableTween()
	{
		foreach (var tween in box_open)
		{
			tween.enabled = false;
		}
	}
}
