using UnityEngine;

namespace Utils.AssetManagement
{
    public delegate void LoadCallback(LoadTask sender, bool success);

    /// <summary>
    /// One load of an asset by ID. After a successful load assetMetaData and instance are set;
    /// after a failed one both stay null.
    /// </summary>
    public class LoadTask
    {
        public AssetMetaData assetMetaData;
        public Object instance;

        internal readonly string assetID;
        internal readonly LoadCallback callback;

        internal LoadTask(string assetID, LoadCallback callback)
        {
            this.assetID = assetID;
            this.callback = callback;
        }
    }
}
