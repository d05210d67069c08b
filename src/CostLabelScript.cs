using System;
using UnityEngine;

/// <summary>
/// One cost in the cost menu; tapping it runs CloseCallback.
/// </summary>
public class CostLabelScript : MonoBehaviour
{
	public Action CloseCallback;

	/// <summary>
	/// NGUI sends OnClick when the label is tapped.
	/// </summary>
	void OnClick()
	{
		if (CloseCallback != null)
		{
			CloseCallback();
		}
	}
}
