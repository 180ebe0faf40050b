using System;
using System.Collections;
using Jalnetro.Resources;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// Plays an avatar's clips: body clips and its default clips on the legacy Animation of its own
    /// object (where QAnimation hears their events), head clips on the head slot's Animation, eye
    /// clips on the eye shape slot's. The default clips are named after the methods that play
    /// them, e.g. "PlayDefaultBreathAnim".
    /// </summary>
    public class AnimationPlayer : MonoBehaviour
    {
        private AnimationClip mBodyClip;
        private AnimationClip[] mEyeClips;
        // Raised by every play and stop, so a wait for a clip's end knows it was cut short.
        private int mPlayCount;

        private Animation body { get { return GetComponent<Animation>(); } }

        private Animation head
        {
            get
            {
                HeadUpdater slot = GetComponentInChildren<HeadUpdater>(true);
                return slot != null ? slot.GetComponent<Animation>() : null;
            }
        }

        private Animation eyes
        {
            get
            {
                EyeShapeUpdater slot = GetComponentInChildren<EyeShapeUpdater>(true);
                return slot != null ? slot.eyeShapeAnimation : null;
            }
        }

        /// <summary>
        /// Keeps the clips for RePlay without playing them.
        /// </summary>
        public void SetAnimationData(AnimationClip bodyClip, AnimationClip[] eyeClips)
        {
            mBodyClip = bodyClip;
            mEyeClips = eyeClips;
        }

        public void PlayBodyAnimation(AnimationClip clip)
        {
            mBodyClip = clip;
            mPlayCount++;
            PlayFromStart(body, clip);
        }

        public void PlayHeadAnimation(AnimationClip clip)
        {
            PlayFromStart(head, clip);
        }

        /// <summary>
        /// Plays the first of the clips on the eyes, all of them added; none plays the eyes' own
        /// default clip.
        /// </summary>
        public void PlayEyeAnimation(AnimationClip[] clips)
        {
            mEyeClips = clips;
            Animation anim = eyes;
            if (anim == null)
            {
                return;
            }
            anim.Stop();
            if (clips == null || clips.Length == 0 || clips[0] == null)
            {
                anim.Play();
                return;
            }
            foreach (AnimationClip clip in clips)
            {
                if (clip != null)
                {
                    anim.AddClip(clip, clip.name);
                }
            }
            anim.Play(clips[0].name);
        }

        /// <summary>
        /// Plays the scenario's body and eye clips at this avatar's index.
        /// </summary>
        public void Play(Scenario scenario)
        {
            Scenario.CharacterAnimation clips = scenario.animations[GetComponent<Character>().index];
            PlayBodyAnimation(clips.bodyClip);
            PlayEyeAnimation(clips.eyeAnimations);
        }

        /// <summary>
        /// Plays the last body and eye clips again from their start.
        /// </summary>
        internal void RePlay()
        {
            PlayBodyAnimation(mBodyClip);
            if (mEyeClips != null)
            {
                PlayEyeAnimation(mEyeClips);
            }
        }

        public void Stop()
        {
            mPlayCount++;
            foreach (Animation anim in new[] { body, head, eyes })
            {
                if (anim != null)
                {
                    anim.Stop();
                }
            }
        }

        public IEnumerator PlayDefalutWithClipName(string clipName)
        {
            PlayDefault(clipName, null);
            yield break;
        }

        public void PlayDefaultBreathAnim(Action<string> onEnd) { PlayDefault("PlayDefaultBreathAnim", onEnd); }

        public void PlayDefalutEditClothingAnim(Action<string> onEnd) { PlayDefault("PlayDefalutEditClothingAnim", onEnd); }

        public void PlayDefalutEditHomeAnim(Action<string> onEnd) { PlayDefault("PlayDefalutEditHomeAnim", onEnd); }

        public void PlayDefaultEditFaceAnim(Action<string> onEnd) { PlayDefault("PlayDefaultEditFaceAnim", onEnd); }

        public void PlayDefalutNoMessageAnim(Action<string> onEnd) { PlayDefault("PlayDefalutNoMessageAnim", onEnd); }

        public void PlayDefalutRecMsgAnim(Action<string> onEnd) { PlayDefault("PlayDefalutRecMsgAnim", onEnd); }

        public void PlayDefaultNoGreetingAnim(Action<string> onEnd) { PlayDefault("PlayDefaultNoGreetingAnim", onEnd); }

        /// <summary>
        /// Plays the body's default clip of that name; onEnd gets the name when the clip ends by
        /// itself (a looping clip never does), not when another play or Stop cuts it.
        /// </summary>
        private void PlayDefault(string clipName, Action<string> onEnd)
        {
            Animation anim = body;
            int playCount = ++mPlayCount;
            anim.Stop();
            if (anim.Play(clipName) && onEnd != null)
            {
                StartCoroutine(CallWhenEnded(anim, clipName, playCount, onEnd));
            }
        }

        private IEnumerator CallWhenEnded(Animation anim, string clipName, int playCount, Action<string> onEnd)
        {
            do
            {
                yield return null;
            } while (playCount == mPlayCount && anim.isPlaying);
            if (playCount == mPlayCount)
            {
                onEnd(clipName);
            }
        }

        private static void PlayFromStart(Animation anim, AnimationClip clip)
        {
            if (anim == null || clip == null)
            {
                return;
            }
            anim.Stop();
            anim.AddClip(clip, clip.name);
            anim.Play(clip.name);
        }
    }
}
