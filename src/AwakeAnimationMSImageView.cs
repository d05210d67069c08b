/*
 * A subclass of the base image view that adds no behaviour; its Start is empty.
 */
using UnityEngine;
using DG.Tweening;
using FenvaTo;

public class AwakeAnimationMSImageView : AwakeAnimationAbstructImageView
{
	void Start ()
	{
	}
}
