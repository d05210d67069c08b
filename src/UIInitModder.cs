using UnityEngine;

public class UIInitModder : MonoBehaviour
{
    public int xCutoffZone = 640;

    #region MONO

    void Start()
    {
        // With the default 640 the range is local x -320 to 320, and matching sprites get a fill
        // of 0.55.
        AlterFilledSpritesInRange(true, Mathf.RoundToInt(-(xCutoffZone / 2)), Mathf.RoundToInt(xCutoffZone / 2), 0.55f);

        // Shutdown whenever we are done!
        enabled = false;
    }

    #endregion MONO

    #region EXPOSED FUNCTIONS

    void AlterFilledSpritesInRange(bool horizontal, int min, int max, float newFill)
    {
        // The default GetComponentsInChildren skips inactive objects, so sprites under disabled
        // objects keep their fill.
        foreach (UISprite sprite in GetComponentsInChildren<UISprite>())
        {
            // Sprite must be set to Filled
            if(sprite.type == UIBasicSprite.Type.Filled)
            {
                // This way we can have it ignore sprites we just don't care about whatsoever.
                if(DirtyWork.IsInIncRange(sprite.transform.localPosition.x, min, max)
                && sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal)
                {
                    sprite.fillAmount = newFill;
                }
            }
        }
    }

    #endregion EXPOSED FUNCTIONS
}
