/*
 * Loads role and character settings from JSON files and answers lookups on them.
 * LoadFilmCharacterConfig fills a table of role settings keyed by string and sets FilmRoleCount to
 * its size. AddCharacterInfoConfig parses one file per character index into a second table. Both
 * loaders log an error and read nothing when the file is missing.
 */
using System.Collections.Generic;
using Jalnetro.Characters;
using QFrame;

namespace BraroTra {
    public class FilmConfig {
        public class FilmCharacterConfig {
            public string default_aim = null;
            public string default_sex = null;
            public string configure_json = null;
        }

        public class CharacterInfoConfig {
            public CharacterData female = null;
            public CharacterData male = null;
        }

        public class FriendSelectConfig {
            public string r = null;
            public string p = null;
        }

        private Dictionary<string, FilmCharacterConfig> _filmCharacterConfigDic;
        private Dictionary<int, CharacterInfoConfig> _characterInfoConfigDic = new Dictionary<int, CharacterInfoConfig>();

        public int FilmRoleCount { get; set; }

        public void LoadFilmCharacterConfig(string jsonPath) {
            if (!Utils.FileUtility.Exists(jsonPath)) {
                Log.Error("FilmConfig::LoadFilmCharacterConfig jsonPath => {0} not exist", jsonPath);
                return;
            }

            string jsonContent = Utils.FileUtility.ReadText(jsonPath);
            // Replaces any table from an earlier load instead of merging into it.
            _filmCharacterConfigDic = Json.ToObject<Dictionary<string, FilmCharacterConfig>>(jsonContent);
            FilmRoleCount = _filmCharacterConfigDic.Count;
        }

        /// <summary>
        /// Must follow a successful load, since the table stays null until then; an unknown key
        /// yields null.
        /// </summary>
        public FilmCharacterConfig GetFilmCharacterConfig(string key) {
            if (_filmCharacterConfigDic.ContainsKey(key))
                return _filmCharacterConfigDic[key];
            else
                return null;
        }

        /// <summary>
        /// Hands out the live table itself, so changes made by callers show up here too.
        /// </summary>
        public Dictionary<string, FilmCharacterConfig> GetFilmCharacterConfig() {
            return _filmCharacterConfigDic;
        }

        public CharacterInfoConfig AddCharacterInfoConfig(int charaIndex, string jsonPath) {
            if (!Utils.FileUtility.Exists(jsonPath)) {
                Log.Error("FilmConfig::LoadCharacterInfoConfig jsonPath => {0} not exist", jsonPath);
                return null;
            }

            string jsonContent = Utils.FileUtility.ReadText(jsonPath);
            CharacterInfoConfig config = Json.ToObject<CharacterInfoConfig>(jsonContent);
            // Dictionary.Add throws for an index already present, so each index can be added only
            // once.
            _characterInfoConfigDic.Add(charaIndex, config);
            return config;
        }

        /// <summary>
        /// An index never added yields null.
        /// </summary>
        public CharacterInfoConfig GetCharacterInfoConfig(int charaIndex) {
            if (_characterInfoConfigDic.ContainsKey(charaIndex))
                return _characterInfoConfigDic[charaIndex];
            else
                return null;
        }
    }
}
