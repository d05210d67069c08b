/*
 * Distance metric for a 2D KD-tree: between two points, and from a point to the box given by min
 * and max.
 */
using UnityEngine;

namespace Gamelogic.Internal.KDTree
{
    public interface IDistanceFunction
    {
        float Distance(Vector2 p1, Vector2 p2);
        float DistanceToRectangle(Vector2 point, Vector2 min, Vector2 max);
    }
}
