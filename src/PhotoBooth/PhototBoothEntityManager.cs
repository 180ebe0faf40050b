/****************************************************
	文件：PhototBoothEntityManager.cs
	日期：2019/02/27	
	功能：记录当前所有捏脸数据，
*****************************************************/



using QFrame;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PhotoBooth
{
    /// <summary>
    /// Holds the current photo booth editing state in a singleton and turns it into a
    /// PhotoBoothData snapshot. Editing code registers four kinds of state: the character root
    /// object, the background resource name, one photo entry per integer type, and any number of
    /// sticker objects. GetPhotoConfigData then reads live transforms from those objects and writes
    /// them as five-decimal strings, using StickerData as the record for each sticker. Each part is
    /// created lazily on first use, so any of them may be null until set, and Clear drops
    /// everything before a new session begins.
    /// </summary>
    public class StickerData{
        public string res = string.Empty;
        public string res_url = string.Empty;
        public string pos = string.Empty;
        public string scale=string.Empty;
        public string rotation = string.Empty;
        public string isFlip = string.Empty;
    }

    public class CharacterRootEntity
    {
        public GameObject characterRootGo;
        
    }
    public class BackGroundEntity
    {
        public string resName;
    }

    public class StickerEntity
    {
        public string resName;
        public GameObject stickGo;
    }

    public class PhotoEntity
    {
        public string resName;
        public int type;
    }

    public class PhototBoothEntityManager : Singleton<PhototBoothEntityManager>
    {
        /// <summary>
        /// Each field stays null until its Set or Add method first runs and returns to null on
        /// Clear; GetPhotoConfigData skips any part that is still null.
        /// </summary>
        private CharacterRootEntity  _characterRootEntity;
        private BackGroundEntity _backGroundEntity;
        private List<PhotoEntity> _photoEntityLst;  
        private List<StickerEntity> _stickEntityLst;


    

        /// <summary>
        /// An existing entity is reused, so repeated calls only replace the stored object. Passing
        /// null leaves the character out of the snapshot.
        /// </summary>
        public void SetCharacterRootEntiy(GameObject go)
        {
            if(_characterRootEntity==null){
                _characterRootEntity = new CharacterRootEntity();
            }
            _characterRootEntity.characterRootGo = go;
        }

        public void SetBackGroundEntity(string resName)
        {
            if(_backGroundEntity==null){
                _backGroundEntity = new BackGroundEntity();
            }
            _backGroundEntity.resName = resName; 
        }

        /// <summary>
        /// Keeps at most one entry per type. A second call with type 2 overwrites the resource name
        /// of the existing type 2 entry instead of adding another. List order stays the order in
        /// which each type first appeared.
        /// </summary>
        public void AddPhotoEntity(string resName, int type)
        {
            if (_photoEntityLst==null)
            {
                _photoEntityLst = new List<PhotoEntity>();
            }
            // FindEntity iterates the list, so the list has to exist before this call, which is
            // why it is created just above.
            PhotoEntity photoEntity = FindEntity(type);
            if (photoEntity == null)
            {
                PhotoEntity newPhotoEntity = new PhotoEntity()
                {
                    resName = resName,
                    type = type
                };
                _photoEntityLst.Add(newPhotoEntity);
            }
            else
            {
                photoEntity.resName = resName;
                photoEntity.type = type;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the given type, or null if there is
        /// none. It expects the photo list to have already been created by AddPhotoEntity.
        /// </summary>
        public PhotoEntity FindEntity(int type)
        {
            foreach (PhotoEntity entity in _photoEntityLst)
            {
                if (entity.type == type)
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Stickers are not deduplicated: adding the same object twice stores two entries, and each
        /// one produces its own StickerData in the snapshot.
        /// </summary>
        public void AddStickerEntity(string resName, GameObject go)
        {
            if(_stickEntityLst ==null){
                _stickEntityLst = new List<StickerEntity>();
            }
                StickerEntity sticker = new StickerEntity
                {
                    resName = resName,
                    stickGo = go
                };
                _stickEntityLst.Add(sticker);
        }
        /// <summary>
        /// Matches by object reference and removes only the first matching entry. An empty or
        /// never-created list, or an object that is not in the list, leaves everything unchanged.
        /// </summary>
        public void RemoveStickerEntity(GameObject go)
        {
            if (_stickEntityLst == null || _stickEntityLst.Count <= 0){
                return;
            }
            StickerEntity entity = null;
            foreach(StickerEntity item in _stickEntityLst){
                if (item.stickGo == go){
                    entity = item;
                    break;
                }
            }
            if (entity!=null){
                _stickEntityLst.Remove(entity);
            }

        }
        public PhotoBoothData GetPhotoConfigData()
        {
            PhotoBoothData data = new PhotoBoothData();
            data.create_date = TimeUtils.GetTimeStamp(DateTime.Now, 13);

            if (_characterRootEntity != null && _characterRootEntity.characterRootGo != null)
            {
                Transform rootTransform = _characterRootEntity.characterRootGo.transform;
                Vector3 pos = rootTransform.localPosition;
                // Only the Y rotation is kept, in degrees as Unity reports local Euler angles.
                data.character_rot = rootTransform.localEulerAngles.y.ToString("0.00000");
                // Position is scaled by 1000 and joined as "x,y". For example, a local position of
                // (0.25, -0.1) gives "250.00000,-100.00000".
                data.character_pos= (pos.x*1000).ToString("0.00000")+","+ (pos.y * 1000).ToString("0.00000");
                data.character_sca = (pos.z * 1000).ToString("0.00000");
            }

            if (_backGroundEntity!=null){
                data.character_bg = _backGroundEntity.resName;
            }

            if (_photoEntityLst!= null && _photoEntityLst.Count > 0)
            {
                // Lists are allocated only when there is at least one entry, so an empty session
                // leaves charater_config and sticker_config untouched by this method.
                data.charater_config = new List<CharacterConfig>();
                foreach (PhotoEntity entity in _photoEntityLst)
                {
                    CharacterConfig config = new CharacterConfig();
                    config.res = entity.resName;
                    // The integer type is carried as the action string; for example, type 2
                    // becomes "2".
                    config.action = entity.type.ToString();
                    data.charater_config.Add(config);
                }
            }

            if (_stickEntityLst != null && _stickEntityLst.Count > 0)
            {
                data.sticker_config = new List<StickerData>();
                foreach(StickerEntity entity in _stickEntityLst){
                    StickerData  stickerData = new StickerData();
                    stickerData.res = entity.resName;
                    // Each sticker object is expected to carry both a RectTransform and a
                    // StickerOpreation component, and both are read here.
                    RectTransform rect = entity.stickGo.GetComponent<RectTransform>();
                    // Both coordinates are divided by the screen width so the values do not depend
                    // on resolution. An anchored position of (540, 270) on a 1080-wide screen
                    // gives "500.00000,250.00000".
                    stickerData.pos = (rect.anchoredPosition.x*1000/Screen.width).ToString("0.00000")+","+ (rect.anchoredPosition.y * 1000 / Screen.width).ToString("0.00000");
                    // Only the X scale is stored, using the same width-based scaling as the
                    // position.
                    stickerData.scale = (rect.localScale.x * 1000 / Screen.width).ToString("0.00000");
                    // Stickers rotate in the UI plane, so only the Z angle is kept.
                    stickerData.rotation = rect.localEulerAngles.z.ToString("0.00000");
                    stickerData.isFlip = entity.stickGo.GetComponent<StickerOpreation>().isFlip.ToString();
                    data.sticker_config.Add(stickerData);
                }
            }
            return data;
        }







        /// <summary>
        /// Lists are emptied and then dropped, so the next Add call starts a fresh list.
        /// StartPhotoBooth calls this before building a new editor.
        /// </summary>
        public void Clear()
        {
            _characterRootEntity = null;
            _backGroundEntity = null;
            if (_photoEntityLst!=null){
                _photoEntityLst.Clear();
                _photoEntityLst = null;
            }
            if (_stickEntityLst != null)
            {
                _stickEntityLst.Clear();
                _stickEntityLst = null;
            }
        }
    }
}
