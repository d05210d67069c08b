/*
 * Holds a tweet popup's close button, text input, text label and tweet button, assigned in the
 * Inspector; TweetText also lets other code replace the label.
 */
using UnityEngine;

public class PhotoTweetPopup : MonoBehaviour
{

    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIInput tweetBox;
    [SerializeField]
    private UILabel tweetText;
    [SerializeField]
    private UIButton tweetButton;

    public UIButton CloseButton { get { return closeButton ; } set { } }
    public UIInput TweetBox { get { return tweetBox; } set { } }
    public UILabel TweetText { get { return tweetText; } set { tweetText = value; } }
    public UIButton TweetButton { get { return tweetButton; } set { } }

}
