using UnityEngine;

/// <summary>
/// 選択中を表すインジケーター. ループ再生する
/// </summary>
public class RepeatIndicator : MonoBehaviour
{
    /// <summary>
    /// 再生するスプライトの参照
    /// </summary>
    public UIAtlas atlas;

    /// <summary>
    /// 再生するスプライトの名前
    /// </summary>
    /// <value>The indicator sprite.</value>
    public UISprite indicatorSprite;

    /// <summary>
    /// 再生するスプライトの名前
    /// </summary>
    /// <value>The first sprite name.</value>
    public string firstSpriteName;

    /// <summary>
    /// 再生するスプライトの名前
    /// </summary>
    /// <value>The secode sprite name.</value>
    public string secondeSpriteName;

    /// <summary>
    /// スプライト切り替え時間
    /// </summary>
    public float changeTime = 1f;

    // Use this for initialization
    void Start()
    {
        // The first switch happens after changeTime seconds and repeats every changeTime. With 1,
        // that is at 1s, 2s, 3s, and so on.
        InvokeRepeating("ChangeSpriteName", changeTime, changeTime);
    }

    /// <summary>
    /// スプライト切り替え
    /// </summary>
    private void ChangeSpriteName()
    {
        // Repeating stops for good once the sprite is gone or unassigned.
        if (indicatorSprite == null)
        {
            this.CancelInvoke();
            return;
        }

        // The sprite alternates only while its current name is one of the two. Any other name
        // stays unchanged on every tick.
        if (indicatorSprite.spriteName.Equals(firstSpriteName))
        {
            indicatorSprite.atlas = atlas;
            indicatorSprite.spriteName = secondeSpriteName;
        }
        else if (indicatorSprite.spriteName.Equals(secondeSpriteName))
        {
            indicatorSprite.atlas = atlas;
            indicatorSprite.spriteName = firstSpriteName;
        }
    }

}
