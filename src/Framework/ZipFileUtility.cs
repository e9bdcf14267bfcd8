using System;
using System.IO;
using System.IO.Compression;

namespace Framework
{
    /// <summary>
    /// 压缩包工具
    /// Runs on a worker thread (AppManager, LoadManager), so it uses no engine API.
    /// </summary>
    public static class ZipFileUtility
    {
        /// <summary>
        /// 解压文件到目录, existing files are overwritten
        /// </summary>
        /// <returns>false when the file is missing or is not an intact zip archive (or an entry would land outside outDir)</returns>
        public static bool Decompress(string zipFile, string outDir)
        {
            try
            {
                string root = Path.GetFullPath(outDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        string path = Path.GetFullPath(Path.Combine(root, entry.FullName));
                        // An entry may not leave the target folder ("../" in its name).
                        if (!path.StartsWith(root, StringComparison.Ordinal))
                        {
                            return false;
                        }
                        if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(path);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        entry.ExtractToFile(path, true);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
