/*
 * Gives each subclass a static Instance, found by searching the scene on first use and then
 * cached. A destroyed instance compares equal to null, so the search runs again.
 */
using UnityEngine;

namespace Planes.Utilities
{
    public class PlanesSingleton<T> : MonoBehaviour where T : PlanesSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
