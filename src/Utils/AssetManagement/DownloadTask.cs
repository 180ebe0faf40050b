namespace Utils.AssetManagement
{
    public delegate void DownloadCallback(DownloadTask sender, bool success);

    /// <summary>
    /// One download of an asset by ID; progress runs from 0 to 1 and onDownloadComplete is
    /// raised once, on the main thread, when it ends.
    /// </summary>
    public class DownloadTask
    {
        public float progress;
        public event DownloadCallback onDownloadComplete;

        internal readonly string assetID;

        internal DownloadTask(string assetID)
        {
            this.assetID = assetID;
        }

        internal void Complete(bool success)
        {
            if (success)
            {
                progress = 1f;
            }
            DownloadCallback callback = onDownloadComplete;
            if (callback != null)
            {
                callback(this, success);
            }
        }
    }
}
