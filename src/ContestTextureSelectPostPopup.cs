/*
 * Holds the close, cancel and OK buttons of a popup, assigned in the Inspector and exposed as
 * properties for other code.
 */
using UnityEngine;

public class ContestTextureSelectPostPopup : MonoBehaviour
{



    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UIButton okButton;

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UIButton CancelButton { get { return cancelButton; } set { } }
    public UIButton OKButton { get { return okButton; } set { } }


}
