/*
 * Plays the event button sound and opens the bonus tutorial web view page when the start bonus
 * button is pressed.
 */
using UnityEngine;
using FenvaTo.ServerRequest;
using MiniJSON;

public class StartBonusManager : MonoBehaviour
{

    public UIPanel panel;

    public void OnPressedStartBonusButton()
    {
        SoundManagerScript.Instance.PlaySEonPushEventButton();
				
			LoadTargetControl.LoadTarget("webview:/bonus_tutorial/sheet/index/1/", false, true);
    }

}
