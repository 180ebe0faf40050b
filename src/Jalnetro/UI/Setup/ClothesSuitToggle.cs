/*
 * Thumbnail toggle for a clothes suit, which is a top, bottom and shoe combination with no model
 * of its own. Loading its ClothesSuitAsset gives the three part IDs and the thumbnail. Those IDs
 * drive the rest of the class. The suit counts as downloaded only when all three parts exist
 * locally. It counts as selected only when the profile's selected top, bottom and shoe all match.
 * DownloadAsset fetches just the missing parts, and progress is averaged over three parts. The
 * download UI resets once, after the last task completes or at once if none started. Switching the
 * toggle on shows a mask and applies the suit to the character found in the scene.
 */
using System.Collections.Generic;
using Jalnetro.Characters;
using Jalnetro.Resources;
using UnityEngine;
using Utils.AssetManagement;

namespace Jalnetro.UI.Setup
{
    public class ClothesSuitToggle : ThumbnailToggle
    {
        /// <summary>
        /// Shared by all suit toggles. In this class it is only ever set to null, when the selected
        /// toggle is destroyed.
        /// </summary>
        public static string selectedSuit
        {
            get;
            private set;
        }

        /// <summary>
        /// Found on the first value change, among the children of the object named Clothes
        /// Selection Anchor.
        /// </summary>
        private Character character = null;

        // Private
        private string top;
        private string bottom;
        private string shoe;

        /// <summary>
        /// Reset to true for each download round and ANDed with every task result, so one failed
        /// part fails the whole suit.
        /// </summary>
        private bool allDownloadSuccess;

        private List<DownloadTask> tasks = new List<DownloadTask>();

        public DownLoadSuit downLoadSuit;

        protected override float assetDownloadProgress
        {
            get
            {
                if(tasks.Count == 0)
                {
                    return 1f;
                }

                // Each part without a running task counts as 1, and each running task adds its own
                // progress. For example, two tasks at 0.5 give (1 + 0.5 + 0.5) / 3, about 0.67.
                float total = 3 - tasks.Count;
                foreach(var task in tasks)
                {
                    total += task.progress;
                }
                return total / 3f;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregister download complete event
            foreach(var task in tasks)
            {
                // Handlers are removed so that tasks outliving this toggle don't call back into
                // it.
                task.onDownloadComplete -= OnAssetDownloaded;
            }
            tasks.Clear();

            if (this == selectedToggle)
            {
                selectedSuit = null;
            }
        }


        public override void OnLoaded(LoadTask sender, bool success)
        {
            base.OnLoaded(sender, success);

            if(!success)
            {
                return;
            }

            // Update select status
            toggle.isOn = IsSelected();

            // If the profile already matches this suit, this becomes the group's selected toggle.
            if(toggle.isOn)
            {
                selectedToggle = this;
            }
        }

        protected override void UpdateIconTexture(LoadTask task)
        {
            // Only a ClothesSuitAsset supplies part IDs. Any other asset is logged and leaves the
            // IDs and thumbnail unchanged.
            var assetPack = task.instance as ClothesSuitAsset;
            if(assetPack == null)
            {
                Help.DebugLog("Loaded asset is not ClothesSuitAsset, name : " + task.instance.name);
                return;
            }

            top = assetPack.topAssetID;
            bottom = assetPack.bottomAssetID;
            shoe = assetPack.shoeAssetID;
            rawImage.texture = assetPack.thumbnail;
        }

        protected override bool IsAssetDownloaded()
        {
            if(top == null)
            {
                return false;
            }

            bool topExist = AssetLoader.instance.GetLocalAssetMetaData(top) != null;
            bool bottomExist = AssetLoader.instance.GetLocalAssetMetaData(bottom) != null;
            bool shoeExist = AssetLoader.instance.GetLocalAssetMetaData(shoe) != null;

            Help.DebugLog(
                "Suit status : " +
                            "\nTop Exist : " + topExist + ", top : " + top +
                            "\nBottom Exist : " + bottomExist + ", bottom : " + bottom +
                            "\nShoe Exist : " + shoeExist + ", shoe : " + shoe);

            // All three parts must have local metadata; one missing part is enough to report the
            // suit as not downloaded.
            return topExist && bottomExist && shoeExist;
        }

        protected override void DownloadAsset()
        {
            tasks.Clear();
            allDownloadSuccess = true;

            string[] assetIDs = { top, bottom, shoe };
            foreach(var id in assetIDs)
            {
                // Only missing parts are fetched; a part whose task can't start is logged and fails
                // the suit.
                if(!ResourceManager.instance.HasLocalAsset(id))
                {
                    var task = AssetDownloader.instance.DownloadAsset(id, 3);
                    if(task != null)
                    {
                        task.onDownloadComplete += OnAssetDownloaded;
                        tasks.Add(task);
                    }
                    else
                    {
                        Help.DebugLog("Download clothes asset failed, asset ID : " + id);
                        allDownloadSuccess = false;
                    }
                }
            }
            // With no task running no completion will come, so the UI resets here.
            if(tasks.Count == 0)
            {
                ResetDownloadUI(allDownloadSuccess);
            }
        }

        protected override bool IsSelected()
        {
            // Because combined clothes don't have a separate model, so we need to check
            // the selected parts to know the current selection state
            string selectedTop = CharacterProfile.instance.GetSelectedFeature(AssetType.top).assetID;
            string selectedBottom = CharacterProfile.instance.GetSelectedFeature(AssetType.bottom).assetID;
            string selectedShoe = CharacterProfile.instance.GetSelectedFeature(AssetType.shoe).assetID;

            // All three IDs must be equal. For example, a profile with the same top and bottom but
            // another shoe leaves the suit unselected.
            return selectedTop == top && selectedBottom == bottom && selectedShoe == shoe;
        }

        protected override void OnValueChanged(bool isOn)
        {
            if (character == null)
            {
                character = GameObject.Find ("Clothes Selection Anchor").GetComponentInChildren<Character>();
            }

            // Only switching on acts. Switching off leaves the mask and the character as they are.
            if (isOn)
            {
                // The mask belongs to the SuitItemInit on the parent object and is shown before
                // the suit mesh is applied.
                SuitItemInit suitItemInit = this.transform.parent.GetComponent<SuitItemInit>();
                suitItemInit.MaskUiGameObject.SetActive(true);
                downLoadSuit.UpdateBodyMeshWithType(AssetType.suit, character);
            }
        }

        protected override void OnAssetDownloaded(DownloadTask sender, bool success)
        {
            sender.onDownloadComplete -= OnAssetDownloaded;
            // Each completion removes its own task, so the UI reset below happens once, when the
            // last task ends.
            tasks.Remove(sender);

            allDownloadSuccess &= success;

            if(tasks.Count == 0)
            {
                // Show/Hide UI
                ResetDownloadUI(allDownloadSuccess);
            }
        }
    }
}
