using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        /// <summary>
        /// 拍照情景
        /// 结构:
        ///     动作
        /// </summary>
        public class PhotoPoseScenario : MonoBehaviour
        {

            /// <summary>
            /// 身体动作
            /// </summary>
            public AnimationClip bodyAnimClip;
        }
    }
}
