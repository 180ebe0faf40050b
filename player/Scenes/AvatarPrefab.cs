// Scene stand-ins' avatar prefab: a blank avatar with the components and children Jalnetro.Characters needs.
using Jalnetro.Characters;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// A blank avatar of that sex: Character, AnimationPlayer, an Animation holding the default clips (named after the
        /// AnimationPlayer methods that play them) and InitAssembleCharacter (OtherInitAssembleCharacter when other) on the
        /// root; a "Character1_Hips" child with a collider (characterCenter); a "Body" renderer with the "Jalnetro/Body"
        /// material; one child per part slot in featureUpdaters order, the head and eye shape ones with their Animation.
        /// </summary>
        public static GameObject AvatarPrefab(Sex sex, bool other = false)
        {
            GameObject root = Engine.CreatePrefab(sex + "Character");
            Character character = root.AddComponent<Character>();
            character.CharacterSex = sex;
            character.animationPlayer = root.AddComponent<AnimationPlayer>();
            AvatarClips(root.AddComponent<Animation>(), "PlayDefaultBreathAnim", "PlayDefalutEditClothingAnim", "PlayDefalutEditHomeAnim",
                "PlayDefaultEditFaceAnim", "PlayDefalutNoMessageAnim", "PlayDefalutRecMsgAnim", "PlayDefaultNoGreetingAnim");

            GameObject hips = AvatarSlot(root, "Character1_Hips");
            hips.transform.localPosition = new Vector3(0f, 0.9f, 0f);
            hips.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.4f);
            character.characterCenter = hips.transform;
            character.BodyDefultTexture2D = new Texture2D(1, 1) { name = "body_default" };
            AvatarSlot(root, "Body").AddComponent<SkinnedMeshRenderer>().sharedMaterial =
                new Material(Shader.Find("Jalnetro/Body")) { name = "body", mainTexture = character.BodyDefultTexture2D };

            var slots = new System.Collections.Generic.List<FeatureUpdater>
            {
                AvatarSlot(root, "Bottom").AddComponent<MeshUpdater>(),
                AvatarSlot(root, "Shoe").AddComponent<MeshUpdater>(),
                AvatarSlot(root, "Top").AddComponent<MeshUpdater>(),
                AvatarSlot(root, "Eyebrow").AddComponent<MeshUpdater>(),
                AvatarSlot(root, "Eyeball").AddComponent<EyeballUpdater>(),
                AvatarSlot(root, "Haircut").AddComponent<MeshUpdater>(),
                AvatarSlot(root, "Head").AddComponent<HeadUpdater>(),
                AvatarTextured(AvatarSlot(root, "Mouth")).AddComponent<TextureUpdater>(),
                AvatarSlot(root, "EyeShape").AddComponent<EyeShapeUpdater>(),
                AvatarTextured(AvatarSlot(root, "Beard")).AddComponent<TextureUpdater>(),
            };
            if (sex == Sex.female) slots.Add(AvatarTextured(AvatarSlot(root, "Eyelash")).AddComponent<EyelashUpdater>());
            slots.Add(AvatarSlot(root, "Glass").AddComponent<MeshUpdater>());
            character.featureUpdaters = slots.ToArray();
            slots[6].gameObject.AddComponent<Animation>();
            var eyeShape = (EyeShapeUpdater)slots[8];
            eyeShape.eyeShapeAnimation = eyeShape.gameObject.AddComponent<Animation>();
            AvatarClips(eyeShape.eyeShapeAnimation, "eye_default");
            eyeShape.eyeShapeAnimation.clip = eyeShape.eyeShapeAnimation["eye_default"].clip;

            if (other)
            {
                var assemble = root.AddComponent<OtherInitAssembleCharacter>();
                assemble._Character = character;
                assemble.MysSex = sex;
            }
            else
            {
                var assemble = root.AddComponent<InitAssembleCharacter>();
                assemble._Character = character;
                assemble.MysSex = sex;
            }
            return root;
        }

        static GameObject AvatarSlot(GameObject parent, string name)
        {
            GameObject g = Engine.CreatePrefab(name);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        static GameObject AvatarTextured(GameObject slot)
        {
            slot.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = slot.name };
            return slot;
        }

        // Clips that play once for a second; the breath and the eyes' default loop every two seconds.
        static void AvatarClips(Animation anim, params string[] names)
        {
            foreach (string name in names)
            {
                bool loop = name == "PlayDefaultBreathAnim" || name == "eye_default";
                anim.AddClip(new AnimationClip { name = name, length = loop ? 2f : 1f, wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, name);
            }
        }
    }
}
