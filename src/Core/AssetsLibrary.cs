using UnityEngine;

namespace Core
{
    public static class AssetsLibrary
    {
        /// <summary>
        /// Loads an asset from a Resources folder; null when there is none at the path.
        /// </summary>
        public static T LoadResource<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
