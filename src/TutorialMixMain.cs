/*
 * Shows one sprite on both a main image and its shadow, and forwards status-view requests to the
 * state 125 controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Evmelio;

public class TutorialMixMain : MonoBehaviour {

    [SerializeField]
    Evmelio.Tutorial.TutorialState125Controller tutorialState125Controller;
    [SerializeField]
    Image image;
    [SerializeField]
    Image shadowImage;

    public void SetSprite(Sprite sprite) {
        image.sprite = sprite;
        shadowImage.sprite = sprite;
    }

    public void OpenStatusView() {
        tutorialState125Controller.OpenStatusView();
    }
}
