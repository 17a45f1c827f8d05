/*
 * Sets the layer on an object and, depth-first, on every child below it, including inactive ones;
 * null does nothing.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        if (gameObject != null)
        {
            gameObject.layer = layer;
            foreach (Transform item in gameObject.transform)
            {
                SetLayerRecursively(item.gameObject, layer);
            }
        }
    }
}
