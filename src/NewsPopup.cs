/*
 * Builds a list popup: Show sets the title, creates one NewsPopupCell per news entry under
 * parentTransform with that entry's title and link, and then runs the base opening.
 */
using Evmelio.Api.User;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
using Evmelio.Api.Common;
using HtmlAgilityPack;

public class NewsPopup : AbstractPopup
{
    public GameObject cellPrefab;

    public Transform parentTransform;
    
    public UILabel popupTitle;

    public void Show(string popupTitle, News[] news_)
    {
        this.popupTitle.text = popupTitle;
        // A null or empty array still opens the popup, just with no cells.
        if (news_ != null && news_.Length > 0)
        {
            foreach (var news in news_)
            {
                var cellObj = Instantiate(cellPrefab);
                cellObj.transform.parent = parentTransform;
                // Assigning parent keeps the world scale, so local scale is reset to one to make
                // cells take the parent's scale.
                cellObj.transform.localScale = Vector3.one;
                var cell = cellObj.GetComponent<NewsPopupCell>();
                cell.titleLabel.text = news.title;
                cell.linkString = news.link;
            }
        }

        base.Show();
    }

    public override void OnPressedCloseButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(),
            AudioClipLoader.Instance);
        Close();
    }
    
    public override void OnOpenAnimationFinished()
    {
        base.OnOpenAnimationFinished();
    }
    
    public override void OnCloseAnimationFinished()
    {
        base.OnCloseAnimationFinished();
        // The popup object is destroyed once closing ends, so each instance is shown only once.
        Destroy(gameObject);
    }
}
