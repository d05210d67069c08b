/*
 * Clears the base mesh, so this UI Graphic draws nothing yet can still be a raycast target.
 */
using UnityEngine;

public class InvisibleGraphic : UnityEngine.UI.Graphic
{
    protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
        vh.Clear();
    }
}
