// Stands in for NGUI: the button that sends a message to a target object when it is clicked.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick) Send ();
	}

	// Calls functionName on the target (this object when none), with this object as its argument if it takes one.
	void Send ()
	{
		if (string.IsNullOrEmpty (functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage (functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
