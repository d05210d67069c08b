/*
 * Shows a modal error popup with a title, a message and an optional callback, hides the web view
 * while it is open, and destroys itself once the close animation ends.
 */
using UnityEngine;

public class ErrorPopup : AbstractPopup {

    public UILabel popupTitle;
    public UILabel popupMessage;
    public UILabel confirmButtonTitle;
    public UIScrollBar uiScrollBar;
    public UIScrollView uiScrollView;
    public string contactTitleString;
    private System.Action callBackMethod;

    /// <summary>
    /// The title, message, callback and alignment are set before the isShowing check. A second call
    /// while the popup is open replaces them without replaying the open animation.
    /// </summary>
    public void Show(System.Action callBack, string popupTitle, string popupMessage_, NGUIText.Alignment alignment_ = NGUIText.Alignment.Center){

        callBackMethod = callBack;

        this.popupTitle.text = popupTitle;

        this.popupMessage.text = popupMessage_;

        WebViewController.SetVisibliltyWebView(false);

        popupMessage.alignment = alignment_;
        string isShowAnimation = PlayerPrefs.GetString("option_show_animation");

        if(!isShowing)
        {
            isShowing = true;
            isPlayingAnim = true;

            // 座標をリセット
            this.transform.position = new Vector3(0,0,0);

            // Without an animator, the open-finished handler is called at once, so the popup still
            // ends up in its opened state.
            if (animator)
            {
                animator.SetTrigger("open");       
			}else{
                OnOpenAnimationFinished();
			}
        }
        // Resets the scroll view on every call, so a replaced message starts from the top.
        this.uiScrollView.ResetPosition();

    }

    public override void OnPressedCloseButton(){

        // The callback runs before Close, while the popup still exists.
        if(callBackMethod!=null){
            callBackMethod();
        }

        this.Close();
    }

    public override void OnOpenAnimationFinished(){

        base.OnOpenAnimationFinished();

    }
    public override void OnCloseAnimationFinished()
    {
        // The whole GameObject is destroyed after closing, so an instance is not reused once it
        // has closed.
        Object.Destroy(this.gameObject);
    }
}
