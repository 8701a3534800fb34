// Stand-in for Unity's serializer: which fields are serialized, their defaults, Instantiate's field copy, and reading JSON assets into objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's serialization rules in reflection. For each type it picks the serialized
    /// fields, base class first, and caches them. It fills Unity-style defaults and copies fields
    /// for Instantiate, remapping references through the given map. It also reads JSON values into
    /// fields by their type. A reference string is loaded as a resource path, while a "#" string is
    /// resolved inside the view being built. TypeFinder maps type names to types across the loaded
    /// assemblies and caches every answer, misses included.
    /// </summary>
    internal sealed class ViewContext
    {
        public GameObject Root;
    }

    internal static class Serial
    {
        private static readonly Assembly EngineAsm = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();
        private const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static FieldInfo[] Fields(Type type)
        {
            if (FieldCache.TryGetValue(type, out var fs)) return fs;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Add(t);
            chain.Reverse();
            var list = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(All))
                    if (IsSerialized(f)) list.Add(f);
            return FieldCache[type] = list.ToArray();
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            bool marked = f.IsDefined(typeof(SerializeField), false);
            if (f.DeclaringType.Assembly == EngineAsm) return marked || f.IsPublic;
            if (f.IsInitOnly || !(f.IsPublic || marked)) return false;
            return CanSerialize(f.FieldType);
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && CanSerialize(e);
            }
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object NewSerializable(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Unity fills serialized strings with "", arrays/lists with empty ones and serializable classes with new instances.
        internal static void ApplyDefaults(object o, int depth)
        {
            if (o == null || depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (t.IsValueType || f.GetValue(o) != null) continue;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (!typeof(Object).IsAssignableFrom(t) && CanSerialize(t))
                {
                    var n = NewSerializable(t);
                    ApplyDefaults(n, depth + 1);
                    f.SetValue(o, n);
                }
            }
        }

        // Instantiate: serialized fields are copied by value; references to objects inside the copied tree point at the copies.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        private static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out var r) ? r : (o == null ? null : o);
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            // An instance of a serializable class with no serialized fields is returned as the
            // same object, so the original and the copy share it. Unity's Instantiate would give
            // the copy its own instance.
            if (depth < 10 && CanSerialize(t) && Fields(t).Length > 0)
            {
                var n = NewSerializable(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        // ---------- JSON ----------
        internal static FieldInfo FindField(Type type, string name)
        {
            var fs = Fields(type);
            foreach (var f in fs) if (f.Name == name) return f;
            foreach (var f in fs) if (f.Name == "_" + name) return f;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null && !f.IsStatic) return f;
            }
            foreach (var f in fs) if (string.Equals(f.Name.TrimStart('_'), name.TrimStart('_'), StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        internal static void Fill(object target, JsonElement obj, ViewContext ctx, HashSet<string> given, string file)
        {
            foreach (var p in obj.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                var f = FindField(target.GetType(), p.Name);
                if (f == null) { Debug.LogWarning("Resources: " + target.GetType().Name + " has no field '" + p.Name + "' (" + file + ")"); continue; }
                given?.Add(f.Name);
                try { f.SetValue(target, Read(p.Value, f.FieldType, ctx, file, 0)); }
                catch (Exception e) { Debug.LogWarning("Resources: cannot read " + target.GetType().Name + "." + f.Name + " (" + file + "): " + e.Message); }
            }
        }

        private static float Num(JsonElement e, string name, float def)
        {
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : def;
        }

        internal static object Read(JsonElement e, Type t, ViewContext ctx, string file, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(object)) return Natural(e);
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || e.ValueKind != JsonValueKind.False && (e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : bool.Parse(e.GetString()));
            if (t.IsPrimitive || t == typeof(decimal))
            {
                object n = e.ValueKind == JsonValueKind.String ? e.GetString()
                    : e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
                return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
                return e.ValueKind == JsonValueKind.String ? Ref(e.GetString(), t, ctx, file) : throw new FormatException("a reference must be a path string");
            if (t == typeof(Vector2)) return new Vector2(Num(e, "x", 0), Num(e, "y", 0));
            if (t == typeof(Vector3)) return new Vector3(Num(e, "x", 0), Num(e, "y", 0), Num(e, "z", 0));
            if (t == typeof(Color)) return new Color(Num(e, "r", 0), Num(e, "g", 0), Num(e, "b", 0), Num(e, "a", 1));
            if (t == typeof(Quaternion)) return new Quaternion(Num(e, "x", 0), Num(e, "y", 0), Num(e, "z", 0), Num(e, "w", 1));
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var x in e.EnumerateArray()) items.Add(Read(x, et, ctx, file, depth + 1));
                if (!t.IsArray)
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in items) list.Add(x);
                    return list;
                }
                var arr = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) && t.GetGenericArguments()[0] == typeof(string))
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value, t.GetGenericArguments()[1], ctx, file, depth + 1);
                return d;
            }
            if (e.ValueKind == JsonValueKind.Object && depth < 20)
            {
                var at = t;
                if (e.TryGetProperty("$type", out var tp)) at = TypeFinder.Find(tp.GetString()) ?? t;
                var n = NewSerializable(at);
                ApplyDefaults(n, 0);
                Fill(n, e, ctx, null, file);
                return n;
            }
            throw new FormatException("cannot read " + e.ValueKind + " as " + t.Name);
        }

        internal static object Natural(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt32(out var i) ? i : (object)(float)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Null: return null;
                default: return e.GetRawText();
            }
        }

        internal static Object Ref(string s, Type t, ViewContext ctx, string file)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (s[0] != '#') return Resources.Load(s[0] == '@' ? s.Substring(1) : s, t);
            if (ctx == null) { Debug.LogWarning("Resources: '#' reference outside a view: " + s + " (" + file + ")"); return null; }
            var path = s.Substring(1).Trim('/');
            var tr = path.Length == 0 ? ctx.Root._transform : ctx.Root._transform.Find(path);
            Object r = tr == null ? null : As(tr._gameObject, t);
            if (r == null) Debug.LogWarning("Resources: no " + t.Name + " at " + s + " (" + file + ")");
            return r;
        }

        internal static Object As(GameObject go, Type t)
        {
            if (t.IsInstanceOfType(go)) return go;
            if (t.IsInstanceOfType(go._transform)) return go._transform;
            return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }

        internal static object InvokeRethrow(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }

    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> Cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (Cache.TryGetValue(name, out var t)) return t;
            t = Search(name);
            if (t == null)
            {
                foreach (var an in System.Reflection.Assembly.GetEntryAssembly()?.GetReferencedAssemblies() ?? new AssemblyName[0])
                    try { System.Reflection.Assembly.Load(an); } catch (Exception) { }
                t = Search(name);
            }
            return Cache[name] = t;
        }

        private static Type Search(string name)
        {
            var asms = new List<System.Reflection.Assembly>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var n = a.GetName().Name ?? "";
                if (a.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard") continue;
                if (a == typeof(Object).Assembly) asms.Add(a); else asms.Insert(0, a);
            }
            foreach (var a in asms)
            {
                var t = a.GetType(name);
                if (t != null) return t;
            }
            foreach (var a in asms)
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && (t.Name == name || t.FullName?.Replace('+', '.') == name)) return t;
            }
            return null;
        }
    }
}
