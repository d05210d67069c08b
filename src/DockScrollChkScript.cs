/*
 * Every frame, each grid child except drop icons has its collider and sprites turned off when its
 * world y lies outside -1 to 1, and turned back on inside that range, so only icons near the
 * viewport draw and take touches.
 */
using UnityEngine;
public class DockScrollChkScript : MonoBehaviour {
	
	void Update () {
		
		BetterList<Transform> childList = gameObject.GetComponent<UIGrid>().GetChildList();
		
		foreach( Transform child in childList ){
			if( child.tag == "DropIcon" ){
				continue;
			}
			if( child.position.y < -1 || child.position.y > 1 ){
				child.gameObject.GetComponent<BoxCollider>().enabled = false;
				child.GetComponent<UISprite>().enabled = false;
				child.Find("MS").GetComponent<UITexture>().enabled = false;
				// The Pilot child is optional, so it is looked up before its texture is changed.
				if( child.Find("Pilot") ){
					child.Find("Pilot").GetComponent<UITexture>().enabled = false;
				}
				child.Find("Rarity").GetComponent<UISprite>().enabled = false;
				child.Find("Type").GetComponent<UISprite>().enabled = false;
			} else{
				child.gameObject.GetComponent<BoxCollider>().enabled = true;
				child.GetComponent<UISprite>().enabled = true;
				child.Find("MS").GetComponent<UITexture>().enabled = true;
				if( child.Find("Pilot") ){
					child.Find("Pilot").GetComponent<UITexture>().enabled = true;
				}
				child.Find("Rarity").GetComponent<UISprite>().enabled = true;
				child.Find("Type").GetComponent<UISprite>().enabled = true;
			}
		}
	}
}
