using System;
using System.Collections;
using System.Collections.Generic;
using Jalnetro.Resources;
using QFrame;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// Makes avatars from the scene's prefabs and dresses them from a character file or from
    /// CharacterData; keeps the avatars the photo booth adds.
    /// </summary>
    public class CharacterManager : MonoSingleton<CharacterManager>
    {
        /// <summary>
        /// Avatar prefabs by CharacterType; a type without its own uses the first.
        /// </summary>
        public GameObject[] femalePrefabs;
        public GameObject[] malePrefabs;

        private readonly List<Character> mCharacters = new List<Character>();

        public Character CreateNewCharacter(Sex sex)
        {
            return Create(sex, CharacterType.Split);
        }

        /// <summary>
        /// Dresses the avatar in the parts of data at once, then calls back.
        /// </summary>
        public void AssembleCharacter(Character character, CharacterData data, Action<Character> callback)
        {
            foreach (FeatureData part in data?.feature ?? new List<FeatureData>())
            {
                AssetType type = (AssetType)(part.type / 100);
                // A suit piece goes where its name says, as the files of a suit folder do.
                if (type == AssetType.suit)
                {
                    type = part.name.Contains("bottoms") ? AssetType.bottom : part.name.Contains("shoes") ? AssetType.shoe : part.name.Contains("tops") ? AssetType.top : type;
                }
                int slot = Slot(type, character.CharacterSex);
                if (slot < 0 || slot >= character.featureUpdaters.Length)
                {
                    continue;
                }
                Color color = Help.StringTOColol(part.color);
                FeatureUpdater updater = character.featureUpdaters[slot];
                if (updater is TextureUpdater)
                {
                    (updater as TextureUpdater).UpdateTexture(part.path, part.name, null, color);
                }
                else
                {
                    (updater as MeshUpdater).UpdateMesh(part.path, part.name, null, color);
                }
            }
            character.ready = true;
            if (callback != null)
            {
                callback(character);
            }
        }

        /// <summary>
        /// On the next frame makes an avatar of the file's sex (female when it holds "femalehead")
        /// and dresses it from the file's keys as Help.JsonCheck reads them, with their colours,
        /// then calls back.
        /// </summary>
        public void AssembleCharacter(string jsonPath, CharacterType type, Action<Character> callback)
        {
            StartCoroutine(Assemble(jsonPath, type, callback));
        }

        public void AddCharacter(Character character)
        {
            mCharacters.Add(character);
        }

        public void ClearCharacters()
        {
            foreach (Character character in mCharacters)
            {
                if (character != null)
                {
                    Destroy(character.gameObject);
                }
            }
            mCharacters.Clear();
        }

        public void StopCharacterAnim(Character character)
        {
            if (character != null)
            {
                character.animationPlayer.Stop();
            }
        }

        public void RePlayCharacterAnim(Character character)
        {
            if (character != null)
            {
                character.animationPlayer.RePlay();
            }
        }

        private Character Create(Sex sex, CharacterType type)
        {
            GameObject[] prefabs = sex == Sex.female ? femalePrefabs : malePrefabs;
            return Instantiate(prefabs[(int)type < prefabs.Length ? (int)type : 0]).GetComponent<Character>();
        }

        private IEnumerator Assemble(string jsonPath, CharacterType type, Action<Character> callback)
        {
            yield return null;
            Dictionary<string, string> keys = Help.JsonCheck(jsonPath);
            Sex sex = keys.ContainsKey("femalehead") ? Sex.female : Sex.male;
            Character character = Create(sex, type);
            // Help tints head, eye shape and body with the skin colour kept under the "_other"
            // key: it holds the file's skin colour while the parts load, then its old value again.
            string skinKey = sex + "skincolor_other";
            string skin;
            string saved = PlayerPrefs.HasKey(skinKey) ? PlayerPrefs.GetString(skinKey) : null;
            SetPref(skinKey, keys.TryGetValue(sex + "skincolor", out skin) ? skin : null);
            foreach (AssetType part in Enum.GetValues(typeof(AssetType)))
            {
                string value;
                string color;
                if (part == AssetType.skincolor || !keys.TryGetValue(sex.ToString() + part, out value))
                {
                    continue;
                }
                string colorKey = sex.ToString() + part + "color";
                BodyTypeData data = new BodyTypeData
                {
                    _assetType = part,
                    _character = character,
                    _assetBundleName = value,
                    _assetBundleSaveName = Help.GetSaveBundleName(value),
                    _sex = sex.ToString(),
                    _color = keys.TryGetValue(colorKey, out color) ? Help.StringTOColol(color) : Help.GetDefaultColorWithType(colorKey, sex),
                    bOtherBody = true
                };
                // Each part is put on within this frame.
                IEnumerator steps = Help.StartAssembleCharacter(data);
                while (steps.MoveNext())
                {
                }
            }
            SetPref(skinKey, saved);
            character.ready = true;
            if (callback != null)
            {
                callback(character);
            }
        }

        private static void SetPref(string key, string value)
        {
            if (value != null)
            {
                PlayerPrefs.SetString(key, value);
            }
            else
            {
                PlayerPrefs.DeleteKey(key);
            }
        }

        /// <summary>
        /// The featureUpdaters index of a part, -1 for none.
        /// </summary>
        private static int Slot(AssetType type, Sex sex)
        {
            switch (type)
            {
                case AssetType.bottom: return 0;
                case AssetType.shoe: return 1;
                case AssetType.top: return 2;
                case AssetType.eyebrow: return 3;
                case AssetType.eyeball: return 4;
                case AssetType.haircut: return 5;
                case AssetType.head: return 6;
                case AssetType.mouth: return 7;
                case AssetType.eyeshape: return 8;
                case AssetType.beard: return 9;
                case AssetType.eyelash: return sex == Sex.female ? 10 : -1;
                case AssetType.glass: return sex == Sex.female ? 11 : 10;
                default: return -1;
            }
        }
    }
}
