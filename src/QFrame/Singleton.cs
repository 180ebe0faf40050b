/*
 * Lazily creates one shared instance of T for each closed generic type on the first read of
 * Instance. Destroy only clears the stored reference, so the next read builds a fresh object.
 */
namespace QFrame
{

    /// <summary>
    /// 单例
    /// </summary>
    public class Singleton<T> where T : class
    {

        /// <summary>
        /// 实例
        /// </summary>
        private static T m_Instance = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        protected Singleton()
        {
        }

        /// <summary>
        /// 通过单例模式创建实例
        /// </summary>
        public static T Instance
        {
            get
            {
                // Creation happens only while the field is null, which is also the state Destroy
                // leaves it in.
                if (m_Instance == null)
                {
                    //true的意思是允许调用，非public构造函数
                    m_Instance = (T)System.Activator.CreateInstance(typeof(T), true);
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 摧毁实例
        /// </summary>
        public static void Destroy()
        {
            m_Instance = null;
        }

    }

}
