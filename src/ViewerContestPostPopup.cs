/*
 * Holds the popup's serialized references to its container, message label, buttons and button
 * labels, and exposes them through properties for other code to read and wire up. The two contest
 * buttons are plain public fields rather than properties.
 */
using UnityEngine;

/// <summary>
/// Asks where a photo is posted: to the viewer contest, to the contest and Twitter, or to
/// Twitter only.
/// </summary>
public class ViewerContestPostPopup : MonoBehaviour
{

    [SerializeField]
    private UIWidget container;
    [SerializeField]
    private UILabel viewText;
    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UIButton snsButton;
    [SerializeField]
    private UILabel contestButtonText;
    [SerializeField]
    private UILabel contestSNSButtonText;

    public UIButton viewerContestButton;
    public UIButton contestAndSnsButton;

    /// <summary>
    /// The empty setter discards any assigned value, so Container, CloseButton, CancelButton and
    /// SnsButton always return their serialized references; only the three label properties can be
    /// replaced.
    /// </summary>
    public UIWidget Container { get { return container; } set { } }
    public UILabel ViewText { get { return viewText; } set { viewText = value; } }
    public UIButton CloseButton { get { return closeButton; } set { } }
    public UIButton CancelButton { get { return cancelButton; } set { } }
    public UIButton SnsButton { get { return snsButton; } set { } }
    public UILabel ContestButtonText { get { return contestButtonText; } set { contestButtonText = value; } }
    public UILabel ContestSNSButtonText { get { return contestSNSButtonText; } set { contestSNSButtonText = value; } }

}
