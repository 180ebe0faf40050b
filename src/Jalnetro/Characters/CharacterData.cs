using System.Collections.Generic;

namespace Jalnetro.Characters
{
    /// <summary>
    /// The prefab kind CharacterManager makes an avatar from: photo booth, lip-synced (greetings,
    /// My Home) or a face-tracked head.
    /// </summary>
    public enum CharacterType
    {
        Split,
        Salsa,
        Memoji
    }

    /// <summary>
    /// An avatar as films describe it: gender 1 is male, anything else female.
    /// </summary>
    public class CharacterData
    {
        public int gender;
        public List<FeatureData> feature;
    }

    /// <summary>
    /// One part: type / 100 is its AssetType (0xx top, 1xx bottom, 2xx shoe, 3xx a suit piece,
    /// 4xx head, 6xx haircut, 7xx mouth, 8xx eyebrow, 9xx beard, 10xx glass, 11xx eyeball,
    /// 12xx eyelash, 14xx eyeshape), the rest a variant; path is the bundle, found through the
    /// AssetUtils search paths; name the asset in it; color "RGBA(r, g, b, a)" (empty: white).
    /// </summary>
    public class FeatureData
    {
        public int type;
        public string path;
        public string name;
        public string color;
    }
}
