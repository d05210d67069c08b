/*
 * Holds a popup's close button, its PIN get and PIN input buttons, and a PIN code label, all
 * assigned in the Inspector; PinCode also lets other code replace the label.
 */
using UnityEngine;

public class LoginTwitterAccountPopup : MonoBehaviour
{

    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton pinGetButton;
    [SerializeField]
    private UILabel pinCode;
    [SerializeField]
    private UIButton pinInputButton;

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UIButton PingGetButton { get { return pinGetButton; } set { } }
    public UILabel PinCode { get { return pinCode; } set { pinCode = value; } }
    public UIButton PinInputButton { get { return pinInputButton; } set { } }

}
