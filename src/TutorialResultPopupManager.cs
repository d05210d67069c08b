/*
 * Shows a tutorial result popup. Start calls Toggle, which moves the popup to the local origin and
 * fires the "start" trigger, and a second Toggle fires "close". removeMenu plays the close sound,
 * moves the popup to x = 1000, destroys the object tagged MessagePopPanel and advances
 * MSPilotTutorial.currentStep.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Util;
using Evmelio.Dock;

public class TutorialResultPopupManager : MonoBehaviour
{
    bool isShowing = false;
    public Animator animator;

    void Start()
    {
        Toggle();
    }

    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(
            SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));

		MSPilotTutorial.currentStep++;

    }

    public void Toggle()
    {
        if (!isShowing)
        {
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            animator.SetTrigger("close");
            isShowing = false;
        }
    }
}
