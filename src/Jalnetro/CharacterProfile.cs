/*
 * Holds the player's avatar setup (sex, one FeatureDesc per part, last update time) as a lazily
 * created static singleton backed by a JSON file under AssetLoader.assetPath. The instance
 * property loads that file or, when it is absent, builds defaults for the selected sex from
 * ResourceManager.defaultProfiles. Edits follow a session: StartModification snapshots a deep
 * copy, then UpdateSex and UpdateSelectedFeature change the live instance, with feature updates
 * ignored outside a session. CancelModification then restores the snapshot, or Save validates,
 * writes the file and ends the session. Static delegates let listeners react to sex, asset and
 * save changes.
 */
using System;
using UnityEngine;
using QFrame;
using Utils;
using Utils.AssetManagement;

namespace Jalnetro
{
    namespace Resources
    {
        /// <summary>
        /// Raised by UpdateSex after any default parts for the new sex are in place.
        /// </summary>
        public delegate void OnSexUpdate(Sex sex);
        /// <summary>
        /// Raised only by the asset-ID overload of UpdateSelectedFeature, and only during a
        /// modification session.
        /// </summary>
        public delegate void OnAssetUpdate(AssetType part, string assetID);
        /// <summary>
        /// Raised at the end of every Save, even when writing the file failed.
        /// </summary>
        public delegate void OnProfileSave();

        //变装系统硬件服数据类
        [Serializable]
        public class CharacterProfile
        {

            /// <summary>
            /// Appended directly to AssetLoader.assetPath, so that path must already end with a
            /// separator.
            /// </summary>
            public const string FILE_NAME = "Character Profile.json";
            private const string DEFAULT_PROFILE_PATH = "Default Profile";

            //配置列表，是少女还是少男，少女或少男都有Desc配置数据，装备是AssetId
            public Sex sex;

            //上次更新的时间
            public System.Int32 lastUpdateTime;

            /// <summary>
            /// One entry per part; lookups go through GetSelectedFeature, which returns the first
            /// entry whose part matches.
            /// </summary>
            public FeatureDesc[] selectedFeatures;

            /// <summary>
            /// These delegates are static, so listeners are shared across every instance, including
            /// ones swapped in by Load, LoadFromJson or CancelModification.
            /// </summary>
            public static OnSexUpdate onSexUpdate;
            public static OnAssetUpdate onAssetUpdate;
            public static OnProfileSave onProfileSave;
            //性别
            private static Sex _selectedSex = Sex.female;

            /// <summary>
            /// An auto-property, so JsonUtility neither writes nor reads it; LoadFromFile and Save
            /// set it explicitly.
            /// </summary>
            public bool hasSavedProfile
            {
                get;
                private set;
            }

            /// <summary>
            /// Rises by one on each Save and returns to 0 in Reset, so a caller can compare stamps
            /// to notice that the saved profile changed.
            /// </summary>
            public static int modifiedStamp
            {
                get;
                private set;
            }

            /// <summary>
            /// Gate for UpdateSelectedFeature: set by StartModification, cleared by
            /// CancelModification and Save.
            /// </summary>
            private static bool sIsModifying = false;

            private static CharacterProfile sInstance;

            /// <summary>
            /// Deep copy taken at StartModification; null outside a session, which IsModified
            /// treats as modified.
            /// </summary>
            private static CharacterProfile sSavedInstance;

            /// <summary>
            /// The first access loads from disk or defaults, so any static method reading instance
            /// may touch the file system.
            /// </summary>
            public static CharacterProfile instance
            {
                get
                {
                    if (sInstance == null)
                    {
                        Load();
                    }
                    return sInstance;
                }
            }

            //重新设置性别
            public static void Reset()
            {
                // Clears the cached profile, snapshot and stamp and deletes the saved file, so the
                // next instance access rebuilds female defaults.
                Help.DebugLog("CharacterProfile is reset");

                modifiedStamp = 0;
                _selectedSex = Sex.female;

                sInstance = null;
                sSavedInstance = null;
                string profilePath = AssetLoader.assetPath + FILE_NAME;

                if (System.IO.File.Exists(profilePath))
                {
                    System.IO.File.Delete(profilePath);
                }




            }

            //从Json（变装系统云服务数据库）载入性别收到的数据，包含：性别(int)，装备(AssetID)，颜色(32属性)
            public static void LoadFromJson(string json)
            {
                // The parsed profile replaces the live one and is saved at once. That validates
                // it, writes it to disk, bumps modifiedStamp and ends any open session.
                Debug.Log("999999==" + json);

                sInstance = JsonUtility.FromJson<CharacterProfile>(json);
                sInstance.Save();
            }

