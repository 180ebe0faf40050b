// Stand-in for the lzip zip plug-in: decompress_File unpacks an archive through System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public static class lzip
{
    // Unpacks every entry of the archive (the file at zipArchive, or FileBuffer when given) under outPath (the archive's folder when null),
    // overwriting existing files. progress[0] counts the entries written, proc[0] the bytes. Returns 1 on success, -1 when the archive
    // cannot be read or written out, -2 for a password (encrypted archives are not supported).
    public static int decompress_File(string zipArchive, string outPath = null, int[] progress = null, byte[] FileBuffer = null, int[] proc = null, string password = null)
    {
        if (!string.IsNullOrEmpty(password)) return -2;
        try
        {
            if (outPath == null) outPath = Path.GetDirectoryName(Path.GetFullPath(zipArchive));
            string root = Path.GetFullPath(outPath);
            Directory.CreateDirectory(root);
            string rootPrefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            using (Stream stream = FileBuffer != null ? (Stream)new MemoryStream(FileBuffer, false) : File.OpenRead(zipArchive))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (!target.StartsWith(rootPrefix, StringComparison.Ordinal) && target != root) continue;
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\")) { Directory.CreateDirectory(target); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                    if (progress != null && progress.Length > 0) progress[0]++;
                    if (proc != null && proc.Length > 0) proc[0] += (int)entry.Length;
                }
            }
            return 1;
        }
        catch (Exception)
        {
            return -1;
        }
    }
}
