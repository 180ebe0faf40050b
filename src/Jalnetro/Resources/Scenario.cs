/*
 * Serializable animation setup for a scene: one Animation player and, for each character, a parent
 * transform, a body clip and an array of eye clips, with eye shape asset IDs paired to clips in
 * their own type.
 */
using System;
using UnityEngine;

namespace Jalnetro.Resources
{
    public class Scenario : MonoBehaviour
    {
        [Serializable]
        public class EyeAnimation
        {
            public string eyeShapeAssetID;
            public AnimationClip animationClip;
        }

        [Serializable]
        public class CharacterAnimation
        {
            public Transform parent;
            public AnimationClip bodyClip;
            public AnimationClip[] eyeAnimations;
        }

        public Animation animationPlayer;
        public CharacterAnimation[] animations;
    }
}
