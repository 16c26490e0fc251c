/*
 * Static front end for saving and loading data in files under the documents folder. A lazily
 * created singleton picks a settings object: an instance of a type named TalsaRaLocalSaveSettings
 * found by reflection, or the base LocalSaveSettings. Each static call maps the caller's name to a
 * full path with GetFilePath, then hands the path to those settings. Overloads that take a
 * settings object fall back to the singleton's settings when given null.
 */
using System;
using System.IO;

namespace TalsaRa
{
    public class LocalSaveManager
    {
        public string settingClassName;

        private LocalSaveSettings _settings = null;
        private readonly string _root = FileUtil.GetDocumentsPath();

        public LocalSaveManager()
        {
            // Type.GetType with a bare name searches only the calling assembly and the core
            // library, so the override class must live there, with no namespace, to be found.
            var t = Type.GetType("TalsaRaLocalSaveSettings");
            if (t != null)
            {
                _settings = Activator.CreateInstance(t) as LocalSaveSettings;
            }
            else
            {
                _settings = new LocalSaveSettings();
            }
        }

        private string GetFilePath(string path)
        {
            var path1 = string.Empty;
            var path2 = string.Empty;
            path2 = "s_";

            // Names get an "s_" prefix, so "player" becomes "s_player". With IsConvertHashName on,
            // that string is replaced by its MD5 hex before it is joined to the root.
            path = path1 + path2 + path;
            if (_settings.IsConvertHashName)
            {
                path = MD5Crypt.MD5Hex(path);
            }
            return Path.Combine(_root, path);
        }

        private static LocalSaveManager _instance = null;

        public static LocalSaveManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalSaveManager();
                }
                return _instance;
            }
        }

        public static bool Save<T>(string filePath, T dto)
        {
            return Instance._settings.Save<T>(Instance.GetFilePath(filePath), dto);
        }
        /// <summary>
        /// The path always comes from the singleton's GetFilePath, so hashing follows the
        /// singleton's settings even when another settings object does the writing.
        /// </summary>
        public static bool Save<T>(string filePath, T dto, LocalSaveSettings setting)
        {
            if (setting == null)
            {
                return Save<T>(filePath, dto);
            }
            else
            {
                return setting.Save<T>(Instance.GetFilePath(filePath), dto);
            }
        }

        public static bool SaveAsync<T>(string filePath, T dto, LocalSaveSettings setting = null)
        {
            if (setting == null)
            {
                setting = Instance._settings;
            }
            return setting.SaveAsync<T>(Instance.GetFilePath(filePath), dto);
        }

        public static bool SaveAsyncWithimmediatelySerialization<T>(string filePath, T dto, LocalSaveSettings setting = null)
        {
            if (setting == null)
            {
                setting = Instance._settings;
            }
            return setting.SaveAsyncWithimmediatelySerialization<T>(Instance.GetFilePath(filePath), dto);
        }


        public static bool Load<T>(string filePath, out T dto)
        {
            return Instance._settings.Load<T>(Instance.GetFilePath(filePath), out dto);
        }
        public static bool Load<T>(string filePath, out T dto, LocalSaveSettings setting)
        {
            if (setting == null)
            {
                return Load<T>(filePath, out dto);
            }
            else
            {
                return setting.Load<T>(Instance.GetFilePath(filePath), out dto);
            }
        }

        public static bool LoadAsync<T>(string filePath, Action<T> onLoad, LocalSaveSettings setting = null)
        {
            if (setting == null)
            {
                setting = Instance._settings;
            }
            return setting.LoadAsync<T>(Instance.GetFilePath(filePath), onLoad);
        }

        public static bool Exist(string filePath)
        {
            return FileUtil.FileExists(Instance.GetFilePath(filePath));
        }

        public static bool Delete(string filePath)
        {
            return FileUtil.FileDelete(Instance.GetFilePath(filePath));
        }

        /// <summary>
        /// Returns whatever ReadPlainString puts in its out argument. Its boolean result is
        /// discarded, so callers see only the text, which the base settings set to null.
        /// </summary>
        public static string ReadPlainText(string filePath, LocalSaveSettings setting = null)
        {
            if (setting == null)
            {
                setting = Instance._settings;
            }
            string ret;
            setting.ReadPlainString(Instance.GetFilePath(filePath), out ret);
            return ret;
        }
    }
}
