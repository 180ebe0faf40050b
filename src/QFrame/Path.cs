namespace QFrame
{
    /// <summary>
    /// Path helpers that work on "/" separated paths whatever the platform gives.
    /// </summary>
    public static class Path
    {
        /// <summary>
        /// Turns every "\" into "/", e.g. "a\b\c.png" gives "a/b/c.png".
        /// </summary>
        public static string GetRegularPath(string path)
        {
            return path == null ? null : path.Replace('\\', '/');
        }

        /// <summary>
        /// Last part of the path (a trailing "/" is ignored), optionally without its extension:
        /// "films/intro/" gives "intro", "a/b.unity3d" with withoutExtension gives "b".
        /// </summary>
        public static string GetFileName(string path, bool withoutExtension = false)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string regular = GetRegularPath(path).TrimEnd('/');
            string name = regular.Substring(regular.LastIndexOf('/') + 1);
            if (withoutExtension)
            {
                int dot = name.LastIndexOf('.');
                if (dot > 0)
                {
                    name = name.Substring(0, dot);
                }
            }
            return name;
        }

        /// <summary>
        /// Joins two parts with exactly one "/" between them: "a/" and "/b" give "a/b".
        /// </summary>
        public static string GetCombinePath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return GetRegularPath(path2) ?? string.Empty;
            }
            if (string.IsNullOrEmpty(path2))
            {
                return GetRegularPath(path1);
            }
            return GetRegularPath(path1).TrimEnd('/') + "/" + GetRegularPath(path2).TrimStart('/');
        }

        /// <summary>
        /// A local file path as a URL the engine's web request can load ("/a/b.wav" gives
        /// "file:///a/b.wav"); anything that already has a scheme is returned as it is.
        /// </summary>
        public static string GetRemotePath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://"))
            {
                return path;
            }
            string regular = GetRegularPath(path);
            return regular.StartsWith("/") ? "file://" + regular : "file:///" + regular;
        }
    }
}
