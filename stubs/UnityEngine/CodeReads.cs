// Stands in for what a scene's or prefab's author knew when building it from the game's scripts: read from the
// game's code (its IL), what a blank object must carry for that code to run on it:
// - the components the code reads by GetComponent<T>() from an object of a class (on itself, or on a parameter, local
//   or property of that class), from the object of a field, or from a prefab loaded by its path;
// - the fields that hold a prefab: their value goes to Instantiate (directly or through a method that instantiates it);
// - the fields that hold only a runtime handle: the code clears them and never sets them;
// - the fields whose object's parent the code reads: the object sits in a container of its own;
// - the list and array fields that the code reads at constant indices (or makes with a capacity): they hold that many.
// The engine stand-in's blank filler (Cloner) asks these when it furnishes a blank scene object or prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    internal static class CodeReads
    {
        static readonly Dictionary<Type, HashSet<Type>> s_ByClass = new Dictionary<Type, HashSet<Type>>();
        static readonly Dictionary<FieldInfo, HashSet<Type>> s_ByField = new Dictionary<FieldInfo, HashSet<Type>>();
        static readonly Dictionary<string, HashSet<Type>> s_ByPath = new Dictionary<string, HashSet<Type>>();
        static readonly HashSet<FieldInfo> s_Prefabs = new HashSet<FieldInfo>();
        static readonly Dictionary<FieldInfo, int> s_Counts = new Dictionary<FieldInfo, int>();
        static readonly HashSet<FieldInfo> s_Cleared = new HashSet<FieldInfo>(), s_Set = new HashSet<FieldInfo>(), s_ParentRead = new HashSet<FieldInfo>();
        static readonly HashSet<FieldInfo> s_Loaded = new HashSet<FieldInfo>();
        static readonly HashSet<Assembly> s_Read = new HashSet<Assembly>();
        static readonly Type[] s_None = new Type[0];

        /// <summary>Components that the code reads by GetComponent from an object of this class (or of its base classes).</summary>
        internal static List<Type> ReadOn(Type component)
        {
            var r = new List<Type>();
            lock (s_ByClass)
            {
                Update();
                for (var t = component; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    if (s_ByClass.TryGetValue(t, out var s)) r.AddRange(s);
            }
            return r;
        }
        /// <summary>Components that the code reads by GetComponent from the object that the field holds.</summary>
        internal static IEnumerable<Type> ReadOn(FieldInfo field) { lock (s_ByClass) { Update(); return s_ByField.TryGetValue(Key(field), out var s) ? s : (IEnumerable<Type>)s_None; } }
        /// <summary>Components that the code reads by GetComponent from the prefab loaded from this Resources path.</summary>
        internal static IEnumerable<Type> ReadOn(string path) { lock (s_ByClass) { Update(); return s_ByPath.TryGetValue(path, out var s) ? s : (IEnumerable<Type>)s_None; } }
        /// <summary>True if the field's value is instantiated: it holds a prefab.</summary>
        internal static bool HoldsPrefab(FieldInfo field) { lock (s_ByClass) { Update(); return s_Prefabs.Contains(Key(field)); } }

        /// <summary>The concrete class that the code implies for an abstract type, where a field or prefab of this name
        /// holds one: the subclass named so (the name's start, the longest), else the only subclass; null if none.</summary>
        internal static Type Implied(Type type, string name)
        {
            var found = new List<Type>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || !Cloner.IsGameAssembly(a.GetName().Name)) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types) if (!t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t)) found.Add(t);
            }
            string n = name.Replace("_", "");
            Type best = null;
            foreach (var t in found)
                if (n.StartsWith(t.Name, StringComparison.OrdinalIgnoreCase) && (best == null || t.Name.Length > best.Name.Length)) best = t;
            return best ?? (found.Count == 1 ? found[0] : null);
        }

        /// <summary>True if the code only ever clears the field (sets it to null, outside OnDestroy) and never sets it to an
        /// object: it holds a runtime handle, which the scene leaves empty.</summary>
        internal static bool OnlyCleared(FieldInfo field) { lock (s_ByClass) { Update(); var k = Key(field); return s_Cleared.Contains(k) && !s_Set.Contains(k); } }

        /// <summary>True if the code reads the parent of the field's object (its container in the prefab).</summary>
        internal static bool ReadsParent(FieldInfo field) { lock (s_ByClass) { Update(); return s_ParentRead.Contains(Key(field)); } }

        /// <summary>How many items the code reads from the list or array field by constant indices (the highest index + 1);
        /// none where the code fills the field itself.</summary>
        internal static int Count(FieldInfo field) { lock (s_ByClass) { Update(); var k = Key(field); return !s_Set.Contains(k) && s_Counts.TryGetValue(k, out int n) ? n : 0; } }

        /// <summary>True if no code reads the field (no load of it or of its address): what it would hold is never reached,
        /// and a blank left in its place would stand among the owner's children (a grid's cells, a table's rows).</summary>
        internal static bool NeverRead(FieldInfo field) { lock (s_ByClass) { Update(); return !s_Loaded.Contains(Key(field)); } }

        static FieldInfo Key(FieldInfo f) => f.DeclaringType.IsGenericType && !f.DeclaringType.IsGenericTypeDefinition
            ? f.DeclaringType.GetGenericTypeDefinition().GetField(f.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) ?? f : f;

        // ---- reading the code ----
        class Val
        {
            public Type type, origin, constType;
            public FieldInfo field, copyOf;
            public int arg = -1;
            public string path;
            public bool isNull;
            public int constInt = -1, capacity = -1;
            public Val With(Type t) => new Val { type = t, origin = origin, constType = constType, field = field, copyOf = copyOf, arg = arg, path = path };
        }
        class CallSite { public MethodBase caller, callee; public Val[] args; }

        static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();
        static readonly List<CallSite> s_Calls = new List<CallSite>();
        static readonly HashSet<(MethodBase, int)> s_Instantiating = new HashSet<(MethodBase, int)>();

        static void Update()
        {
            bool any = false;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                string n = a.GetName().Name;
                if (a.IsDynamic || s_Read.Contains(a) || !(Cloner.IsGameAssembly(n) || n == "NGUI")) continue;
                s_Read.Add(a);
                any = true;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        try { Read(m); } catch (Exception) { }
                foreach (var t in types)
                    foreach (var m in t.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        try { Read(m); } catch (Exception) { }
            }
            if (!any) return;
            // A method whose parameter reaches an instantiating parameter instantiates it too; fields that reach one hold prefabs.
            for (bool changed = true; changed;)
            {
                changed = false;
                foreach (var c in s_Calls)
                    for (int i = 0; i < c.args.Length; i++)
                        if (c.args[i] != null && c.args[i].arg >= 0 && Instantiates(c.callee, i) && s_Instantiating.Add((Def(c.caller), c.args[i].arg))) changed = true;
            }
            // A field whose value the code also uses as a live object (sets or calls it, hands it on; reading its
            // properties is not such a use) is a live part that is copied.
            var live = new HashSet<FieldInfo>();
            foreach (var c in s_Calls)
                for (int i = 0; i < c.args.Length; i++)
                    if (c.args[i]?.field != null && !Instantiates(c.callee, i) && !PassesOn(c.callee) && !c.callee.Name.StartsWith("op_") && !c.callee.Name.StartsWith("get_")) live.Add(Key(c.args[i].field));
            foreach (var c in s_Calls)
                for (int i = 0; i < c.args.Length; i++)
                    if (c.args[i]?.field != null && Instantiates(c.callee, i) && !live.Contains(Key(c.args[i].field))) s_Prefabs.Add(Key(c.args[i].field));
        }

        static MethodBase Def(MethodBase m)
        {
            if (m is MethodInfo mi && mi.IsGenericMethod && !mi.IsGenericMethodDefinition) m = mi.GetGenericMethodDefinition();
            if (m.DeclaringType != null && m.DeclaringType.IsGenericType && !m.DeclaringType.IsGenericTypeDefinition)
                try { m = MethodBase.GetMethodFromHandle(m.MethodHandle, m.DeclaringType.GetGenericTypeDefinition().TypeHandle); } catch (Exception) { }
            return m;
        }
        static bool Instantiates(MethodBase callee, int i) =>
            i == 0 && callee.Name == "Instantiate" && callee.DeclaringType == typeof(Object) || s_Instantiating.Contains((Def(callee), i));

        // Calls that hand on the object they are called on (its GameObject, Transform or a component of it).
        static bool PassesOn(MethodBase m) => (m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(GameObject))
            && (m.Name == "get_gameObject" || m.Name == "get_transform" || m.Name == "GetComponent") || m.Name == "GetTypeFromHandle";

        static OpCode Op(short v)
        {
            if (s_OpCodes.Count == 0)
                foreach (var f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.GetValue(null) is OpCode o) s_OpCodes[o.Value] = o;
            return s_OpCodes[v];
        }

        static void Read(MethodBase m)
        {
            var body = m.GetMethodBody();
            if (body == null) return;
            byte[] il = body.GetILAsByteArray();
            var module = m.Module;
            Type[] typeArgs = m.DeclaringType != null && m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
            Type[] methodArgs = m.IsGenericMethod ? m.GetGenericArguments() : null;
            var ps = m.GetParameters();
            int argBase = m.IsStatic ? 0 : 1;
            var locals = new Val[body.LocalVariables.Count];
            var stack = new List<Val>();
            Val Pop() { if (stack.Count == 0) return null; var v = stack[stack.Count - 1]; stack.RemoveAt(stack.Count - 1); return v; }
            Val Arg(int n)
            {
                if (n < argBase) return new Val { type = m.DeclaringType, origin = m.DeclaringType, arg = 0 };
                var t = ps[n - argBase].ParameterType;
                return new Val { type = t, origin = typeof(Component).IsAssignableFrom(t) ? t : null, arg = n };
            }
            Val Local(int n) { var v = locals[n]; if (v != null) return v; var t = body.LocalVariables[n].LocalType; return new Val { type = t, origin = typeof(Component).IsAssignableFrom(t) ? t : null }; }

            for (int pc = 0; pc < il.Length;)
            {
                short code = il[pc++];
                if (code == 0xFE) code = (short)(0xFE00 | il[pc++]);
                var op = Op(code);
                int operand = 0;
                switch (op.OperandType)
                {
                    case OperandType.InlineNone: break;
                    case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: operand = il[pc]; pc += 1; break;
                    case OperandType.InlineVar: operand = BitConverter.ToUInt16(il, pc); pc += 2; break;
                    case OperandType.InlineI8: case OperandType.InlineR: pc += 8; break;
                    case OperandType.InlineSwitch: operand = BitConverter.ToInt32(il, pc); pc += 4 + 4 * operand; break;
                    default: operand = BitConverter.ToInt32(il, pc); pc += 4; break;
                }
                string name = op.Name;
                if (name == "ldfld" || name == "ldflda")
                    try { var lf = module.ResolveField(operand, typeArgs, methodArgs); if (lf != null) lock (s_Calls) s_Loaded.Add(Key(lf)); } catch (Exception) { }
                if (name.StartsWith("ldarg") && !name.StartsWith("ldarga")) stack.Add(Arg(name.Length > 6 && name[6] != 's' ? name[6] - '0' : operand));
                else if (name.StartsWith("ldloc") && !name.StartsWith("ldloca")) stack.Add(Local(name.Length > 6 && name[6] != 's' ? name[6] - '0' : operand));
                else if (name.StartsWith("stloc")) locals[name.Length > 6 && name[6] != 's' ? name[6] - '0' : operand] = Pop();
                else if (name == "ldfld" || name == "ldsfld")
                {
                    if (name == "ldfld") Pop();
                    FieldInfo f = null;
                    try { f = module.ResolveField(operand, typeArgs, methodArgs); } catch (Exception) { }
                    stack.Add(new Val { type = f?.FieldType, field = f, origin = f != null && typeof(Component).IsAssignableFrom(f.FieldType) ? f.FieldType : null });
                }
                else if (name == "stfld" || name == "stsfld")
                {
                    var v = Pop(); if (name == "stfld") Pop();
                    FieldInfo f = null;
                    try { f = module.ResolveField(operand, typeArgs, methodArgs); } catch (Exception) { }
                    if (f != null && !(m is ConstructorInfo) && m.Name != "OnDestroy") lock (s_Calls) { if (v?.isNull == true) s_Cleared.Add(Key(f)); else s_Set.Add(Key(f)); }
                    // A list field made with a capacity (new List<T>(N)) holds N parts.
                    if (f != null && m is ConstructorInfo && v?.capacity > 0) Indexed(new Val { field = f }, new Val { constInt = v.capacity - 1 });
                }
                else if (name == "ldnull") stack.Add(new Val { isNull = true });
                else if (name.StartsWith("ldc.i4")) stack.Add(new Val { constInt = name == "ldc.i4.m1" ? -1 : name == "ldc.i4.s" ? (sbyte)operand : name.Length == 8 ? name[7] - '0' : operand });
                else if (name == "ldstr") stack.Add(new Val { path = module.ResolveString(operand) });
                else if (name == "ldtoken")
                {
                    Type t = null;
                    try { t = module.ResolveType(operand, typeArgs, methodArgs); } catch (Exception) { }
                    stack.Add(new Val { constType = t });
                }
                else if (name == "dup") { var v = Pop(); stack.Add(v); stack.Add(v); }
                else if (name == "castclass" || name == "isinst" || name == "unbox.any") { var v = Pop(); stack.Add(v); }
                else if (name.StartsWith("ldelem")) { var at = Pop(); var array = Pop(); Indexed(array, at); stack.Add(name == "ldelema" ? null : array?.With(array.type?.GetElementType())); }
                else if (name == "call" || name == "callvirt" || name == "newobj")
                {
                    MethodBase callee = null;
                    try { callee = module.ResolveMethod(operand, typeArgs, methodArgs); } catch (Exception) { }
                    if (callee == null) { stack.Clear(); continue; }
                    int n = callee.GetParameters().Length + (callee.IsStatic || name == "newobj" ? 0 : 1);
                    var args = new Val[n];
                    for (int i = n - 1; i >= 0; i--) args[i] = Pop();
                    Val result = Call(m, callee, args);
                    if (name == "newobj") stack.Add(new Val { type = callee.DeclaringType, capacity = callee.DeclaringType.IsGenericType && callee.DeclaringType.GetGenericTypeDefinition() == typeof(List<>) && n == 1 && args[0] != null ? args[0].constInt : -1 });
                    else if (callee is MethodInfo mi && mi.ReturnType != typeof(void)) stack.Add(result ?? new Val { type = mi.ReturnType });
                }
                else
                {
                    for (int i = Pops(op.StackBehaviourPop); i > 0; i--) Pop();
                    for (int i = Pushes(op.StackBehaviourPush); i > 0; i--) stack.Add(null);
                    if (op.FlowControl == FlowControl.Branch || op.FlowControl == FlowControl.Return || op.FlowControl == FlowControl.Throw) stack.Clear();
                }
            }
        }

        static Val Call(MethodBase caller, MethodBase callee, Val[] args)
        {
            if (Array.Exists(args, a => a != null && (a.arg >= 0 || a.field != null)))
                lock (s_Calls) s_Calls.Add(new CallSite { caller = caller, callee = callee, args = args });
            var dt = callee.DeclaringType;
            var ret = (callee as MethodInfo)?.ReturnType;
            if (callee.Name == "GetTypeFromHandle") return args.Length > 0 ? args[0] : null;
            if (dt == typeof(Resources) && callee.Name == "Load" && args.Length > 0 && args[0]?.path != null) return new Val { type = ret, path = args[0].path };
            // A copy of a prefab holds what the prefab holds: what the code reads from the copy, the prefab (its field or path) carries.
            if (dt == typeof(Object) && callee.Name == "Instantiate" && args.Length > 0 && args[0] != null) return new Val { type = ret, path = args[0].path, copyOf = args[0].field };
            if (callee.Name == "get_Item" && dt != null && dt.IsGenericType && dt.GetGenericTypeDefinition() == typeof(List<>) && args.Length == 2)
            {
                Indexed(args[0], args[1]);
                return args[0]?.With(ret);
            }
            if (dt == typeof(Transform) && callee.Name == "get_parent" && args.Length > 0 && args[0]?.field != null) lock (s_Calls) s_ParentRead.Add(Key(args[0].field));
            if ((dt == typeof(Component) || dt == typeof(GameObject)) && args.Length > 0 && args[0] != null)
            {
                if (callee.Name == "get_gameObject" || callee.Name == "get_transform") return args[0].With(ret);
                Type read = null;
                if (callee.Name == "GetComponent" && callee.IsGenericMethod && args.Length == 1) read = callee.GetGenericArguments()[0];
                else if (callee.Name == "GetComponent" && args.Length == 2 && args[1]?.constType != null) read = args[1].constType;
                if (read != null)
                {
                    if (!read.IsGenericParameter && typeof(Component).IsAssignableFrom(read) && read != typeof(Transform))
                    {
                        var r = args[0];
                        if (r.field != null) Add(s_ByField, Key(r.field), read);
                        else if (r.copyOf != null) Add(s_ByField, Key(r.copyOf), read);
                        else if (r.path != null) Add(s_ByPath, r.path, read);
                        else if (r.origin != null && Cloner.IsGameType(r.origin) && r.origin != read) Add(s_ByClass, r.origin, read);
                    }
                    return args[0].With(read ?? ret);
                }
            }
            return null;
        }
        // A list or array field read at a constant index holds at least that many.
        static void Indexed(Val list, Val index)
        {
            if (list?.field == null || index == null || index.constInt < 0) return;
            lock (s_Calls) { var k = Key(list.field); s_Counts.TryGetValue(k, out int n); s_Counts[k] = Math.Max(n, index.constInt + 1); }
        }
        static void Add<K>(Dictionary<K, HashSet<Type>> d, K key, Type t) { if (!d.TryGetValue(key, out var s)) d[key] = s = new HashSet<Type>(); s.Add(t); }

        static int Pops(StackBehaviour b)
        {
            switch (b)
            {
                case StackBehaviour.Pop0: return 0;
                case StackBehaviour.Pop1: case StackBehaviour.Popi: case StackBehaviour.Popref: return 1;
                case StackBehaviour.Popi_popi_popi: case StackBehaviour.Popref_popi_popi: case StackBehaviour.Popref_popi_popi8: case StackBehaviour.Popref_popi_popr4:
                case StackBehaviour.Popref_popi_popr8: case StackBehaviour.Popref_popi_popref: case StackBehaviour.Popref_popi_pop1: return 3;
                case StackBehaviour.Varpop: return 0;
                default: return 2;
            }
        }
        static int Pushes(StackBehaviour b) => b == StackBehaviour.Push0 || b == StackBehaviour.Varpush ? 0 : b == StackBehaviour.Push1_push1 ? 2 : 1;
    }
}
