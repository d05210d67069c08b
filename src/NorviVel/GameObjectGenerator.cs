using UnityEngine;

namespace NorviVel
{
    public static class GameObjectGenerator
    {
        /// <summary>
        /// Makes a copy of prefab under parent, keeping the prefab's local position, rotation and
        /// scale.
        /// </summary>
        public static GameObject Generate(GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent, false);
        }
    }
}
