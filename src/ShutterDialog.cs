/*
 * Exposes inspector-assigned cancel and OK buttons; both property setters discard any value
 * assigned to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShutterDialog : MonoBehaviour {
	

	[SerializeField]
	private UIButton
	cancelButton;

    public UIButton CancelButton
    {
        get { return cancelButton; }
        set { }
    }

	[SerializeField]
	private UIButton
	okButton;

    public UIButton OKButton
    {
        get { return okButton; }
        set { }
    }
}
