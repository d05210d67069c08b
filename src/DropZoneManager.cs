/*
 * Moves any dropped object that has a DraggableItem under this object's ScrollView/Grid and
 * re-lays that grid, when it has a UIGrid, so the item lines up with its siblings.
 */
using UnityEngine;

public class DropZoneManager : MonoBehaviour {
	public void OnDrop(GameObject dropped) {
		var draggableItem = dropped.GetComponent<DraggableItem>();
		if (draggableItem == null) {
			return;
		}

		dropped.transform.parent = gameObject.transform.Find("ScrollView/Grid");
		UIGrid ugrid = dropped.transform.parent.GetComponent<UIGrid>();
		if(ugrid != null) {
			ugrid.Reposition();
		}
	}
}
