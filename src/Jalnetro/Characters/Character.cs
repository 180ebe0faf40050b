using Jalnetro.Resources;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// The root of an avatar: its sex, its part slots and its animation player. user is the
    /// current user's avatar, made by CharacterSpawner.
    /// </summary>
    public class Character : MonoBehaviour
    {
        public static Character user;

        public Sex CharacterSex;
        /// <summary>
        /// In the order Help.StartAssembleCharacter indexes them: 0 bottom, 1 shoe, 2 top,
        /// 3 eyebrow, 4 eyeball, 5 haircut, 6 head, 7 mouth, 8 eyeshape, 9 beard, 10 eyelash for
        /// female and glass for male, 11 glass for female.
        /// </summary>
        public FeatureUpdater[] featureUpdaters;
        public AnimationPlayer animationPlayer;
        /// <summary>
        /// The body texture a suit without its own body texture puts back.
        /// </summary>
        public Texture2D BodyDefultTexture2D;
        public Transform characterCenter;
        /// <summary>
        /// The entry of a Scenario's per-character animations that this avatar plays.
        /// </summary>
        public int index;
        /// <summary>
        /// Set once the avatar has started; its parts load within their update calls.
        /// </summary>
        public bool ready;

        void Awake()
        {
            // Each avatar gets its own copies of its materials, so a body texture or skin colour
            // set on one does not reach the others made from the same prefab.
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                if (r.sharedMaterial != null)
                {
                    r.sharedMaterial = new Material(r.sharedMaterial);
                }
            }
        }

        void Start()
        {
            ready = true;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetLocalPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        /// <summary>
        /// Switches the hair and cloth springs: the DynamicBone components that parts carry.
        /// </summary>
        public void SetDynamicBoneEnable(bool enable)
        {
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b.GetType().Name == "DynamicBone")
                {
                    b.enabled = enable;
                }
            }
        }
    }
}
