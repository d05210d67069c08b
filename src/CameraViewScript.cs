/*
 * Fits the attached Camera's viewport to a virtual screen of m_virtualDeviceWidth by
 * m_virtualDeviceHeight by letterboxing, every frame, so the shape of the virtual screen is kept
 * whatever the real screen's shape. When the real screen is taller than the virtual aspect, the
 * viewport height shrinks and the anchor picks a vertical offset. When it is wider, the width
 * shrinks and the anchor picks a horizontal offset. When the aspects match, the full rect is used.
 */
using UnityEngine;

public class CameraViewScript : MonoBehaviour
{
	public enum LetterBoxAnchor{
		CENTER_CENTER,
		CENTER_BOTTOM,
		CENTER_TOP,
		RIGHT_CENTER,
		RIGHT_BOTTOM,
		RIGHT_TOP,
		LEFT_CENTER,
		LEFT_BOTTOM,
		LEFT_TOP
	}
	
	public LetterBoxAnchor m_anchor;
	
	public float m_virtualDeviceWidth = 640;//画面サイズ基準
	public float m_virtualDeviceHeight = 960;
	public bool m_isAdjustOrthographicSize = true;//Cameraのportraitを指定する場合、true
	


	// Use this for initialization
	void Start () {
		// Applies the viewport once here so it is set without waiting for the first Update.
		Update ();
	}
	
	// Update is called once per frame
	void Update () {
	
		// The camera is looked up each frame; with no Camera component nothing is changed.
		var camera = gameObject.GetComponent<Camera> ();
		if (camera == null) {
			return;
		}

		// With the defaults 640/960 this is about 0.667.
		var viewAspect = m_virtualDeviceWidth / m_virtualDeviceHeight;
		var letterboxViewRectangle = new Rect (0, 0, 1, 1);

		//天地を表示する黒い枠が上下だったら
		if ((Screen.height * viewAspect) > Screen.width) {
			var height = Screen.width / (viewAspect * Screen.height);
			letterboxViewRectangle.height = height;
			switch(m_anchor){
			case LetterBoxAnchor.CENTER_CENTER:
			case LetterBoxAnchor.RIGHT_CENTER:
			case LetterBoxAnchor.LEFT_CENTER:
				letterboxViewRectangle.y = (1 - height) / 2.0f;
				break;

			case LetterBoxAnchor.CENTER_TOP:
			case LetterBoxAnchor.RIGHT_TOP:
			case LetterBoxAnchor.LEFT_TOP:
				// In this branch, BOTTOM anchors (and any value not listed) keep y = 0.
				letterboxViewRectangle.y = 1 - height;
				break;
			}
		} else if ((Screen.height * viewAspect) < Screen.width) {
			// Example: a 1024x768 screen gives 768*0.667=512 < 1024, so width=0.5; center anchors
			// get x=0.25, right anchors x=0.5 and left anchors keep x=0.
			var width = (Screen.height * viewAspect) / Screen.width;
			letterboxViewRectangle.width = width;

			switch(m_anchor){
			case LetterBoxAnchor.CENTER_CENTER:
			case LetterBoxAnchor.CENTER_BOTTOM:
			case LetterBoxAnchor.CENTER_TOP:
				letterboxViewRectangle.x = (1 - width) / 2.0f;
				break;
			
			case LetterBoxAnchor.RIGHT_CENTER:
			case LetterBoxAnchor.RIGHT_BOTTOM:
			case LetterBoxAnchor.RIGHT_TOP:
				letterboxViewRectangle.x = 1 - width;
				break;
			}
		}

		camera.rect = letterboxViewRectangle;

		if (m_isAdjustOrthographicSize) {
			// Half the virtual height means the viewport shows exactly m_virtualDeviceHeight world
			// units from top to bottom.
			camera.orthographicSize = m_virtualDeviceHeight / 2.0f;
		}

	}
}
