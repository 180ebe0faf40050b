using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI
{
    /// <summary>
    /// A grid of thumbnail toggles: on Start one toggle per thumbnail of thumbnailType that the
    /// ResourceManager knows, made from togglePrefab, in this object's ToggleGroup, with its thumbnail loaded.
    /// </summary>
    public abstract class IconContainer<T> : MonoBehaviour where T : ThumbnailToggle
    {
        public T togglePrefab;

        protected abstract string thumbnailType { get; }

        protected virtual void Start()
        {
            ToggleGroup group = GetComponent<ToggleGroup>();
            foreach (string id in ResourceManager.instance.GetThumbnailIDs(thumbnailType))
            {
                T item = Instantiate(togglePrefab, transform, false);
                item.iconAssetID = id;
                item.assetID = ResourceManager.instance.GetAssetID(id);
                item.SetUpToggle();
                item.toggle.group = group;
                var task = ResourceManager.instance.LoadThumbnail(id);
                item.OnLoaded(task, task.instance != null);
            }
        }

        /// <summary>
        /// Nothing to refresh here: the list is built once, in Start.
        /// </summary>
        protected virtual void OnEnable()
        {
        }
    }
}
