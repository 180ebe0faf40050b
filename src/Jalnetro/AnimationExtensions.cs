/*
 * Coroutine extensions on Unity's legacy Animation component that step a clip by hand instead of
 * letting it play. Each one sets the clip state's speed to 0, starts it and waits one frame. Then,
 * on each following frame, it writes AnimationState.time to the next fixed step and yields. The
 * OnUpdateFrame callback gets true before every step and false once when stepping ends or cannot
 * start, so a caller can count frames and detect completion. The coroutines must be driven by
 * StartCoroutine, since every yield return null is one rendered frame; Play and SetAnimClip
 * instead swap the component's default clip and set its start time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        /// <summary>
        /// Receives true just before each stepped frame and false once after the last step, or at
        /// once when no state is found; a listener can treat false as the completion signal.
        /// </summary>
        public delegate void OnUpdateFrame(bool bEnterFrame);
        public static class AnimationExtensions
        {
            /// <summary>
            /// 播放逐帧动画
            /// </summary>
            /// <param name="anim">宿主</param>
            /// <param name="clip">播放动画的宿主</param>
            /// <param name="onUpdateFrame">帧更新回调</param>
            /// <param name="frameRate">指定帧率</param>
            public static IEnumerator PlayFrameByFrame(this Animation anim, AnimationClip clip, OnUpdateFrame onUpdateFrame = null, int frameRate = 24)
            {
                /// 指定播放动画
                if (clip != null)
                {
                    // A given clip is registered under its own name and made the default, so the
                    // name lookup below finds its state; with null, the component's current
                    // default clip is the one stepped.
                    anim.AddClip(clip, clip.name);
                    anim.clip = clip;
                }

                // The state is looked up by the default clip's name, so the clip added above and
                // the state stepped below are the same one.
                var animState = anim[anim.clip.name];
                if (animState != null)
                {
                    /// 需要将速度设置为0，动画是通过time属性控制
                    animState.speed = 0;

                    /// 开始播放，这个状态，watingforframeend可以生效
                    anim.Play();

                    /// 必须保证在状态播放后，下一次迭代再执行逐帧动画操作，以避免动画卡顿问题
                    yield return null;

                    /// 计算每帧之间的时间，从1开始算
                    var frameTime = 1.0f / frameRate;
                    // frameCount truncates frameRate × clip length: a 1 s clip at 24 fps gives 24
                    // steps ending at time 1.0, while a 1.05 s clip gives (int)25.2 = 25 steps
                    // ending near 1.042 s, so a trailing part-frame is never shown.
                    if (animState != null)
                    {
                        /// 计算总帧数
                        var frameCount = (int)(frameRate * animState.length);

                        /// 改变time属性，控制动画播放进度
                        for (var i = 1; i <= frameCount; i++)
                        {
                            // The callback fires before this step's time is written; steps start
                            // at i = 1, so time 0 itself is never written by this loop.
                            if (onUpdateFrame != null)
                            {
                                onUpdateFrame(true);
                            }

                            if (animState != null)
                                animState.time = frameTime * i;

                            // One step per rendered frame, so real playback speed follows the
                            // game's frame rate, not frameRate: at 60 render fps a 24-step clip
                            // finishes in 0.4 s.
                            yield return null; // 等待一帧时间
                        }


                        /// 一定要在下一帧执行，否则逐帧动画完成回调可能存在问题
                        if (onUpdateFrame != null)
                        {
                            // The completion call comes on the frame after the last step was
                            // written, and one further frame is yielded before the coroutine ends.
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                    else
                    {
                        // This branch reports completion without stepping any frame, keeping the
                        // rule that false is always sent once.
                        if (onUpdateFrame != null)
                        {
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                }
                else
                {
                    // With no state for the clip name nothing is played, but false is still sent
                    // and one frame yielded, so a caller waiting for completion is not left
                    // hanging.
                    if (onUpdateFrame != null)
                    {
                        onUpdateFrame(false);
                    }
                    yield return null;
                }
            }



            /// <summary>
            /// 播放逐帧动画 15FPS -> 10FPS
            /// </summary>
            /// <param name="anim">宿主</param>
            /// <param name="clip">播放动画的宿主</param>
            /// <param name="onUpdateFrame">帧更新回调</param>
            public static IEnumerator PlayFrameByFrame15To10(this Animation anim, AnimationClip clip, OnUpdateFrame onUpdateFrame = null)
            {
                /// 指定播放动画
                if (clip != null)
                {
                    anim.AddClip(clip, clip.name);
                    anim.clip = clip;
                }

                // Same lookup as PlayFrameByFrame: the state of the default clip, which is the
                // given clip when one was passed.
                var animState = anim[anim.clip.name];
                if (animState != null)
                {
                    Help.DebugLog("PlayFrameByFrame15To10 1");
                    /// 需要将速度设置为0，动画是通过time属性控制
                    animState.speed = 0;

                    /// 开始播放，这个状态，watingforframeend可以生效
                    anim.Play();

                    /// 必须保证在状态播放后，下一次迭代再执行逐帧动画操作，以避免动画卡顿问题
                    yield return null;

                    /// 计算每帧之间的时间，从1开始算 1:15
                    var frameTime = 1.0f / 15;
                    // Steps are fixed at 1/15 s whatever the clip's own sample rate; frameCount =
                    // (int)(15 × length), e.g. 15 for a 1 s clip.
                    if (animState != null)
                    {
                        Help.DebugLog("PlayFrameByFrame15To10 2");
                        /// 计算总帧数
                        var frameCount = (int)(15 * animState.length);

                        // Time is rewound to 0 before stepping, unlike PlayFrameByFrame, so a
                        // state left at a later time by an earlier run starts from the beginning.
                        animState.time = 0;

                        /// 改变time属性，控制动画播放进度
                        for (var i = 1; i <= frameCount; i++)
                        {
                            /// 3帧跳过1帧
                            if (i % 3 == 0)
                            {
                                // Every third step is skipped without yielding, so two of each
                                // three steps are shown. For a 1 s clip, i =
                                // 1,2,4,5,7,8,10,11,13,14 are shown: ten frames instead of
                                // fifteen, with the pose jumping from 2/15 to 4/15 s. When
                                // frameCount is a multiple of 3, the last step (time = length) is
                                // skipped, so the clip ends at 14/15 s. Skipped steps get no
                                // callback, so a listener counting true calls sees 10.
                                continue;
                            }

                            if (onUpdateFrame != null)
                            {
                                onUpdateFrame(true);
                            }

                            if (animState != null)
                                animState.time = frameTime * i;

                            yield return null; // 等待一帧时间
                        }

                        /// 一定要在下一帧执行，否则逐帧动画完成回调可能存在问题
                        if (onUpdateFrame != null)
                        {
                            // As in the other variants, false comes one frame after the last shown
                            // step.
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                    else
                    {
                        Help.DebugLog("PlayFrameByFrame15To10 3");
                        if (onUpdateFrame != null)
                        {
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                }
                else
                {
                    // No state found: false is sent and one frame yielded without playing.
                    Help.DebugLog("PlayFrameByFrame15To10 4");
                    if (onUpdateFrame != null)
                    {
                        onUpdateFrame(false);
                    }
                    yield return null;
                }
            }

            /// <summary>
            /// 播放逐帧动画 15FPS
            /// </summary>
            /// <param name="anim">宿主</param>
            /// <param name="clip">播放动画的宿主</param>
            /// <param name="onUpdateFrame">帧更新回调</param>
            public static IEnumerator PlayFrameByFrameAllTo15FPS(this Animation anim, AnimationClip clip, OnUpdateFrame onUpdateFrame = null)
            {
                /// 指定播放动画
                if (clip != null)
                {
                    anim.AddClip(clip, clip.name);
                    anim.clip = clip;
                }

                // State of the default clip, the given clip when one was passed.
                var animState = anim[anim.clip.name];
                if (animState != null)
                {
                    /// 需要将速度设置为0，动画是通过time属性控制
                    animState.speed = 0;

                    /// 开始播放，这个状态，watingforframeend可以生效
                    anim.Play();

                    /// 必须保证在状态播放后，下一次迭代再执行逐帧动画操作，以避免动画卡顿问题
                    yield return null;

                    /// 计算每帧之间的时间，从1开始算 1:15
                    var frameTime = 1.0f / 15;
                    // Steps every 1/15 s with frameCount = (int)(15 × length). Unlike the 15To10
                    // variant there is no rewind to 0 and no skipped steps, so a 1 s clip gives 15
                    // true callbacks.
                    if (animState != null)
                    {
                        /// 计算总帧数
                        var frameCount = (int)(15 * animState.length);

                        /// 改变time属性，控制动画播放进度
                        for (var i = 1; i <= frameCount; i++)
                        {
                            if (onUpdateFrame != null)
                            {
                                onUpdateFrame(true);
                            }

                            if (animState != null)
                                animState.time = frameTime * i;

                            yield return null; // 等待一帧时间
                        }


                        /// 一定要在下一帧执行，否则逐帧动画完成回调可能存在问题
                        if (onUpdateFrame != null)
                        {
                            // Completion is sent once, after the final step's frame.
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                    else
                    {
                        if (onUpdateFrame != null)
                        {
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                }
                else
                {
                    // No state for the clip name: completion is reported without stepping.
                    if (onUpdateFrame != null)
                    {
                        onUpdateFrame(false);
                    }
                    yield return null;
                }
            }

            /// <summary>
            /// 播放逐帧动画 15FPS，b3Times为true时播放3遍
            /// </summary>
            /// <param name="anim">宿主</param>
            /// <param name="clip">播放动画的宿主</param>
            /// <param name="onUpdateFrame">帧更新回调</param>
            public static IEnumerator PlayFrameByFrame15FPS(this Animation anim, AnimationClip clip, bool b3Times, OnUpdateFrame onUpdateFrame = null)
            {

                /// 指定播放动画
                if (clip != null)
                {
                    anim.AddClip(clip, clip.name);
                    anim.clip = clip;
                }

                // State of the default clip, the given clip when one was passed.
                var animState = anim[anim.clip.name];
                if (animState != null)
                {
                    Help.DebugLog("PlayFrameByFrame15FPS 1");
                    /// 需要将速度设置为0，动画是通过time属性控制
                    animState.speed = 0;

                    /// 开始播放，这个状态，watingforframeend可以生效
                    anim.Play();
                    Help.DebugLog("PlayFrameByFrame15FPS 1.1");

                    /// 必须保证在状态播放后，下一次迭代再执行逐帧动画操作，以避免动画卡顿问题
                    yield return null;
                    Help.DebugLog("PlayFrameByFrame15FPS 1.2");

                    /// 计算每帧之间的时间，从1开始算 1:15
                    var frameTime = 1.0f / 15;
                    if (animState != null)
                    {
                        Help.DebugLog("PlayFrameByFrame15FPS 2");
                        /// 计算总帧数
                        var frameCount = (int)(15 * animState.length);

                        // Rewinds to 0 before the first pass, as PlayFrameByFrame15To10 does.
                        animState.time = 0;
                        /// 改变time属性，控制动画播放进度
                        for (var i = 1; i <= frameCount; i++)
                        {
                            if (onUpdateFrame != null)
                            {
                                onUpdateFrame(true);
                            }

                            if (animState != null)
                                animState.time = frameTime * i;

                            yield return null; // 等待一帧时间
                        }

                        // With b3Times the clip is stepped twice more from 1/15 s. Time is not
                        // rewound between passes, so the pose jumps from the last step straight to
                        // step 1. A 1 s clip thus gives 45 true callbacks before the single false;
                        // without b3Times it gives 15.
                        if (b3Times)
                        {
                            for (var i = 1; i <= frameCount; i++)
                            {
                                if (onUpdateFrame != null)
                                {
                                    onUpdateFrame(true);
                                }

                                if (animState != null)
                                    animState.time = frameTime * i;

                                yield return null; // 等待一帧时间
                            }

                            for (var i = 1; i <= frameCount; i++)
                            {
                                if (onUpdateFrame != null)
                                {
                                    onUpdateFrame(true);
                                }

                                if (animState != null)
                                    animState.time = frameTime * i;

                                yield return null; // 等待一帧时间
                            }
                        }


                        /// 一定要在下一帧执行，否则逐帧动画完成回调可能存在问题
                        if (onUpdateFrame != null)
                        {
                            // False is sent only after all passes, so listeners see one completion
                            // even when the clip ran three times.
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                    else
                    {
                        Help.DebugLog("PlayFrameByFrame15FPS 3");
                        if (onUpdateFrame != null)
                        {
                            onUpdateFrame(false);
                        }
                        yield return null;
                    }
                }
                else
                {
                    // No state for the clip name: false is sent without playing.
                    Help.DebugLog("PlayFrameByFrame15FPS 4");
                    if (onUpdateFrame != null)
                    {
                        onUpdateFrame(false);
                    }
                    yield return null;
                }
            }

            /// <summary>
            /// 播放动画
            /// </summary>
            public static void Play(this Animation anim, AnimationClip clip, float startTime = 0.0f)
            {
                // A null component or clip is logged and ignored, leaving the current clip and
                // playback unchanged.
                if (null == anim)
                {
                    Debug.LogError("scenario anim error");
                    return;
                }

                if (null == clip)
                {
                    Debug.LogError("scenario clip error");
                    return;
                }

                // The previous default clip and the states built on it are dropped before the new
                // clip is added under its own name. anim.Play(clip) reaches this method because
                // Animation has no instance Play overload taking an AnimationClip.
                if (anim.clip != null)
                    anim.RemoveClip(anim.clip);

                anim.AddClip(clip, clip.name);
                anim.clip = clip;
                var animState = anim[anim.clip.name];
                // startTime is written to the new state before the built-in Play(string) overload
                // is called by name.
                animState.time = startTime;
                anim.Play(clip.name);
            }

            /// <summary>
            /// 设置动画片段
            /// </summary>
            public static void SetAnimClip(this Animation anim, AnimationClip clip, float startTime = 0.0f)
            {
                // Same null guards as Play: either null is logged and nothing changes.
                if (null == anim)
                {
                    Debug.LogError("AnimationExtensions::scenario anim is null");
                    return;
                }

                if (null == clip)
                {
                    Debug.LogError("AnimationExtensions::scenario clip is null");
                    return;
                }

                // The same clip swap as Play, but without starting playback: the state is only
                // positioned at startTime, so a later Play or stepping coroutine picks it up from
                // there.
                if (anim.clip != null)
                    anim.RemoveClip(anim.clip);

                anim.AddClip(clip, clip.name);
                anim.clip = clip;
                var animState = anim[anim.clip.name];
                animState.time = startTime;
            }
        }
    }
}
