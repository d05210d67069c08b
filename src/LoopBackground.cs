/*
 * Scrolls this object's main texture offset by Scroll per second, adding up the offset so the
 * image keeps moving.
 */
using UnityEngine;

public class LoopBackground : MonoBehaviour {
	
	public Vector2 Scroll = new Vector2(0.05f,0);
	
	private Vector2 Offset = new Vector2(0,0);
	
	void Update () 
	{ 
		Offset += Scroll * Time.deltaTime;
		gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Offset);
	}
}
