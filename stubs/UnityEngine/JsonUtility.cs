// Stands in for the engine's JsonUtility: reads/writes the fields the engine serializes (public or [SerializeField],
// not [NonSerialized]; primitives, enums as numbers, strings, arrays, List<T>, [Serializable] classes/structs and
// engine structs), calling ISerializationCallbackReceiver as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            var node = new Reader(json).ReadRoot();
            if (!(node is Dictionary<string, object> d)) throw new ArgumentException("JSON parse error: root must be an object.");
            var o = New(type);
            Fill(o, d);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            if (new Reader(json).ReadRoot() is Dictionary<string, object> d) Fill(objectToOverwrite, d);
        }
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            // Here FromJson builds a ScriptableObject type through CreateInstance and fills it.
            // Unity's FromJson instead rejects types derived from MonoBehaviour or
            // ScriptableObject with an ArgumentException, and such objects must be filled through
            // FromJsonOverwrite.
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var stack = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(ScriptableObject) && x != typeof(MonoBehaviour) && x != typeof(ValueType); x = x.BaseType) stack.Insert(0, x);
            foreach (var x in stack)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool engineStruct = x.IsValueType && x.Namespace == "UnityEngine";
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !engineStruct) continue;
                    yield return f;
                }
        }
        static void Fill(object o, Dictionary<string, object> d)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (!d.TryGetValue(f.Name, out var v)) continue;
                if (Convert(v, f.FieldType, f.GetValue(o), out var r)) f.SetValue(o, r);
            }
            (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
        static bool Convert(object v, Type t, object existing, out object result)
        {
            result = null;
            try
            {
                if (t == typeof(string)) { if (v is string s) { result = s; return true; } if (v == null) { result = null; return false; } return false; }
                if (t.IsEnum) { if (v is double dd) { result = Enum.ToObject(t, (long)dd); return true; } if (v is string es && Enum.TryParse(t, es, out var ev)) { result = ev; return true; } return false; }
                if (t == typeof(bool)) { if (v is bool b) { result = b; return true; } if (v is double db) { result = db != 0; return true; } return false; }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (v is double n) { result = System.Convert.ChangeType(t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? n : Math.Truncate(n), t, CultureInfo.InvariantCulture); return true; }
                    if (v is string ns && double.TryParse(ns, NumberStyles.Float, CultureInfo.InvariantCulture, out var pn)) { result = System.Convert.ChangeType(pn, t, CultureInfo.InvariantCulture); return true; }
                    if (v is bool bb) { result = System.Convert.ChangeType(bb ? 1 : 0, t); return true; }
                    return false;
                }
                if (typeof(Object).IsAssignableFrom(t)) return false;
                if (t.IsArray)
                {
                    if (!(v is List<object> l)) return false;
                    var et = t.GetElementType(); var a = Array.CreateInstance(et, l.Count);
                    for (int i = 0; i < l.Count; i++) if (Convert(l[i], et, null, out var e)) a.SetValue(e, i);
                    result = a; return true;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (!(v is List<object> l)) return false;
                    var et = t.GetGenericArguments()[0]; var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in l) list.Add(Convert(x, et, null, out var e) ? e : (et.IsValueType ? Activator.CreateInstance(et) : null));
                    result = list; return true;
                }
                if (v is Dictionary<string, object> d && (t.IsValueType || t.IsClass) && !t.IsAbstract && !typeof(IDictionary).IsAssignableFrom(t))
                {
                    var o = existing != null && !t.IsValueType ? existing : New(t);
                    Fill(o, d);
                    result = o; return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        // ---- writing ----
        static void Indent(StringBuilder sb, bool pretty, int level) { if (pretty) { sb.Append('\n'); sb.Append(' ', level * 4); } }
        static void WriteObject(StringBuilder sb, object o, bool pretty, int level)
        {
            (o as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                if (!Writable(f.FieldType)) continue;
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, level + 1);
                WriteString(sb, f.Name); sb.Append(pretty ? ": " : ":");
                WriteValue(sb, v, f.FieldType, pretty, level + 1);
            }
            if (!first) Indent(sb, pretty, level);
            sb.Append('}');
        }
        static bool Writable(Type t) => !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(object) && !t.IsInterface;
        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int level)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t.IsEnum) { sb.Append(System.Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(v is Object uo && uo != null ? uo.GetInstanceID() : 0).Append('}'); return; }
            if (v is IList list && (t.IsArray || t.IsGenericType))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Indent(sb, pretty, level + 1); WriteValue(sb, list[i], et, pretty, level + 1); }
                if (list.Count > 0) Indent(sb, pretty, level);
                sb.Append(']'); return;
            }
            if (v == null) { if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) sb.Append("[]"); else if (t.IsClass && !t.IsAbstract) WriteObject(sb, New(t), pretty, level); else sb.Append("{}"); return; }
            WriteObject(sb, v, pretty, level);
        }
        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            }
            sb.Append('"');
        }

        sealed class Reader
        {
            readonly string s; int i;
            public Reader(string s) { this.s = s; }
            public object ReadRoot() { var v = Value(); Ws(); if (i < s.Length) throw new ArgumentException("JSON parse error: unexpected trailing text."); return v; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            Exception Err(string m) => new ArgumentException("JSON parse error: " + m + " at " + i);
            object Value()
            {
                Ws();
                if (i >= s.Length) throw Err("unexpected end");
                char c = s[i];
                if (c == '{') return Obj();
                if (c == '[') return Arr();
                if (c == '"') return Str();
                if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
                if (s.Length - i >= 5 && string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
                if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
                int st = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
                if (st == i) throw Err("unexpected character '" + c + "'");
                return double.Parse(s.Substring(st, i - st), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            Dictionary<string, object> Obj()
            {
                var d = new Dictionary<string, object>(); i++; Ws();
                if (i < s.Length && s[i] == '}') { i++; return d; }
                while (true)
                {
                    Ws(); if (i >= s.Length || s[i] != '"') throw Err("expected a name");
                    var k = Str(); Ws();
                    if (i >= s.Length || s[i] != ':') throw Err("expected ':'");
                    i++; d[k] = Value(); Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == '}') { i++; return d; }
                    throw Err("expected ',' or '}'");
                }
            }
            List<object> Arr()
            {
                var l = new List<object>(); i++; Ws();
                if (i < s.Length && s[i] == ']') { i++; return l; }
                while (true)
                {
                    l.Add(Value()); Ws();
                    if (i < s.Length && s[i] == ',') { i++; continue; }
                    if (i < s.Length && s[i] == ']') { i++; return l; }
                    throw Err("expected ',' or ']'");
                }
            }
            string Str()
            {
                var sb = new StringBuilder(); i++;
                while (i < s.Length)
                {
                    char c = s[i++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (i >= s.Length) break;
                    char e = s[i++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                        default: sb.Append(e); break;
                    }
                }
                throw Err("unterminated string");
            }
        }
    }
}
