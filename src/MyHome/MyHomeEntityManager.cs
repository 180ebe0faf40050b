/*
 * Holds the home scene's editable state in one singleton: a character root object, wall and floor
 * resource names, photos keyed by an integer type, and an ordered list of stickers tied to their
 * scene objects. The setters create each holder on first use and then overwrite its value, so
 * repeated calls replace rather than accumulate. Stickers are appended in call order, and bringing
 * one to the front moves it to the end of the list. GetMyhomeConfigData reads the held state into
 * a timestamped MyHomeData snapshot. Clear drops everything, so the next setters and adders start
 * fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using QFrame;
using System;
using System.Globalization;

namespace MyHome
{
    public class MyHomeEntityManager : Singleton<MyHomeEntityManager>
    {
        private CharacterRootEntity _characterRootEntity;
        private MyHomeWallEntity _myHomeWallEntity;
        private MyHomeFloorEntity _myHomeFloorEntity;
        /// <summary>
        /// Photo entries, one per type value as kept by AddPhotoEntity; the list is created on the
        /// first add.
        /// </summary>
        private List<PhotoEntity> _photoEntityLst;
        /// <summary>
        /// Sticker entries in insertion order. GetMyhomeConfigData writes them in this order. Being
        /// public, outside code can also edit or replace this list.
        /// </summary>
        public List<StickerEntity> _stickEntityLst;

        public MyHomeEntityManager()
        {

        }

        public void SetCharacterRootEntiy(GameObject go)
        {
            if (_characterRootEntity == null)
            {
                _characterRootEntity = new CharacterRootEntity();
            }
            _characterRootEntity.characterRootGo = go;
        }

        public void SetMyhomeWallEntity(string resName)
        {
            if (_myHomeWallEntity == null)
            {
                _myHomeWallEntity = new MyHomeWallEntity();
            }
            _myHomeWallEntity.resName = resName;
        }

        public void SetMyhomeFloorEntity(string resName)
        {
            if (_myHomeFloorEntity == null)
            {
                _myHomeFloorEntity = new MyHomeFloorEntity();
            }
            _myHomeFloorEntity.resName = resName;
        }

        /// <summary>
        /// Upserts by type. For example, AddPhotoEntity("a", 1) followed by AddPhotoEntity("b", 1)
        /// leaves a single entry with resName "b".
        /// </summary>
        public void AddPhotoEntity(string resName, int type)
        {

            // Must run before FindEntity, which iterates the list without a null check.
            if (_photoEntityLst == null)
            {
                _photoEntityLst = new List<PhotoEntity>();
            }
            PhotoEntity photoEntity = FindEntity(type);
            if (photoEntity == null)
            {
                PhotoEntity entity = new PhotoEntity();
                entity.resName = resName;
                entity.type = type;
                _photoEntityLst.Add(entity);
            }
            else
            {
                photoEntity.resName = resName;
                photoEntity.type = type;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with a matching type, or null if there is
        /// none.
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
        /// Matches by GameObject reference. Nothing changes if the list is null or empty, or if go
        /// is absent. Removing and re-adding puts the entry last, so [A,B,C] with B becomes
        /// [A,C,B].
        /// </summary>
        public void SetStickerEntityToFrist(GameObject go)
        {
            if (_stickEntityLst == null || _stickEntityLst.Count <= 0)
            {
                return;
            }
            StickerEntity movedEntity = null;
            foreach (StickerEntity entity in _stickEntityLst)
            {
                if (entity.stickGo == go)
                {
                    movedEntity = entity;
                    break;
                }
            }
            if (movedEntity != null)
            {
                _stickEntityLst.Remove(movedEntity);
                _stickEntityLst.Add(movedEntity);
            }
        }

        /// <summary>
        /// Duplicates are not checked. Adding the same go twice gives two entries, and
        /// RemoveStickerEntity then removes only the first.
        /// </summary>
        public void AddStickerEntity(string resName, GameObject go)
        {
            if (_stickEntityLst == null)
            {
                Debug.LogError("_photoEntityLst==null");
                _stickEntityLst = new List<StickerEntity>();
            }
            StickerEntity entity = new StickerEntity();
            entity.resName = resName;
            entity.stickGo = go;
            _stickEntityLst.Add(entity);
        }

        /// <summary>
        /// Returns the removed entry, or null when the list is null, empty or has no entry for go.
        /// </summary>
        public   StickerEntity RemoveStickerEntity(GameObject go)
        {
            if (_stickEntityLst == null || _stickEntityLst.Count<=0)
            {
                return null;
            }
            StickerEntity deEntity = null;
            foreach (StickerEntity mEntity in _stickEntityLst)
            {
                if (mEntity.stickGo == go)
                {
                    deEntity = mEntity;
                    break;
                }
            }
            if (deEntity != null)
            {
                _stickEntityLst.Remove(deEntity);
            }
            return deEntity;
        }

        /// <summary>
        /// The x position is divided by Screen.width, the y position by PosBase and the x scale by
        /// ScaleBase, each after multiplying by 1000. A zero divisor yields a non-finite float
        /// string rather than an exception.
        /// </summary>
        public MyHomeData GetMyhomeConfigData(float ScaleBase, float PosBase)
        {
            MyHomeData myHomeConfigData = new MyHomeData();
            myHomeConfigData.create_date = TimeUtils.GetTimeStamp(DateTime.Now, 13);
            if (_characterRootEntity != null && _characterRootEntity.characterRootGo != null)
            {
                Transform characterRootTf = _characterRootEntity.characterRootGo.transform;
                Vector3 position = characterRootTf.transform.localPosition;
            }

          

            if (_myHomeWallEntity != null)
            {
                myHomeConfigData.home_wall = _myHomeWallEntity.resName;
            }

            if (_myHomeFloorEntity != null)
            {
                myHomeConfigData.home_floor = _myHomeFloorEntity.resName;
            }


            if (_photoEntityLst != null && _photoEntityLst.Count > 0)
            {
                foreach (PhotoEntity entity in _photoEntityLst)
                {
                    CharacterConfig childCharacterConfig = new CharacterConfig();
                    childCharacterConfig.res = entity.resName;
                    childCharacterConfig.action = entity.type.ToString();
                }
            }
            if (_stickEntityLst != null && _stickEntityLst.Count > 0)
            {
                // The list is only created when at least one sticker exists; otherwise
                // sticker_config keeps MyHomeData's default.
                myHomeConfigData.sticker_config = new List<StickerData>();
                Debug.Log("_stickEntityLst111111==" + _stickEntityLst.Count);
                foreach (StickerEntity stickerEntity in _stickEntityLst)
                {
                    StickerData entity = new StickerData();
                    entity.res = stickerEntity.resName;
                    // Each stickGo needs a RectTransform and a MyHomeStickerOpreation, or the
                    // reads below throw.
                    RectTransform rectTransform = stickerEntity.stickGo.GetComponent<RectTransform>();
                    MyHomeStickerOpreation homeStickerOpreation = stickerEntity.stickGo.GetComponent<MyHomeStickerOpreation>();
                    // For example, with anchoredPosition (54, -20), Screen.width 1080 and PosBase
                    // 1000, pos is "50.00000,-20.00000". Invariant culture keeps "." as the
                    // decimal mark, so the comma only separates the two values.
                    entity.pos = ((rectTransform.anchoredPosition.x * 1000) / Screen.width).ToString("0.00000", CultureInfo.InvariantCulture) + "," + ((rectTransform.anchoredPosition.y * 1000) / PosBase).ToString("0.00000", CultureInfo.InvariantCulture);
                    // Only the x scale is stored, e.g. localScale.x 1.5 with ScaleBase 1000 gives
                    // "1.50000".
                    entity.scale = ((rectTransform.localScale.x * 1000) / ScaleBase).ToString("0.00000", CultureInfo.InvariantCulture);
                    // bool.ToString produces "True" or "False".
                    entity.isFlip = stickerEntity.stickGo.GetComponent<MyHomeStickerOpreation>().isFlip.ToString();
                    myHomeConfigData.sticker_config.Add(entity);
                }
            }

            return myHomeConfigData;
        }

        /// <summary>
        /// The lists are emptied before being dropped, so any other reference to them, such as one
        /// taken through the public _stickEntityLst, sees them empty. Later adds build new lists.
        /// </summary>
        public void Clear()
        {

            _characterRootEntity = null;
            _myHomeWallEntity = null;
            _myHomeFloorEntity = null;
            if (_photoEntityLst != null)
            {
                _photoEntityLst.Clear();
                _photoEntityLst = null;
            }
            if (_stickEntityLst!=null)
            {
                _stickEntityLst.Clear();
                _stickEntityLst = null;
            }
        }
    }
}
