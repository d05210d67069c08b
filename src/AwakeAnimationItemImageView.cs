/*
 * Forwards texture assignment and the colour-refresh switch to the referenced base image view, so
 * each cloned item cell is driven through one component.
 */
using UnityEngine;

public class AwakeAnimationItemImageView : MonoBehaviour
{

    [SerializeField]
    private AwakeAnimationAbstructImageView itemTexure;

    public void SetItemTexture(Texture2D tex) {
        itemTexure.SetImageFromTexture2D(tex);
    }

    public void SetIsChangeColor(int value)
    {
        itemTexure.IsChangeColor = value;
    }


}
