/*
 * While pressed, the item's collider is off; on release the enclosing UIGrid repositions it,
 * unless the last hit was a DropZoneManager collider other than the parent's BoxCollider.
 */
using UnityEngine;

public class DraggableItem : MonoBehaviour
{
    void OnPress(bool pressed)
    {
        // ドラッグアンドドロップスクリプトの影響を受けないように、当たり判定を無効にする
        GetComponent<Collider>().enabled = !pressed;

        if (!pressed)
        {
            Collider collider = UICamera.lastHit.collider;
            if (collider == gameObject.transform.parent.GetComponentInParent<BoxCollider>()
                || collider == null || collider.GetComponent<DropZoneManager>() == null)
            {
                UIGrid grid = NGUITools.FindInParents<UIGrid>(gameObject);
                if (grid != null) grid.Reposition();
            }
        }
    }
}
