using UnityEngine;

namespace Jalnetro.Base
{
    /// <summary>
    /// The loading overlay a scene shows until its content is ready; DestroySelf removes it.
    /// </summary>
    public class LoadingView : MonoBehaviour
    {
        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
