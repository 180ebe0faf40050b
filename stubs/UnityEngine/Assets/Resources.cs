// Stand-in for Unity's Resources: assets live in bundles here, so unloading unused ones has nothing to
// free and its operation is done at once.
namespace UnityEngine
{
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
