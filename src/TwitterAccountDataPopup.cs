using UnityEngine;

/// <summary>
/// Popup showing the linked Twitter account, with a logout button.
/// </summary>
public class TwitterAccountDataPopup : MonoBehaviour
{

    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UILabel userIDText;
    [SerializeField]
    private UIButton logoutButton;

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UILabel UserIDText { get { return userIDText; } set { userIDText = value; } }
    public UIButton LogoutButton { get { return logoutButton; } set { } }

}
