/*
 * Gives a MonoBehaviour type one shared instance. The getter reuses an object of the type found in
 * the scene or creates a new GameObject carrying it. Awake registers the first instance and
 * destroys the GameObject of any later duplicate.
 */
using UnityEngine;

namespace QFrame
{

    /// <summary>
    /// MonoBehaviour 继承的 单例模式
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// 实例
        /// </summary>
        private static T _instance;
        [SerializeField]
        protected bool permanent = false;//永久保留，不会在场景切换时被删除
        private bool m_IsDestroy = false;
        /// <summary>
        /// 单一实例
        /// </summary>
        public static T instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed object as null, so after
                // the instance is destroyed the next access finds or creates a new one.
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject("[" + typeof(T).Name + "]");
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Awake
        /// </summary>
        protected virtual void Awake()
        {
            if (this.permanent)
            {
                DontDestroyOnLoad(gameObject);
            }
            if (_instance == null)
            {
                _instance = this as T;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                // Destroy only takes effect later in the frame, so this flag lets callers see that
                // this duplicate is on its way out.
                m_IsDestroy = true;
            }
        }

        /// <summary>
        /// 是否已经Destroy
        /// </summary>
        /// <returns></returns>
        public bool IsDestroy()
        {
            return m_IsDestroy;
        }
    }

}
