/*
 * Shows a confirmation popup whose message depends on the scene name and, on confirmation, passes
 * the pending selection to that scene's manager before closing. Start opens it through Toggle and
 * sets the CheckText label for DockPilotSale, DockMSMix and DockPRMix; in DockSale the label keeps
 * its existing text. OnPressedDesitionBtn calls SelectMSIcon in the two sale scenes or
 * SelectMSIcon_forSR in the two mix scenes. It then calls removeMenu, which plays the close sound
 * and destroys the object tagged MessagePopPanel.
 */
using Evmelio.Common;
using System;
using UnityEngine;

public class SrChkPopScript : MonoBehaviour
{
    private bool isShowing;
    public Animator animator;

    private void Start()
    {
        this.Toggle();
        if (Application.loadedLevelName == "DockPilotSale")
        {
            GameObject.Find("CheckText").GetComponent<UILabel>().text = "SR以上のパイロットを選択しようとしています。\n本当にこのパイロットを除隊対象に加えますか？";
        }
        else if (Application.loadedLevelName == "DockMSMix")
        {
            GameObject.Find("CheckText").GetComponent<UILabel>().text = "SR以上のMSを選択しようとしています。本当にこのＭＳを素材にして強化しますか？";
        }
        else if (Application.loadedLevelName == "DockPRMix")
        {
            GameObject.Find("CheckText").GetComponent<UILabel>().text = "SR以上のパイロットを選択しようとしています。本当にこのパイロットを利用して強化しますか？";
        }
    }

    /// <summary>
    /// Opening moves the popup to its local origin and fires "start"; closing only fires "close".
    /// </summary>
    public void Toggle()
    {
        if (!this.isShowing)
        {
            base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        }
        else
        {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }

    public void removeMenu(bool silent = false)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    /// <summary>
    /// In any other scene no manager is called, but the popup still closes.
    /// </summary>
    public void OnPressedDesitionBtn()
    {
        if (Application.loadedLevelName == "DockSale")
        {
            GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>().SelectMSIcon();
        }
        else if (Application.loadedLevelName == "DockPilotSale")
        {
            GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().SelectMSIcon();
        }
        else if (Application.loadedLevelName == "DockMSMix")
        {
            GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().SelectMSIcon_forSR();
        }
        else if (Application.loadedLevelName == "DockPRMix")
        {
            GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().SelectMSIcon_forSR();
        }
        this.removeMenu(false);
    }
}
