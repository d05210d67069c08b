/*
 * Handles a tap on one news row: it plays the cell sound and, when NewsPopup assigned a link,
 * loads that target.
 */
using Evmelio.Api.User;
using UnityEngine;
using Evmelio.Manager;
using Evmelio.Api.Common;
using FenvaTo.ServerRequest;

public class NewsPopupCell : MonoBehaviour {

    public UILabel titleLabel;

    public UILabel descLabel;

    [HideInInspector] 
    public string linkString;

    public void OnPressedCell()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_NEWS_CELL.GetSoundName(),
            AudioClipLoader.Instance);
        // An empty link still plays the sound but goes nowhere.
        if (string.IsNullOrEmpty(linkString))
        {
            return;
        }
        LoadTargetControl.LoadTarget(linkString);
    }
}
