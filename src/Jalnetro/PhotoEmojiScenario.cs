using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        /// <summary>
        /// 拍照表情
        /// 结构:
        ///    头部动作
        ///      + 部分眼睛表情-珍珠
        ///      + 部分眼睛表情-眼尾
        /// </summary>
        [System.Serializable]
        public class PhotoEmojiScenario : MonoBehaviour
        {
            /// <summary>
            /// 参数结构
            /// </summary>
            [System.Serializable]
            public class PhotoEmojiAnim
            {
                /// <summary>
                /// 头部动画
                /// </summary>
                public AnimationClip headAnimClip;

                /// <summary>
                /// 眼睛动画
                /// </summary>
                public AnimationClip[] eyeAnimClips;
            }

            /// <summary>
            /// Head clip plus the eye clips that play with it for one photo emoji.
            /// </summary>
            public PhotoEmojiAnim photoEmojiAnim;
        }
    }
}
