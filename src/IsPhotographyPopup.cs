/*
 * Holds a popup's close and shutter buttons, assigned in the Inspector and exposed as properties.
 */
using UnityEngine;

public class IsPhotographyPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton shutterButton;

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UIButton ShutterButton { get { return shutterButton; } set { } }


}
