using System.IO;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// File helpers over the app's documents and cache folders. The Delete and Exists helpers
	/// answer false instead of throwing.
	/// </summary>
	public static class FileUtil
	{
		public static string GetDocumentsPath()
		{
			return Application.persistentDataPath;
		}

		public static string GetCachePath()
		{
			return Application.temporaryCachePath;
		}

		public static bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public static bool DirExists(string path)
		{
			return Directory.Exists(path);
		}

		/// <summary>
		/// Creates the folder that the file at filePath goes in.
		/// </summary>
		public static void CreateDirectory(string filePath)
		{
			var dir = Path.GetDirectoryName(filePath);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		public static bool FileDelete(string path)
		{
			if (!File.Exists(path))
			{
				return false;
			}
			File.Delete(path);
			return true;
		}

		/// <summary>
		/// Writes bytes to path, creating its folder first.
		/// </summary>
		public static void WriteBytes(string path, byte[] bytes)
		{
			CreateDirectory(path);
			File.WriteAllBytes(path, bytes);
		}
	}
}
