/*
 * Base for grids of color swatch toggles. Each CreateColorToggles call destroys the previous
 * toggles and spawns one pooled toggle per color. It reads the stored choice for the current sex
 * and asset type from PlayerPrefs and switches on the swatch whose color text matches. Subclasses
 * then size the content from the last toggle. A shared flag on Singleton is held true while the
 * toggles are built and switched on.
 */
using System.Collections.Generic;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Jalnetro.UI.Setup
{
    public abstract class ColorGrid : MonoBehaviour
    {
        // Serialized
        public ColorToggle colorTogglePrefab;

        // Private
        protected ToggleGroup mToggleGroup;

        /// <summary>
        /// Holds only the toggles from the latest CreateColorToggles call; each call empties and
        /// refills it.
        /// </summary>
        protected List<ColorToggle> mCreatedToggles = new List<ColorToggle>();

        // Protected
        protected virtual void Start()
        {
            mToggleGroup = GetComponent<ToggleGroup>();
            if(mToggleGroup == null)
            {
                Help.DebugLog("ToggleGroup is missing!");
            }
        }

        protected abstract void UpdateContentSize(RectTransform lastItem);

        // Override time should call this method first
        protected virtual void CreateColorToggles(Color32[] colors, AssetType currentAssetType)
        {

            // Stays true while the toggles are built and matched, and is cleared at the end of the
            // method.
            Singleton.GetInstance().mInitUINow = true;


            // Clear previously created
            foreach(var item in mCreatedToggles)
            {
                // DestroyImmediate removes the old toggles within this call, before the new ones
                // are spawned into the group.
                DestroyImmediate(item.gameObject, true);
            }
            mCreatedToggles.Clear();

            if(colors != null && colors.Length > 0)
            {
                ColorToggle item = null;
                for(int i = 0; i < colors.Length; ++i)
                {
                    Help.DebugLog(" 1 item == " + colors[i]);
                    item = ObjectPool.instance.Spawn<ColorToggle>(colorTogglePrefab.gameObject);
                    Help.DebugLog(" 2 item == " + colors[i]);
                    item.Init(mToggleGroup, colors[i]);
                                    

                    Help.DebugLog(" 3 item == " + colors[i]);
                    // The white string is only a fallback. Both branches overwrite it with the
                    // PlayerPrefs value, which is an empty string when no value is stored.
                    string storageColor = Color.white.ToString();

                    if (currentAssetType == AssetType.skincolor) {
                        // Skin color uses sex plus type, for example "femaleskincolor". Other
                        // types add "color", as in "femaletopcolor", which is the key
                        // FeatureItemColorToggle writes.
                        storageColor = PlayerPrefs.GetString (CharacterProfile.instance.sex.ToString () + currentAssetType.ToString ());
                    } else {
                        FeatureItemColorToggle fItem = item.GetComponent<FeatureItemColorToggle> ();
                        fItem.MyAssetType = currentAssetType;
                        storageColor = PlayerPrefs.GetString (CharacterProfile.instance.sex.ToString () + currentAssetType.ToString () + "color");
                    }
                    mCreatedToggles.Add(item);


                    // An empty value means no stored choice, so the toggle is kept but left off.
                    if (storageColor.Length == 0) {
                        continue;
                    }

                    Color itemColor = colors [i];
                    string currentColor = itemColor.ToString ();

                    Help.DebugLog ("存储colorStr==" + storageColor);
                    Help.DebugLog ("currentColor==" + currentColor);


                    // Colors are matched by their Color.ToString text, so the stored value must be
                    // written in the same format.
                    if (storageColor.Equals (currentColor)) {
                        Help.DebugLog ("当前颜色为选中颜色==");
                        Toggle tgItem = item.GetComponent<Toggle> ();
                        tgItem.isOn = true;
                    }


                }

                // Sizing uses the last toggle; with no colors the content size is not touched.
                int lastItemIndex = mCreatedToggles.Count - 1;
                if(lastItemIndex >= 0)
                {
                    UpdateContentSize(mCreatedToggles[lastItemIndex].rectTransform());
                }
            }
            Singleton.GetInstance().mInitUINow = false;
        }
    }
}
