/*
 * Wraps the NGUI UITexture on the same object, which Awake caches before anything else can use it.
 * Callers give it textures through SetImageFromTexture2D, and while IsChangeColor equals 1 the
 * widget is marked changed every frame.
 */
using UnityEngine;
using DG.Tweening;
using FenvaTo;

public class AwakeAnimationAbstructImageView : MonoBehaviour
{

    protected UITexture img;

    [UnityEngine.SerializeField]
    bool _isMakePixelPerfect = true;

    protected int isChangeColor;

    public int IsChangeColor
    {
        get
        {
            return isChangeColor;
        }
        set
        {
            isChangeColor = value;
        }
    }

    void Awake()
    {
        img = this.GetComponent<UITexture>();
    }
    void Update()
    {
        if (isChangeColor == 1)
        {
            img.MarkAsChanged();
        }

    }

    public void SetImageFromTexture2D (Texture2D tex)
    {
        img.mainTexture = tex;
        // When this flag is set, the widget is resized to the texture's pixel size, so tex must be
        // non-null.
        if (_isMakePixelPerfect)
        {
            img.SetDimensions(tex.width, tex.height);
        }
    }
}