            //仅用于更新资源管理器中监听性别的部件
            public static void UpdateSex(Sex sex)
            {
                // The snapshot is taken before LoadDefault overwrites the parts, so
                // CancelModification can undo a sex change. This also opens a session, letting
                // later feature updates apply.
                StartModification();

                _selectedSex = sex;

                //如果传递的性别和之前的不一样就替换为相对应的参数配置
                if (instance.sex != sex)
                {
                    // Only a real change of sex replaces every part with that sex's defaults;
                    // re-selecting the current sex keeps the player's edits.
                    LoadDefault(sex);
                }

                if (onSexUpdate != null)
                {
                    onSexUpdate(sex);
                }
            }

            //开始修改
            public static void StartModification()
            {
                // Opens the session that lets UpdateSelectedFeature write; calling it again
                // replaces the snapshot with the current state.
                sIsModifying = true;
                // The snapshot that CancelModification restores and IsModified compares with.
                sSavedInstance = instance.Clone();
            }

            //从变装场景退出来，恢复到原样
            public static void CancelModification()
            {
                // Restores the snapshot when one exists; without a session the live profile is
                // kept unchanged.
                sIsModifying = false;
                if (sSavedInstance != null)
                {
                    sInstance = sSavedInstance;
                }
                sSavedInstance = null;
            }

            //仅用于更新资源管理器中监听CurrentAssetID的部件
            public void UpdateSelectedFeature(AssetType part, string assetID)
            {
                // Edits outside a session are silently ignored. The part must exist in
                // selectedFeatures, since the lookup result is used without a null check.
                if (!sIsModifying)
                {
                    return;
                }
                this.GetSelectedFeature(part).assetID = assetID;
                if (onAssetUpdate != null)
                {
                    onAssetUpdate(part, assetID);
                }
            }

            //仅用于更新资源管理器中监听部件颜色的部件
            public void UpdateSelectedFeature(AssetType part, Color color)
            {
                // Same session gate as the asset overload, but no delegate is raised for colour
                // changes.
                if (!sIsModifying)
                {
                    return;
                }
                this.GetSelectedFeature(part).color = color;
            }

            //通过部件类型获得部件，默认返回空
            public FeatureDesc GetSelectedFeature(AssetType part)
            {
                // Linear search over selectedFeatures; returns null when no entry has the part.
                FeatureDesc result = null;
                for (int i = 0; i < this.selectedFeatures.Length; i++)
                {
                    if (this.selectedFeatures[i].part == part)
                    {
                        result = this.selectedFeatures[i];
                        break;
                    }
                }
                return result;
            }

            //两个instance是否一样
            public bool IsModified()
            {
                // With no snapshot the profile is reported as modified, so callers outside a
                // session always see true.
                if (sSavedInstance == null)
                {
                    return true;
                }
                if (sSavedInstance.sex != this.sex)
                {
                    return true;
                }
                bool modified = false;
                // Entries are compared by index, so the snapshot and live arrays must keep the
                // same order and length; colours are compared after casting both to Color.
                for (int i = 0; i < this.selectedFeatures.Length; i++)
                {
                    if (selectedFeatures[i].assetID != sSavedInstance.selectedFeatures[i].assetID || (Color)selectedFeatures[i].color != (Color)sSavedInstance.selectedFeatures[i].color)
                    {
                        modified = true;
                        break;
                    }
                }
                return modified;
            }

            //当调用Save的时候，肯定是有了对数据的修改，所以会修改时间戳和保存状态
            public void Save()
            {
                // Saving bumps the stamp, ends the session and timestamps the profile. It then
                // runs Validate, which may reset the parts to defaults, before the JSON is
                // written.
                modifiedStamp++;

                hasSavedProfile = true;
                sIsModifying = false;
                sSavedInstance = null;

                // Whole seconds since a fixed UTC epoch in the code, truncated to Int32.
                lastUpdateTime = (System.Int32)((System.DateTime.UtcNow - new System.DateTime(2018, 1, 1)).TotalSeconds);

                //检查如果本来是少女的部件但是现在性别是少男就载入默认配置
                Validate();

                //AssetLoader路径加角色JSON名字
                string profilePath = AssetLoader.assetPath + FILE_NAME;
                // A write failure is only logged: hasSavedProfile is already true and
                // onProfileSave still fires.
                try
                {
                    //把JSON序化后就写到AssetLoader.assetPath 角色JSON名字这个文件里
                    FileUtility.WriteText(profilePath, JsonUtility.ToJson(this));
                    Help.DebugLog("Character profile saved.");
                }
                catch (Exception e)
                {
                    Debug.LogError("CharacterProfile save failed : " + e.Message);
                }


                if (onProfileSave != null)
                {
                    onProfileSave();
                }
            }

