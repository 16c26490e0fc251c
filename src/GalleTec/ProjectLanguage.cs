/*
 * Localizes text: a Language component sets its UILabel at Start, and Localization loads a JSON
 * text asset from Resources into a three-level table of tab, key and language code. SetLanguage
 * picks the asset, falls back to "zh" when it is missing, and saves the chosen code in
 * PlayerPrefs. GetString reads the saved code and returns the key itself whenever a level is
 * missing. If the table is still empty, it loads the table first and then retries. The params
 * overload formats the result only when a translation was found.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using GalleTec;
using Object = UnityEngine.Object;

namespace GalleTec
{
    /// <summary>
    /// The text is set once in Start, so a later SetLanguage call does not refresh labels that
    /// already exist.
    /// </summary>
    public class Language : MonoBehaviour
    {
        public string tab;
        public string key;

        // Use this for initialization
        void Start()
        {
            UILabel _Label = GetComponent<UILabel>();

            // An object without a UILabel is left untouched.
            if (_Label != null)
            {
                _Label.text = Localization.GetString(tab, key);
            }
        }
    }

    public class Localization
    {
        private const string LANGUAGE_PATH = "Language/";
        /// <summary>
        /// The top level maps tab names to Hashtables. It stays null until SetLanguage runs.
        /// </summary>
        private static Dictionary<string, object> languageTable;

        //字典轉換
        private static Dictionary<K, V> ToDictionary<K, V>(Hashtable table)
        {
            // Each key and value is cast. A key that is not a K throws InvalidCastException.
            return table.Cast<DictionaryEntry>().ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
        }
        public static void SetLanguage(string language)
        {
            // Worked case: on first use GetLanguage returns "none", nothing loads at
            // Language/none, and so "zh" is loaded.
            if (Resources.Load(LANGUAGE_PATH + language) == null)
            {
                language = "zh";
            }

            languageTable = ToDictionary<string, object>((Hashtable)MiniJSON.jsonDecode(((TextAsset)Resources.Load(LANGUAGE_PATH + language)).text));
            // The code actually loaded is saved, not the one requested, so after a fallback
            // GetLanguage returns "zh".
            PlayerPrefs.SetString("GalleTec_Language", language);
        }
        public static string GetLanguage()
        {
            return PlayerPrefs.GetString("GalleTec_Language", "none");
        }
        public static void UpdateLabel(UILabel label, string parent, string child,params object[] args)
        {
            label.text = GetString(parent, child,args);
        }
        public static void UpdateLabels(UILabel[] labels, string parent, string child,params object[] args)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].text = GetString(parent, child,args);
            }
        }
        public static int GetTabCount(string parent)
        {
            if (languageTable != null && languageTable.Count > 0)
            {
                // A Dictionary indexer throws KeyNotFoundException when parent is absent. Unlike
                // GetString, this method does not load the table and returns 0 while it is empty.
                Hashtable tabTable = (Hashtable)languageTable[parent];
                return tabTable.Count;
            }
            else
            {
                return 0;
            }
        }
        public static Hashtable GetTabTable(string parent)
        {
            if (languageTable != null && languageTable.Count > 0)
            {
                Hashtable tabTable = (Hashtable)languageTable[parent];
                return tabTable;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// This does the same lookup as GetString but with a caller-chosen code. When the table is
        /// empty it defers to GetString, so that first call answers in the saved language, not in
        /// the one requested.
        /// </summary>
        public static string GetStringWithLanguage(string parent, string child,string language)
        {
            if (languageTable != null && languageTable.Count > 0)
            {
                if (!languageTable.ContainsKey(parent))
                {
                    return child;
                }
                Hashtable tabTable = (Hashtable)languageTable[parent];

                if (!tabTable.ContainsKey(child))
                {
                    return child;
                }
                Hashtable langTable = (Hashtable)tabTable[child];

                if (!langTable.ContainsKey(language))
                {
                    return child;
                }
                string value = (string)langTable[language];
		        // Backslash-n pairs left in the decoded text become real line breaks.
		        value = value.Replace("\\n", "\n");
                return value;
            }
            else
            {
                return GetString(parent, child);
            }
        }
        public static string GetString(string parent, string child)
        {
            if (languageTable != null && languageTable.Count > 0)
            {
                if (!languageTable.ContainsKey(parent))
                {
                    return child;
                }
                Hashtable tabTable = (Hashtable)languageTable[parent];

                if (!tabTable.ContainsKey(child))
                {
                    return child;
                }
                Hashtable langTable = (Hashtable)tabTable[child];

                // GetLanguage reads PlayerPrefs on each call, once for the check and once for the
                // fetch.
                if (!langTable.ContainsKey(GetLanguage()))
                {
                    return child;
                }
                string value = (string)langTable[GetLanguage()];
		        value = value.Replace("\\n", "\n");
                return value;
            }
            else
            {
                // This loads the saved language lazily, then repeats the lookup against the filled
                // table.
                SetLanguage(GetLanguage());
                return GetString(parent, child);
            }
        }
        public static string GetString(string parent, string child,params object[] args)
        {
           string result = GetString(parent, child);

		   // Formatting is skipped when the lookup fell back to the key or there are no args. For
		   // example, "Lv {0}" with args 5 gives "Lv 5".
		   if(!child.Equals(result) && args.Length > 0)
           {
              result = string.Format(result,args);
           }
           
           return result;
        }
    }
}
