/*
 * Exposes a tweet popup's close button, contest title input and label, tweet input and label,
 * tweet button and view label, and greys the popup out with an overlay sprite while the contest
 * title is empty.
 */
using UnityEngine;

public class PhotoTweetCategoryPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIInput _contestTitleBox;
    [SerializeField]
    private UILabel _contestTitleText;
    [SerializeField]
    private UIInput _tweetBox;
    [SerializeField]
    private UILabel _tweetText;
    [SerializeField]
    private UIButton _tweetButton;

    [SerializeField]
    private UILabel viewText;
    [SerializeField]
    private UISprite graySprite;

    public UIButton closeButton { get { return _closeButton; } set { } }
    public UIInput contestTitleBox { get { return _contestTitleBox; } set { } }
    public UILabel contestTitleText { get { return _contestTitleText; } set { _contestTitleText = value; } }
    public UIInput tweetBox { get { return _tweetBox; } set { } }
    public UILabel tweetText { get { return _tweetText; } set { _tweetText = value; } }
    public UIButton tweetButton { get { return _tweetButton; } set { } }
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
    /// Shows graySprite when contestTitleText has no characters and hides it otherwise, so tweet
    /// text alone does not clear the overlay; both fields must be assigned.
    /// </summary>
    public void InputChangeAction()
    {
        if (contestTitleText.text.Length == 0)
        {
            graySprite.gameObject.SetActive(true);
        }
        else
        {
            graySprite.gameObject.SetActive(false);
        }
    }
}
