/*
 * Holds a box's three coloured planes and its shutter. Start records the shutter's open pose,
 * SetColor tints all three planes, and OpenShutter tweens the shutter to that pose. OpenShutter
 * relies on Start having run, since the pose fields stay zero until then.
 */
using Holoville.HOTween;
using UnityEngine;

public class RebuildAnimationContainer : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer frontPlane;    // 正面の板
    [SerializeField]
    private MeshRenderer sideFrontPlane;    // 横前の板
    [SerializeField]
    private MeshRenderer sideBackPlane; // 横奥の板

    [SerializeField]
    public Transform SutterContainer;  // シャッターの親

    private Vector3 ShutterOpenPosition;
    private Vector3 ShutterOpenScale;


    void Start()
    {
        // The open pose keeps the shutter's current y and z, moves x to 0.3 and squashes the
        // height to 5%.
        ShutterOpenPosition = SutterContainer.localPosition;
        ShutterOpenPosition.x = 0.3f;
        ShutterOpenScale = new Vector3(1f, 0.05f, 1f);
    }

    /// <summary>
    /// モデル入手のレアリティに合わせた色付けをする。
    /// </summary>
    /// <param name="col"></param>
    public void SetColor(Color col)
    {
        // Renderer.material gives each renderer its own material instance, so other objects
        // sharing the material keep their colour.
        frontPlane.material.color = col;
        sideFrontPlane.material.color = col;
        sideBackPlane.material.color = col;
    }

    /// <summary>
    /// シャッターを開ける演出
    /// </summary>
    public void OpenShutter()
    {
        float duration = 0.4f;

        // Position and scale tween together, starting after 0.3 s and finishing 0.7 s after the
        // call.
        HOTween.To(SutterContainer, duration, new TweenParms()
                            .Ease(EaseType.EaseInQuad)
                            .Delay(0.3f)
                            .Prop("localPosition", ShutterOpenPosition)
                            .Prop("localScale", ShutterOpenScale)
                            );

    }
}
