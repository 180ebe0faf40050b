/*
 * Every read and write here catches its exception, logs it through Unity's Debug and returns null
 * or false. AssetDownloader stores downloaded bundles with WriteBytes under AssetLoader.assetPath,
 * and AssetLoader reads an asset's ".json" side file with ReadText.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// File reads and writes that report failure by their result (null or false) instead of
    /// throwing; writes create the missing folders.
    /// </summary>
    public static class FileUtility
    {
        public static bool Exists(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        public static string ReadText(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("FileUtility::ReadText " + path + " failed : " + e.Message);
                // A null result lets AssetLoader fall back to "{}" as the extra information.
                return null;
            }
        }

        public static byte[] ReadBytes(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("FileUtility::ReadBytes " + path + " failed : " + e.Message);
                return null;
            }
        }

        public static bool WriteText(string path, string text)
        {
            try
            {
                // Making the folder first lets an ID such as "assets/female/top/t1" be written
                // below assetPath before its folders exist.
                CreateFolderFor(path);
                File.WriteAllText(path, text ?? string.Empty);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("FileUtility::WriteText " + path + " failed : " + e.Message);
                return false;
            }
        }

        public static bool WriteBytes(string path, byte[] bytes)
        {
            try
            {
                CreateFolderFor(path);
                // A null array is stored as a zero-length file, and the write still returns true.
                File.WriteAllBytes(path, bytes ?? new byte[0]);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("FileUtility::WriteBytes " + path + " failed : " + e.Message);
                return false;
            }
        }

        private static void CreateFolderFor(string path)
        {
            // A bare file name has an empty folder part, so no folder is created and the relative
            // path is used as given.
            string folder = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
