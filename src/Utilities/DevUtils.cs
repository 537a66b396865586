/*
 * Small helpers: a color with a new alpha, and fetching a component or adding one when the object
 * has none.
 */
using UnityEngine;

namespace Planes.Utilities
{
    public static class DevUtils
    {
        /// <summary>
        /// Color is a struct, so the caller's value is left unchanged.
        /// </summary>
        public static Color SetAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component, new()
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
