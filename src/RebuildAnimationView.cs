using System;
using UnityEngine;

/// <summary>
/// The rebuild result motion: shows the unit that came out, and reports through the callback
/// given to SetData when its Animator reaches the end of the motion.
/// </summary>
public class RebuildAnimationView : MonoBehaviour
{
    public UITexture unitTexture;   // ユニット画像
    public UILabel unitNameLabel;   // ユニット名

    private Action _onAnimationFix;

    public void SetData(RebuildAnimationEntity.RebuildAnimationData data, Action onAnimationFix)
    {
        unitTexture.mainTexture = data.unit_texture;
        unitNameLabel.text = data.unit_name;
        _onAnimationFix = onAnimationFix;
    }

    /// <summary>
    /// Animation event at the end of the motion.
    /// </summary>
    private void AnimationFix()
    {
        if (_onAnimationFix != null)
        {
            _onAnimationFix();
        }
    }
}
