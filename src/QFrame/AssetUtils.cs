using System.Collections.Generic;
using System.IO;

namespace QFrame
{
    /// <summary>
    /// Search patterns for asset bundle files. In a pattern "?" stands for the bundle name, e.g.
    /// "/data/bundles/?" turns "hair01" into "/data/bundles/hair01"; a name resolves to the first
    /// pattern, in list order, whose substitution names an existing file.
    /// </summary>
    public static class AssetUtils
    {
        private static readonly List<string> sSearchPaths = new List<string>();

        /// <summary>
        /// Adds a pattern at the back of the list (tried after those added before it) or at the front.
        /// A pattern already listed is moved rather than added twice.
        /// </summary>
        public static void AddSearchPath(string pattern, bool front = false)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return;
            }
            sSearchPaths.Remove(pattern);
            if (front)
            {
                sSearchPaths.Insert(0, pattern);
            }
            else
            {
                sSearchPaths.Add(pattern);
            }
        }

        public static void RemoveSearchPath(string pattern)
        {
            sSearchPaths.Remove(pattern);
        }

        /// <summary>
        /// Full path of the file the name resolves to, or null when no pattern gives an existing
        /// file.
        /// </summary>
        public static string ResolvePath(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (var pattern in sSearchPaths)
            {
                string candidate = pattern.Replace("?", name);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
