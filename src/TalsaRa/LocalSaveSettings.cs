using System;
using UnityEngine;

namespace TalsaRa
{
    /// <summary>
    /// Base settings that only log an error; a class named TalsaRaLocalSaveSettings deriving from
    /// this is expected to override the storage methods.
    /// </summary>
    public class LocalSaveSettings
    {
        public LocalSaveSettings()
        {
        }
        /// <summary>
        /// ファイル名をハッシュ化するかどうか
        /// </summary>
        /// <value><c>true</c> if is convert hash name; otherwise, <c>false</c>.</value>
        public virtual bool IsConvertHashName
        {
            get { return false; }
        }
        public virtual bool Save<T>(string filePath, T dto)
        {
            Error(); return false;
        }

        public virtual bool SaveAsync<T>(string filePath, T dto)
        {
            Error(); return false;
        }

        public virtual bool SaveAsyncWithimmediatelySerialization<T>(string filePath, T dto)
        {
            Error(); return false;
        }

        public virtual bool Load<T>(string filePath, out T dto)
        {
            Error(); dto = default(T); return false;
        }
        public virtual bool LoadAsync<T>(string filePath, Action<T> onLoad)
        {
            // Even in the unconfigured case the callback is invoked, with default(T), so callers
            // waiting on it are not left hanging; a null onLoad throws here.
            Error(); onLoad(default(T)); return false;
        }

        public virtual bool ReadPlainString(string filePath, out string text)
        {
            Error(); text = null; return false;
        }

        private void Error()
        {
            Debug.LogError("LocalSaveSettings is not defined. Please define TalsaRaLocalSaveSettings class override this.");
        }
    }
}
