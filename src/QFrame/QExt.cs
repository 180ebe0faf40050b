using UnityEngine;

namespace QFrame
{
    public static class QExt
    {
        /// <summary>
        /// Same as QFrame.Path.GetFileName, as an extension on the path text.
        /// </summary>
        public static string GetFileName(this string path, bool withoutExtension)
        {
            return Path.GetFileName(path, withoutExtension);
        }

        /// <summary>
        /// The object's component of type T, added first when it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
