/*
 * Displays a given sprite on a single material image slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMixMaterial : MonoBehaviour {

    [SerializeField]
    Image image;
    
    public void SetSprite(Sprite sprite) {
        image.sprite = sprite;
    }
}
