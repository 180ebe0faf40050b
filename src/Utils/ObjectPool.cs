using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Hands out new copies of prefabs; callers destroy them themselves.
    /// </summary>
    public class ObjectPool
    {
        public static readonly ObjectPool instance = new ObjectPool();

        private ObjectPool()
        {
        }

        /// <summary>
        /// A new copy of the prefab (unparented), returned as its component T; null when the
        /// prefab is missing or has no T.
        /// </summary>
        public T Spawn<T>(GameObject prefab) where T : Component
        {
            if (prefab == null)
            {
                Debug.LogError("ObjectPool::Spawn prefab is null");
                return null;
            }
            GameObject go = Object.Instantiate(prefab);
            return go.GetComponent<T>();
        }
    }
}
