// Stands in for the engine's serialization-driven copying: Instantiate copies serialized fields and remaps references
// inside the copied tree; new components get serialized defaults ("" strings, empty arrays/lists, nested [Serializable]
// objects); objects made by the stand-in (scene roots, prefabs) get a fresh blank child for each null field of a
// component or GameObject type, so a screen's code runs without its scene or art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<string> s_GameAssemblies = new HashSet<string> { "Game", "Game.Tests", "Assembly-CSharp", "Assembly-CSharp-firstpass", "Player" };
        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object) };

        internal static bool IsGameType(Type t) => s_GameAssemblies.Contains(t.Assembly.GetName().Name);
        internal static bool IsGameAssembly(string name) => s_GameAssemblies.Contains(name);

        /// <summary>The fields the engine would serialize for this type (for stand-in types: all data fields).</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue((type, false), out var r)) return r;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !s_EngineBases.Contains(t); t = t.BaseType)
                {
                    bool game = IsGameType(t);
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (f.Name.Contains("k__BackingField") && game) continue;
                        if (game && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!Serializable(f.FieldType, 0)) continue;
                        list.Add(f);
                    }
                }
                r = list.ToArray();
                s_Fields[(type, false)] = r;
                return r;
            }
        }
        static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.IsSerializable;
            if (depth > 1) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], depth + 1);
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t != typeof(object)
                && !(t.Namespace ?? "").StartsWith("System") && !(typeof(IDictionary).IsAssignableFrom(t));
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- serialized defaults ----
        internal static void InitSerializedDefaults(object o) => InitDefaults(o, 0);
        static void InitDefaults(object o, int depth)
        {
            if (o == null || depth > 7) return;
            var type = o.GetType();
            if (!IsGameType(type)) return;
            foreach (var f in SerializedFields(type))
            {
                if (!IsGameType(f.DeclaringType)) continue;
                var ft = f.FieldType;
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                object v;
                try { v = f.GetValue(o); } catch { continue; }
                if (v != null) { if (depth < 7 && ft.IsClass && ft.IsSerializable && !ft.IsArray && !(v is IList) && ft != typeof(string)) InitDefaults(v, depth + 1); continue; }
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = NewInstance(ft);
                else if (depth < 7 && ft != type) { v = NewInstance(ft); InitDefaults(v, depth + 1); }
                else continue;
                try { f.SetValue(o, v); } catch { }
            }
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)NewInstance(original.GetType());
                    CopyFields(original, copy, new Dictionary<Object, Object>());
                    Messages.Call(copy, "Awake"); Messages.Call(copy, "OnEnable");
                }
                else copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            EngineLoop.Suspended++;
            int assets = EngineLoop.CreatingAssets;
            EngineLoop.CreatingAssets = 0;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.RawName = srcGo.RawName + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component src && !(kv.Key is Transform)) CopyFields(src, kv.Value, map);
                    else if (kv.Key is RectTransform rt) CopyFields(rt, kv.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                if (srcGo.m_IsAsset) FillBlankFields(clone, 0);
            }
            finally { EngineLoop.Suspended--; EngineLoop.CreatingAssets = assets; }
            if (EngineLoop.Suspended == 0) EngineLoop.Propagate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.RawName, false);
            g.m_ActiveSelf = src.m_ActiveSelf; g.layer = src.layer; g.tag = src.tag; g.isStatic = src.isStatic;
            map[src] = g;
            var st = src.transform;
            if (st.GetType() != typeof(Transform)) g.AddComponent(st.GetType());
            g.transform.m_LocalPosition = st.m_LocalPosition; g.transform.m_LocalRotation = st.m_LocalRotation; g.transform.m_LocalScale = st.m_LocalScale;
            map[st] = g.transform;
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc;
                EngineLoop.s_Constructing = g;
                try { nc = (Component)NewInstance(c.GetType()); }
                finally { EngineLoop.s_Constructing = null; }
                g.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (var ch in st.m_Children.ToArray())
            {
                var cg = CloneTree(ch.m_GameObject, map);
                cg.transform.m_Parent = g.transform;
                g.transform.m_Children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                object v;
                try { v = f.GetValue(src); } catch { continue; }
                if (IsRuntimeCache(f, v, map)) continue;
                if (CloneValue(v, map, depth, out var nv)) { try { f.SetValue(dst, nv); } catch { } }
            }
        }
        /// <summary>A stand-in type's private field that caches an object outside the copied tree (or a list of
        /// objects) is runtime state, which the engine would not copy: the copy keeps its own initial value.</summary>
        static bool IsRuntimeCache(FieldInfo f, object v, Dictionary<Object, Object> map)
        {
            if (v == null || f.IsPublic || IsGameType(f.DeclaringType) || f.GetCustomAttribute<SerializeField>() != null) return false;
            if (v is Component || v is GameObject) return !map.ContainsKey((Object)v);
            var t = f.FieldType;
            Type et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return et != null && (typeof(Component).IsAssignableFrom(et) || et == typeof(GameObject));
        }
        static bool CloneValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (depth > 7) return false;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i); na.SetValue(CloneValue(e, map, depth + 1, out var ne) ? ne : e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) nl.Add(CloneValue(e, map, depth + 1, out var ne) ? ne : e);
                result = nl; return true;
            }
            if (t.IsClass && t.IsSerializable && !(v is Delegate) && !(v is IDictionary))
            {
                var n = NewInstance(t);
                CopyFields(v, n, map, depth + 1);
                result = n; return true;
            }
            return false;
        }

        // ---- blank children for null component / GameObject fields ----
        // Each null field of a component or GameObject type gets what the scene or prefab would hold there:
        // - a field whose value the code instantiates holds a prefab: an inactive blank prefab (an asset, one for the field);
        //   one that the code only clears holds a runtime handle and stays empty;
        // - a field that no code reads stays empty (a blank there would only stand among its owner's children), unless it
        //   holds a game class, whose object acts on its own (a button that handles its own taps);
        // - a field typed as a game class that an object above it is (its owning screen, found upward from the field's
        //   object) points back at that owner; a field typed as a base class of its own component gets a blank of its own;
        // - an abstract-typed field gets the concrete class that the code implies (CodeReads.Implied);
        // - else a fresh blank child named after the field (in a container of its own where the code reads its parent),
        //   filled the same way, down to MaxDepth levels;
        // - an empty list or array of parts gets as many as the code reads by a constant index (or the host's table says).
        // Each blank carries the components that the code reads from it by GetComponent (CodeReads).
        const int MaxDepth = 12;
        static readonly Dictionary<(FieldInfo, int), GameObject> s_PrefabBlanks = new Dictionary<(FieldInfo, int), GameObject>();

        internal static void FillBlankFields(GameObject root, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var c in root.GetComponentsInChildren<Component>(true))
                if (c != null && IsGameType(c.GetType())) Carry(c.gameObject, CodeReads.ReadOn(c.GetType()));
            foreach (var c in root.GetComponentsInChildren<Component>(true))
            {
                if (c == null || !IsGameType(c.GetType())) continue;
                FillObject(c, c.gameObject, depth, 0);
            }
        }

        /// <summary>Adds to the object each component that the code reads from it and it lacks (and what those read in turn).</summary>
        internal static void Carry(GameObject go, IEnumerable<Type> types)
        {
            foreach (var t in new List<Type>(types))
            {
                var ct = t.IsAbstract ? CodeReads.Implied(t, "") : t;
                if (ct == null || go.GetComponent(t) != null) continue;
                var c = go.AddComponent(ct);
                if (c == null) continue;
                try { EngineHost.BlankBuilder?.Invoke(c); } catch (Exception e) { Debug.LogException(e); }
                if (IsGameType(ct)) Carry(go, CodeReads.ReadOn(ct));
            }
        }

        static void FillObject(object o, GameObject owner, int depth, int nest)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (!IsGameType(f.DeclaringType)) continue;
                var ft = f.FieldType;
                object v;
                try { v = f.GetValue(o); } catch { continue; }
                if (typeof(GameObject) == ft || typeof(Component).IsAssignableFrom(ft))
                {
                    if (v is Object uo && !uo.m_Destroyed) continue;
                    if (ft == o.GetType() || CodeReads.OnlyCleared(f) || (CodeReads.NeverRead(f) && !IsGameType(ft))) continue;
                    if (EngineHost.EmptyFields.Contains(o.GetType().Name + "." + f.Name)) continue;
                    var made = Blank(f, ft, o, owner, depth, -1);
                    if (made != null) try { f.SetValue(o, made); } catch { }
                }
                else if (v is IList list && list.Count == 0 && Element(ft) is Type et && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)))
                {
                    // A list of parts holds as many as the code reads by constant index, or as the host's table says.
                    EngineHost.BlankCounts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n);
                    n = Math.Max(n, CodeReads.Count(f));
                    if (n == 0) continue;
                    var items = new Object[n];
                    for (int i = 0; i < n; i++) items[i] = Blank(f, et, o, owner, depth, i);
                    if (Array.IndexOf(items, null) >= 0) continue;
                    if (ft.IsArray) { var a = Array.CreateInstance(et, n); Array.Copy(items, a, n); try { f.SetValue(o, a); } catch { } }
                    else foreach (var item in items) list.Add(item);
                }
                else if (v != null && nest < 3 && ft.IsClass && ft.IsSerializable && !(v is string) && !(v is IList) && IsGameType(ft))
                    FillObject(v, owner, depth, nest + 1);
            }
        }
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        /// <summary>What the field (or its index-th item) holds: its owner above, a blank prefab, or a fresh blank child.</summary>
        static Object Blank(FieldInfo f, Type ft, object o, GameObject owner, int depth, int index)
        {
            if (ft.IsAbstract && (ft = CodeReads.Implied(ft, f.Name)) == null) return null;
            bool prefab = CodeReads.HoldsPrefab(f);
            if (!prefab && index < 0 && IsGameType(ft) && !ft.IsAssignableFrom(o.GetType()) && OwnerAbove(owner, ft, o) is Component above) return above;
            if (prefab) return BlankPrefab(f, ft, index, owner);
            var child = new GameObject(index < 0 ? f.Name : f.Name + "[" + index + "]");
            var parent = owner.transform;
            if (CodeReads.ReadsParent(f)) { var box = new GameObject(child.name + "Parent"); box.transform.SetParent(parent, false); parent = box.transform; }
            child.transform.SetParent(parent, false);
            Object made = ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (Object)child.AddComponent(ft);
            if (made == null) return null;
            if (made is Component bc) try { EngineHost.BlankBuilder?.Invoke(bc); } catch (Exception e) { Debug.LogException(e); }
            Carry(child, CodeReads.ReadOn(f));
            FillBlankFields(child, depth + 1);
            return made;
        }

        /// <summary>The nearest component of the type on the owner's object or above it, other than the field's own (above a
        /// blank prefab that a field holds: the field's object and what is above it, where its copies go).</summary>
        static Component OwnerAbove(GameObject owner, Type type, object self)
        {
            int steps = 0;
            for (var t = owner.transform; t != null && steps++ < 256; t = t.m_Parent != null ? t.m_Parent : s_PrefabHolders.TryGetValue(t.m_GameObject, out var h) ? h.transform : null)
                foreach (var c in t.m_GameObject.m_Components)
                    if (!c.m_Destroyed && c != self && type.IsInstanceOfType(c)) return c;
            return null;
        }
        static readonly Dictionary<GameObject, GameObject> s_PrefabHolders = new Dictionary<GameObject, GameObject>();

        /// <summary>The blank prefab (an asset, inactive, not in the scene) that a prefab field holds: one for each field.</summary>
        static Object BlankPrefab(FieldInfo f, Type type, int index, GameObject holder)
        {
            var key = (f.DeclaringType.IsGenericType ? f.DeclaringType.GetGenericTypeDefinition().GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? f : f, index);
            if (!s_PrefabBlanks.TryGetValue(key, out var go) || go.m_Destroyed)
            {
                EngineLoop.CreatingAssets++;
                try
                {
                    s_PrefabBlanks[key] = go = new GameObject(index < 0 ? f.Name : f.Name + "[" + index + "]");
                    s_PrefabHolders[go] = holder;
                    if (type != typeof(GameObject) && type != typeof(Transform))
                    {
                        var c = go.AddComponent(type);
                        if (c != null) try { EngineHost.BlankBuilder?.Invoke(c); } catch (Exception e) { Debug.LogException(e); }
                    }
                    Carry(go, CodeReads.ReadOn(f));
                    FillBlankFields(go, 0);
                }
                finally { EngineLoop.CreatingAssets--; }
            }
            return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.GetComponent(type);
        }
    }
}
