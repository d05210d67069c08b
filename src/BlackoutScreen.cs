/*
 * Fades an Image's alpha with DOTween to cover or uncover the screen, after optionally reparenting
 * and scaling to the screen's pixel size. BlackoutAction fades to opaque over 0.5s.
 * BlackoutClearAction fades to clear, runs the callback and then destroys its own object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackoutScreen : MonoBehaviour
{
	[SerializeField]
	private Image blackoutScreen;

	private void Start()
	{
	}

	public void BlackoutAction(GameObject parent = null, System.Action action = null)
	{
		if (parent != null)
		{
			base.transform.SetParent(parent.transform);
			base.transform.localScale = new Vector3(Screen.width, Screen.height);
		}
		DOTween.ToAlpha(() => blackoutScreen.color, delegate(Color color)
		{
			blackoutScreen.color = color;
		}, 1f, 0.5f).OnComplete(delegate
		{
			if (action != null)
			{
				action();
			}
		});
	}

	public void BlackoutClearAction(GameObject parent = null, System.Action action = null)
	{
		if (parent != null)
		{
			base.transform.SetParent(parent.transform);
			base.transform.localScale = new Vector3(Screen.width, Screen.height);
		}
		// Alpha is forced to 1 first, so the clear fade always starts from fully opaque even when
		// no fade-in ran before it.
		blackoutScreen.color = new Color(blackoutScreen.color.r, blackoutScreen.color.g, blackoutScreen.color.b, 1f);
		DOTween.ToAlpha(() => blackoutScreen.color, delegate(Color color)
		{
			blackoutScreen.color = color;
		}, 0f, 0.5f).OnComplete(delegate
		{
			if (action != null)
			{
				action();
			}
			Object.Destroy(base.gameObject);
		});
	}
}
