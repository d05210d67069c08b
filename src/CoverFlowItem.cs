/*
 * Each frame, scales, pushes back in depth and greys one child of a cover-flow table according to
 * its distance from the table's centre along the scroll axis, which the table reports as
 * direction.
 */
using UnityEngine;

public class CoverFlowItem : MonoBehaviour
{
	public float OriginalScale;
	public float downScale = 0.1f;
	public float zaxisScale = 100f;
	public Color fadeColor = new Color(0.66f, 0.66f, 0.66f, 0);
	
	public int index {
		get {
			// Yields this item's position among its parent's children, or -1 if it is not found
			// there.
			int result = -1;
			for (int i = 0, imax = transform.parent.childCount; i < imax; i++) {
				if (transform == transform.parent.GetChild(i)) {
					result = i;
					break;
				}
			}
			return result;
		}
	}
	
	private Vector3 scale;
	private float cellSize;
	private int direction;
	private UITexture texture;

	void Start ()
	{
		scale = new Vector3(OriginalScale, OriginalScale, 1.0f);
		direction = transform.parent.GetComponent<CoverFlowTable>().direction;
		cellSize = direction == 0 ? GetComponentInChildren<BoxCollider>().size.x : GetComponentInChildren<BoxCollider>().size.y;
		texture = GetComponentInChildren<UITexture>();
	}

	void Update ()
	{
		Vector3 distanceToCenter = transform.localPosition + transform.parent.localPosition;

		float disAbs = Mathf.Clamp(Mathf.Abs(direction == 0 ? distanceToCenter.x : distanceToCenter.y), 0, cellSize);

		// realZscale runs from 0 at the centre to 1 at one cell away; e.g. cellSize 200 and disAbs
		// 50 give 0.25, so z is 25 with zaxisScale 100 and the scale is (200 - 5) / 200 = 0.975 of
		// the original.
		float realZscale = 1 - (cellSize - disAbs) / cellSize;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, realZscale * zaxisScale);
		transform.localScale = (cellSize - disAbs * downScale) / cellSize * scale;
		
		texture.color = Color.white - realZscale * fadeColor;
	}
}
