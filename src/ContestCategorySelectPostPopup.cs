/*
 * Exposes the post popup's close button, title input, title label, post button and view label to
 * other code, and greys the popup out with an overlay sprite while the title label is empty.
 */
using UnityEngine;

public class ContestCategorySelectPostPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIInput _titleBox;
    [SerializeField]
    private UILabel _titleText;
    [SerializeField]
    private UIButton _postButton;
    [SerializeField]
    private UILabel viewText;
    [SerializeField]
    private UISprite graySprite;

    public UIButton closeButton { get { return _closeButton; } set { } }
    public UIInput titleBox { get { return _titleBox; } set { } }
    public UILabel titleText { get { return _titleText; } set { _titleText = value; } }
    public UIButton postButton { get { return _postButton; } set { } }
    public UILabel ViewText
    {
        get
        {
            return viewText;
        }

        set
        {
            viewText = value;
        }
    }

    /// <summary>
    /// Shows graySprite when titleText holds no characters and hides it otherwise; both fields must
    /// be assigned, and the overlay only changes when this method is called.
    /// </summary>
    public void InputChangeAction()
    {
        if(titleText.text.Length == 0)
        {
            graySprite.gameObject.SetActive(true);
        }else
        {
            graySprite.gameObject.SetActive(false);
        }
    }
}
