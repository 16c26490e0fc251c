// Stands in for NGUI's Localization and UILocalize: keyed text per language, from dictionaries set by code and
// from CSV text assets (first row "KEY,<language>,<language>..."); until texts are given, the first look-up reads the
// CSV resource "Localization" as NGUI does; UILocalize puts a key's text on its label.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    public delegate void OnLocalizeNotification();

    public static OnLocalizeNotification onLocalize;

    static readonly Dictionary<string, string> sSet = new Dictionary<string, string>();
    static string sSetLanguage;
    static readonly Dictionary<string, string[]> sCsv = new Dictionary<string, string[]>();
    static string[] sLanguages = new string[0];
    static string sLanguage;
    static int sLanguageIndex = -1;
    static bool sLoaded;

    public static string[] knownLanguages { get { return sLanguages; } }

    /// <summary>The language texts are given in; setting it picks that CSV column.</summary>
    public static string language
    {
        get { return sLanguage ?? sSetLanguage ?? (sLanguages.Length > 0 ? sLanguages[0] : null); }
        set
        {
            sLanguage = value;
            sLanguageIndex = System.Array.IndexOf(sLanguages, value);
            if (onLocalize != null) onLocalize();
            UIRoot.Broadcast("OnLocalize");
        }
    }

    /// <summary>Replaces the texts of a language given as a dictionary.</summary>
    public static void Set(string languageName, Dictionary<string, string> dictionary)
    {
        sLoaded = true;
        sSet.Clear();
        if (dictionary != null) foreach (KeyValuePair<string, string> kv in dictionary) sSet[kv.Key] = kv.Value;
        sSetLanguage = languageName;
        if (sLanguage == null) sLanguage = languageName;
        sLanguageIndex = System.Array.IndexOf(sLanguages, sLanguage);
        if (onLocalize != null) onLocalize();
    }

    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        return asset != null && LoadCSV(asset.text, merge);
    }

    /// <summary>Reads keyed texts from CSV: the first row names the languages; each further row is a key and its texts. With merge, keys add to those already read.</summary>
    public static bool LoadCSV(string text, bool merge = false)
    {
        if (string.IsNullOrEmpty(text)) return false;
        sLoaded = true;
        List<List<string>> rows = ParseCsv(text);
        if (rows.Count == 0 || rows[0].Count < 2) return false;
        List<string> header = rows[0];
        string[] langs = header.GetRange(1, header.Count - 1).ToArray();
        if (!merge) sCsv.Clear();
        if (merge && sLanguages.Length > 0)
        {
            // Columns are brought to the known languages' order; new languages are added at the end.
            List<string> all = new List<string>(sLanguages);
            foreach (string l in langs) if (!all.Contains(l)) all.Add(l);
            if (all.Count != sLanguages.Length)
            {
                foreach (string key in new List<string>(sCsv.Keys))
                {
                    string[] old = sCsv[key];
                    string[] grown = new string[all.Count];
                    System.Array.Copy(old, grown, old.Length);
                    sCsv[key] = grown;
                }
            }
            sLanguages = all.ToArray();
        }
        else
        {
            sLanguages = langs;
        }
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            string[] values;
            if (!sCsv.TryGetValue(row[0], out values) || values.Length != sLanguages.Length) values = new string[sLanguages.Length];
            for (int c = 1; c < row.Count && c - 1 < langs.Length; c++)
            {
                int index = System.Array.IndexOf(sLanguages, langs[c - 1]);
                if (index >= 0) values[index] = row[c];
            }
            sCsv[row[0]] = values;
        }
        sLanguageIndex = System.Array.IndexOf(sLanguages, language);
        return true;
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else field.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
            else if (c == '\r') { }
            else if (c == '\n')
            {
                row.Add(field.ToString());
                field.Length = 0;
                rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>The key's text in the current language; null when no text is known for the key.</summary>
    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key)) return null;
        if (!sLoaded)
        {
            sLoaded = true;
            LoadCSV(Resources.Load<TextAsset>("Localization"));
        }
        string[] values;
        int index = sLanguageIndex >= 0 ? sLanguageIndex : (sLanguages.Length > 0 && sLanguage == null ? 0 : -1);
        if (index >= 0 && sCsv.TryGetValue(key, out values) && index < values.Length && values[index] != null) return values[index];
        string v;
        if (sSet.TryGetValue(key, out v)) return v;
        return null;
    }

    public static string Format(string key, params object[] parameters)
    {
        return string.Format(Get(key) ?? key, parameters);
    }

    public static bool Exists(string key)
    {
        return Get(key) != null;
    }
}

/// <summary>Shows the text of a key on the label (or other widget) beside it.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;
    [System.NonSerialized] bool mStarted;
    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.text = value;
                return;
            }
            UISprite sp = GetComponent<UISprite>();
            if (sp != null) sp.spriteName = value;
        }
    }

    void OnEnable() { if (mStarted) OnLocalize(); }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null) key = lbl.text;
        }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}
