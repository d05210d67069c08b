/*
 * Holds inspector references for a tutorial guide overlay; it has no behaviour of its own.
 */
using UnityEngine;

public class TutorialInduceCamera : MonoBehaviour {
    public GameObject blackEffectGameObject;
    public GameObject arrowGameObject;
    public GameObject induceRootGameObject;
    public UIButton induceButton;
    public Transform originButtonParent;
}
