using System;
using System.IO;
using UnityEngine;

namespace Evvivia.Util
{
    /// <summary>
    /// File helpers of the cache. They report failures by their result (null, false or the
    /// exception) instead of throwing, so a broken file never stops the caller.
    /// </summary>
    public static class FileUtil
    {
        static readonly string Tag = "Evvivia/FileUtil";

        /// <summary>
        /// Root folder of the framework's cache.
        /// </summary>
        public static string GetCachePath()
        {
            return UnsafePathCombine(Application.temporaryCachePath, "evvivia");
        }

        /// <summary>
        /// Joins the parts with '/' without checking them; a part may be any value (e.g. a char).
        /// </summary>
        public static string UnsafePathCombine(params object[] parts)
        {
            return string.Join("/", parts);
        }

        /// <summary>
        /// Creates the folder that the given file path lies in.
        /// </summary>
        public static void CreateDirectory(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        }

        /// <summary>
        /// The file's bytes, or null when it is missing or unreadable.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            catch (Exception e)
            {
                EvviviaManager.Logger.LogWarning(Tag, "Failed to read: path=" + path + ", error=" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes the file (creating its folder); returns the exception on failure, else null.
        /// </summary>
        public static Exception WriteAllBytes(string path, byte[] bytes)
        {
            try
            {
                CreateDirectory(path);
                File.WriteAllBytes(path, bytes);
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>
        /// True when the file is gone afterwards (also when it was not there).
        /// </summary>
        public static bool FileDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
                return true;
            }
            catch (Exception e)
            {
                EvviviaManager.Logger.LogWarning(Tag, "Failed to delete: path=" + path + ", error=" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the files directly inside the folder (not its sub-folders).
        /// </summary>
        public static void DeleteAllFiles(DirectoryInfo directory)
        {
            foreach (var file in directory.GetFiles())
            {
                FileDelete(file.FullName);
            }
        }
    }
}
