/*
 * Adds GameObject helpers. One returns the existing component of a type, or adds one if none is
 * present. The other sets a layer on an object and, through recursion, on all of its descendants.
 */
using UnityEngine;

namespace Core
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
                child.gameObject.SetLayerRecursively(layer);
        }
    }
}