            /// <summary>
            /// Checks that no part comes from the other sex's folder: for a female profile the
            /// prefix is "assets/male". The first offending asset ID resets all parts to the
            /// current sex's defaults, and the scan stops there.
            /// </summary>
            private void Validate()
            {
                Sex differentSex = (sex == Sex.female) ? Sex.male : Sex.female;
                string assetPath = ResourceManager.ROOT_DIR + differentSex.ToString();
                foreach (var feature in this.selectedFeatures)
                {
                    if (feature.assetID.StartsWith(assetPath))
                    {
                        Debug.LogError("Feature error, load default!");
                        LoadDefault(this.sex);
                        break;
                    }
                }
            }

            //如果AssetLoader路径系统中存在，就把Json反序列，否则新建并设置默认性别
            private static void Load()
            {

                // Same path as Save and Reset, so the file written by Save is the one read back
                // here.
                string profilePath = AssetLoader.assetPath + FILE_NAME;

                Help.DebugLog("CharacterProfile path : " + profilePath);

                if (System.IO.File.Exists(profilePath))
                {
                    LoadFromFile(profilePath);
                }
                else
                {
                    Help.DebugLog("CharacterProfile doesn't exist");
                    sInstance = new CharacterProfile();
                    // Without a file, defaults use _selectedSex, which is female unless UpdateSex
                    // ran since the last Reset.
                    LoadDefault(_selectedSex);
                }
            }

            //AssetLoader路径系统中存在，就把Json反序列
            private static void LoadFromFile(string filePathName)
            {
                // Read and parse errors are not caught here and pass up to the instance getter.
                Help.DebugLog("CharacterProfile exist");

                // load profile json
                string json = System.IO.File.ReadAllText(filePathName);
                //从Json反序列化
                sInstance = JsonUtility.FromJson<CharacterProfile>(json);
                // JsonUtility does not restore this property, so it is set by hand to mark the
                // profile as coming from disk.
                sInstance.hasSavedProfile = true;
            }

            //设置性别并取默认形象配置
            private static void LoadDefault(Sex sex)
            {
                // The default profile of that sex gives the parts; without one every part starts
                // empty, so Save and GetSelectedFeature work on a new profile.
                sInstance.sex = sex;

                // Every default profile is parsed, but only the first whose sex matches is used; a
                // null array is treated as empty.
                var profiles = ResourceManager.instance.defaultProfiles;
                CharacterProfile preset = null;
                foreach (var profile in profiles ?? new TextAsset[0])
                {
                    var candidate = JsonUtility.FromJson<CharacterProfile>(profile.text);
                    if (preset == null && candidate.sex == sex) preset = candidate;
                }
                sInstance.selectedFeatures = preset != null ? DeepCopyDesc(preset.selectedFeatures)
                    : Array.ConvertAll((AssetType[])Enum.GetValues(typeof(AssetType)), part => new FeatureDesc { part = part, assetID = string.Empty });
            }


            //深拷贝部件配置
            private static FeatureDesc[] DeepCopyDesc(FeatureDesc[] src)
            {
                // Makes new FeatureDesc objects, so edits to the copy never reach the source
                // array, whether that is a preset or a snapshot.
                FeatureDesc[] list = null;
                list = new FeatureDesc[src.Length];
                for (int i = 0; i < src.Length; i++)
                {
                    list[i] = new FeatureDesc();
                    list[i].part = src[i].part;
                    list[i].assetID = src[i].assetID;
                    list[i].color = src[i].color;
                }
                return list;
            }

            /// <summary>
            /// Deep copy used as the session snapshot; hasSavedProfile is copied too, so a
            /// cancelled session keeps that flag.
            /// </summary>
            private CharacterProfile Clone()
            {
                return new CharacterProfile()
                {
                    sex = this.sex,
                    lastUpdateTime = this.lastUpdateTime,
                    hasSavedProfile = this.hasSavedProfile,
                    selectedFeatures = DeepCopyDesc(this.selectedFeatures)
                };
            }
        }
    }
}
