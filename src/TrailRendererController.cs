/*
 * Spawns beam objects under this transform and tweens each one in a straight line across the area.
 * When a tween completes, it destroys that beam and spawns a new one. Start launches one chain
 * immediately and a second after 1.5 seconds, so two beams keep cycling from then on.
 */
using UnityEngine;
using DG.Tweening;

public class TrailRendererController : MonoBehaviour
{
    [SerializeField]
    private GameObject rendererObject;
    int randomPattern;
    Vector3 fastPoint = Vector3.zero;
    Vector3 lastPoint = Vector3.zero;

    /// <summary>
    /// The x and y extents of the travel area in local units. Each beam starts and ends on or along
    /// these edges.
    /// </summary>
    float hightScale = 1100f;
    float wideScale = 700f;

    // Use this for initialization
    void Start()
    {
        PopBeamObject();
        Invoke("PopBeamObject", 1.5f);
    }

    private void PopBeamObject()
    {
        GameObject createBeam = Instantiate(rendererObject);
        createBeam.transform.SetParent(gameObject.transform);

        // The integer overload excludes the upper bound, so this yields 1 to 4. Cases 1 and 2
        // cross vertically between the top and bottom edges, and cases 3 and 4 cross horizontally
        // between the side edges.
        randomPattern = Random.Range(1, 5);
        switch (randomPattern)
        {
            case 1:
                fastPoint = new Vector3(Random.Range(-wideScale, wideScale), hightScale, 0);
                lastPoint = new Vector3(Random.Range(-wideScale, wideScale), -hightScale, 0);
                break;
            case 2:
                fastPoint = new Vector3(Random.Range(-wideScale, wideScale), -hightScale, 0);
                lastPoint = new Vector3(Random.Range(-wideScale, wideScale), hightScale, 0);
                break;
            case 3:
                fastPoint = new Vector3(wideScale, Random.Range(-hightScale, hightScale), 0);
                lastPoint = new Vector3(-wideScale, Random.Range(-hightScale, hightScale), 0);
                break;
            case 4:
                fastPoint = new Vector3(-wideScale, Random.Range(-hightScale, hightScale), 0);
                lastPoint = new Vector3(wideScale, Random.Range(-hightScale, hightScale), 0);
                break;
            default:
                Debug.Log("?");
                break;
        }
        createBeam.transform.localPosition = fastPoint;
        // Moves linearly over 0.8 seconds. OnComplete destroys this beam and calls PopBeamObject
        // again, which keeps the chain going.
        createBeam.transform.DOLocalMove(lastPoint, 0.8f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(createBeam);
            PopBeamObject();
        });
    }
}
