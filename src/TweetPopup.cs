using UnityEngine;

/// <summary>
/// Popup for writing a tweet without a photo.
/// </summary>
public class TweetPopup : MonoBehaviour
{

    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UILabel tweetText;
    [SerializeField]
    private UIButton tweetButton;

    public UIButton CloseButton { get { return closeButton; } set { } }
    public UILabel TweetText { get { return tweetText; } set { tweetText = value; } }
    public UIButton TweetButton { get { return tweetButton; } set { } }

}
