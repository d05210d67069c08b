using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the dock's 3D view into a texture shown on the home screen; the objects it covers are
/// hidden while it is shown.
/// </summary>
public class DockRenderTextureManager : MonoBehaviour
{
	public Camera renderCamera;			// 3D描画カメラ
	public RenderTexture renderTexture;
	public UITexture[] viewTextures;	// 描画先

	/// <summary>
	/// Shows the view in the viewIndex-th texture and hides hideObjects.
	/// </summary>
	public void InitRenderTextureView(List<GameObject> hideObjects, int viewIndex)
	{
		foreach (GameObject hideObject in hideObjects)
		{
			hideObject.SetActive(false);
		}
		renderCamera.targetTexture = renderTexture;
		viewTextures[viewIndex].mainTexture = renderTexture;
	}
}
