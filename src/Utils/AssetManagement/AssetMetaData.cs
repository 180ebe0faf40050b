namespace Utils.AssetManagement
{
    /// <summary>
    /// What is known about an asset stored locally: its ID and its extra information (JSON text,
    /// e.g. custom colours).
    /// </summary>
    public class AssetMetaData
    {
        public string ID;
        public string extraInfo;
    }
}
