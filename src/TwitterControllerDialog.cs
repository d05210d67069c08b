using UnityEngine;

/// <summary>
/// Message dialog of the Twitter features, closed with its one button.
/// </summary>
public class TwitterControllerDialog : MonoBehaviour
{

    [SerializeField]
    private UILabel dialogText;
    [SerializeField]
    private UIButton closeButton;

    public UILabel DialogText { get { return dialogText; } set { dialogText = value; } }
    public UIButton CloseButton { get { return closeButton; } set { } }

}
