/*
 * Holds a dialog's text label and close button, assigned in the Inspector; DialogText also lets
 * other code replace the label.
 */
using UnityEngine;

public class ControllerDialog : MonoBehaviour
{
    [SerializeField]
    private UILabel dialogText;
    [SerializeField]
    private UIButton closeButton;

    public UILabel DialogText { get { return dialogText; } set { dialogText = value; } }
    public UIButton CloseButton { get { return closeButton; } set { } }

}
