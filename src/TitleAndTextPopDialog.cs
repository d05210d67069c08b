using UnityEngine;

/// <summary>
/// Message dialog with a title line above the text.
/// </summary>
public class TitleAndTextPopDialog : MonoBehaviour
{

    [SerializeField]
    private UILabel titleText;
    [SerializeField]
    private UILabel dialogText;
    [SerializeField]
    private UIButton closeButton;

    public UILabel TitleText { get { return titleText; } set { titleText = value; } }
    public UILabel DialogText { get { return dialogText; } set { dialogText = value; } }
    public UIButton CloseButton { get { return closeButton; } set { } }

    /// <summary>
    /// Shows or hides the title line.
    /// </summary>
    public void ActiveTitle(bool active)
    {
        titleText.gameObject.SetActive(active);
    }

}
