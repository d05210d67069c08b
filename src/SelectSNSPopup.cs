/*
 * Holds an SNS choice popup's close button, title and description labels, and Twitter and Facebook
 * buttons, all assigned in the Inspector and exposed as properties; the two labels can also be
 * replaced through their properties.
 */
using UnityEngine;

public class SelectSNSPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton closeButton;

    [SerializeField]
    private UILabel titleText;
    [SerializeField]
    private UILabel descriptionText;

    [SerializeField]
    private UIButton twitterButton;
    [SerializeField]
    private UIButton facebookButton;
    

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UILabel TitleText { get { return titleText; } set { titleText = value; } }
    public UILabel DescriptionText { get { return descriptionText; } set { descriptionText = value; } }
    public UIButton TwitterButton { get { return twitterButton; } set { } }
    public UIButton FacebookButton { get { return facebookButton; } set { } }

}
