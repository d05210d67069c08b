/*
 * Parents the arrow under a given object at a start position, then loops a bob animation. It moves
 * 20 units down in 0.3s with the second graphic shown, then back in 0.5s with the first shown, and
 * repeats from the completion callback.
 */
using UnityEngine;
using DG.Tweening;

public class ArrowObject : MonoBehaviour
{
	[SerializeField]
	private GameObject arrow01;

	[SerializeField]
	private GameObject arrow02;
	private Vector3 fastPos;

	public void ArrowInit(GameObject parentObject, Vector3 _fastPos)
	{
		base.gameObject.transform.SetParent(parentObject.transform);
		base.gameObject.transform.localScale = Vector3.one;
		base.gameObject.transform.localPosition = _fastPos;
		fastPos = _fastPos;
		ArrowMotion();
	}

	private void ArrowMotion()
	{
		// The loop ends once the object is inactive when a leg finishes, because the recursive
		// call then starts no new tween.
		if (base.gameObject.activeInHierarchy)
		{
			arrow01.SetActive(value: false);
			arrow02.SetActive(value: true);
			base.transform.DOLocalMove(new Vector3(fastPos.x, fastPos.y - 20f, 0f), 0.3f).SetEase(Ease.Linear).OnComplete(delegate
			{
				arrow01.SetActive(value: true);
				arrow02.SetActive(value: false);
				base.transform.DOLocalMove(new Vector3(fastPos.x, fastPos.y, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(delegate
				{
					ArrowMotion();
				});
			});
		}
	}
}
