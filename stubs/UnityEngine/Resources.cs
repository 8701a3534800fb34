// Stand-in for Unity's Resources: settings assets, views (prefabs) and placeholder art read from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Serves Resources.Load and LoadAll from files on disk under EngineHost.ResourcesPath. The
    /// first lookup builds an index that maps each lowercased path, minus its extension, to its
    /// files. A JSON file becomes a ScriptableObject when it names a $type or has no components or
    /// children; otherwise it becomes a GameObject view built from nested components and children,
    /// with events bound and missing reference fields filled. Any other file becomes a bare object
    /// of the requested type. Results are cached per key and kind until Clear.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance) { return Assets.Load(path, systemTypeInstance); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (var o in Assets.LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    internal static class Assets
    {
        private static Dictionary<string, List<string>> _index;
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static readonly HashSet<Object> Guessed = new HashSet<Object>();

        internal static void Clear() { _index = null; Cache.Clear(); Guessed.Clear(); }

        private static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        private static Dictionary<string, List<string>> Index
        {
            get
            {
                if (_index != null) return _index;
                _index = new Dictionary<string, List<string>>();
                var root = EngineHost.ResourcesPath;
                if (!Directory.Exists(root)) return _index;
                foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    var ext = Path.GetExtension(rel);
                    var key = Key(rel.Substring(0, rel.Length - ext.Length));
                    if (!_index.TryGetValue(key, out var l)) _index[key] = l = new List<string>();
                    l.Add(f);
                }
                return _index;
            }
        }

        private static string File(string key, bool json)
        {
            if (!Index.TryGetValue(key, out var files)) return null;
            foreach (var f in files)
                if (string.Equals(Path.GetExtension(f), ".json", StringComparison.OrdinalIgnoreCase) == json) return f;
            return null;
        }

        private static JsonDocument Parse(string file)
        {
            try
            {
                return JsonDocument.Parse(System.IO.File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            }
            catch (Exception e) { Debug.LogError("Resources: cannot parse " + file + ": " + e.Message); return null; }
        }

        private static bool IsPrefabType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        internal static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path) || type == null) return null;
            var key = Key(path);
            if (IsPrefabType(type))
            {
                var tpl = LoadView(key);
                return tpl == null ? null : type == typeof(GameObject) ? tpl : Serial.As(tpl, type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return LoadAsset(key, type);
            if (type == typeof(Object))
            {
                var json = File(key, true);
                // A non-JSON file requested as plain Object always comes back as an empty
                // Texture2D, whatever the file holds, whereas Unity returns the asset in its own
                // type.
                if (json == null) return LoadArt(key, typeof(Texture2D));
                return (Object)LoadAsset(key, typeof(ScriptableObject)) ?? LoadView(key);
            }
            return LoadArt(key, type);
        }

        internal static List<Object> LoadAll(string path, Type type)
        {
            var prefix = Key(path);
            if (prefix.Length > 0) prefix += "/";
            var keys = new List<string>();
            foreach (var k in Index.Keys) if (k.StartsWith(prefix, StringComparison.Ordinal)) keys.Add(k);
            keys.Sort(StringComparer.Ordinal);
            var list = new List<Object>();
            foreach (var k in keys)
            {
                var o = Load(k, type);
                // An asset typed only by an earlier Load<T> does not say its type to an abstract query.
                if (o != null && type.IsInstanceOfType(o) && !(Guessed.Contains(o) && (type.IsAbstract || type == typeof(ScriptableObject)))) list.Add(o);
            }
            return list;
        }

        private static ScriptableObject LoadAsset(string key, Type type)
        {
            var ck = key + "|asset";
            if (Cache.TryGetValue(ck, out var cached)) return type.IsInstanceOfType(cached) ? (ScriptableObject)cached : null;
            var file = File(key, true);
            if (file == null) return null;
            using (var doc = Parse(file))
            {
                if (doc == null || doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                var root = doc.RootElement;
                var t = type;
                bool guessed = false;
                if (root.TryGetProperty("$type", out var tp))
                {
                    t = TypeFinder.Find(tp.GetString());
                    if (t == null) { Debug.LogError("Resources: unknown $type '" + tp.GetString() + "' in " + file); return null; }
                }
                else if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _)) return null;
                else if (type.IsAbstract || type == typeof(ScriptableObject))
                {
                    var byName = TypeFinder.Find(Path.GetFileNameWithoutExtension(file));
                    if (byName != null && type.IsAssignableFrom(byName)) t = byName;
                }
                else guessed = true;
                if (!type.IsAssignableFrom(t) || t.IsAbstract || t == typeof(ScriptableObject) || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
                var so = ScriptableObject.CreateInstance(t);
                so.name = Path.GetFileNameWithoutExtension(file);
                Cache[ck] = so;
                if (guessed) Guessed.Add(so);
                Serial.Fill(so, root, null, null, file);
                return so;
            }
        }

        private static Object LoadArt(string key, Type type)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var ck = key + "|" + type.FullName;
            if (Cache.TryGetValue(ck, out var cached)) return cached;
            var file = File(key, false);
            if (file == null) return null;
            // The object gets only its name from the file, and none of the file's contents are
            // read; Unity loads the asset's real data, such as a texture's pixels and size.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(file);
            return Cache[ck] = o;
        }

        // ---------- views ----------
        private static GameObject LoadView(string key)
        {
            var ck = key + "|view";
            if (Cache.TryGetValue(ck, out var cached)) return (GameObject)cached;
            var file = File(key, true);
            if (file == null) return null;
            using (var doc = Parse(file))
            {
                if (doc == null || doc.RootElement.ValueKind != JsonValueKind.Object || doc.RootElement.TryGetProperty("$type", out _)) return null;
                Engine.Templates++;
                try
                {
                    var created = new List<(Component, JsonElement)>();
                    var go = BuildGo(doc.RootElement, null, created, Path.GetFileNameWithoutExtension(file), file);
                    Cache[ck] = go;
                    var ctx = new ViewContext { Root = go };
                    var given = new List<HashSet<string>>();
                    foreach (var (c, entry) in created)
                    {
                        var g = new HashSet<string>();
                        if (entry.TryGetProperty("fields", out var fields)) Serial.Fill(c, fields, ctx, g, file);
                        foreach (var p in entry.EnumerateObject())
                            if (p.Name != "type" && p.Name != "fields") BindEvent(c, p, ctx, file);
                        given.Add(g);
                    }
                    for (int i = 0; i < created.Count; i++) Autofill(created[i].Item1, given[i], 0);
                    return go;
                }
                finally { Engine.Templates--; }
            }
        }

        private static GameObject BuildGo(JsonElement e, Transform parent, List<(Component, JsonElement)> created, string defaultName, string file)
        {
            var name = e.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
            bool hasRect = e.TryGetProperty("rect", out var rect);
            var go = new GameObject(name, hasRect || parent is RectTransform);
            if (e.TryGetProperty("active", out var a) && a.ValueKind == JsonValueKind.False) go._activeSelf = false;
            if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
            if (go._transform is RectTransform rt)
            {
                if (hasRect)
                {
                    rt.position = new Vector3(Num(rect, "x"), Num(rect, "y"), 0);
                    rt._size = new Vector2(Num(rect, "w"), Num(rect, "h"));
                }
                else rt._size = ((RectTransform)parent)._size;
            }
            if (e.TryGetProperty("components", out var comps))
                foreach (var entry in comps.EnumerateArray())
                {
                    var typeName = entry.TryGetProperty("type", out var tn) ? tn.GetString() : null;
                    var t = TypeFinder.Find(typeName);
                    if (t == null) { Debug.LogError("Resources: unknown component type '" + typeName + "' in " + file); continue; }
                    var c = go.GetComponent(t) is Transform tr ? tr : Engine.AddComponent(go, t, false);
                    if (c != null) created.Add((c, entry));
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) BuildGo(ch, go._transform, created, "GameObject", file);
            return go;
        }

        private static float Num(JsonElement e, string name) { return e.TryGetProperty(name, out var v) ? (float)v.GetDouble() : 0f; }

        private static void BindEvent(Component c, JsonProperty p, ViewContext ctx, string file)
        {
            object ev = Serial.FindField(c.GetType(), p.Name)?.GetValue(c) ?? c.GetType().GetProperty(p.Name)?.GetValue(c);
            if (!(ev is Events.UnityEventBase ueb) || p.Value.ValueKind != JsonValueKind.Array)
            {
                Debug.LogWarning("Resources: " + c.GetType().Name + " has no event '" + p.Name + "' (" + file + ")");
                return;
            }
            foreach (var call in p.Value.EnumerateArray())
            {
                var target = call.TryGetProperty("target", out var tg) && tg.ValueKind == JsonValueKind.String ? tg.GetString() : "#";
                var go = Serial.Ref(target, typeof(GameObject), ctx, file) as GameObject;
                if (go == null) continue;
                Object obj = go;
                if (call.TryGetProperty("type", out var ty) && ty.ValueKind == JsonValueKind.String && ty.GetString() != "GameObject" && ty.GetString() != "UnityEngine.GameObject")
                {
                    var t = TypeFinder.Find(ty.GetString());
                    obj = t == null ? null : Serial.As(go, t);
                    if (obj == null) { Debug.LogWarning("Resources: no " + ty.GetString() + " on " + target + " for " + p.Name + " (" + file + ")"); continue; }
                }
                bool hasArg = call.TryGetProperty("arg", out var arg) && arg.ValueKind != JsonValueKind.Null;
                var method = call.TryGetProperty("method", out var m) ? m.GetString() : null;
                ueb.AddPersistent(obj, method, hasArg ? Serial.Natural(arg) : null, hasArg);
            }
        }

        // A serialized reference field the view leaves out is filled with a new child named after the field.
        private static void Autofill(Component c, HashSet<string> given, int depth)
        {
            // In Unity a reference field the prefab leaves unset stays null. Here the loader adds
            // children instead, and it also fills their unset fields, three levels deep at most
            // (depth 0 to 2).
            if (depth > 2 || c == null) return;
            foreach (var f in Serial.Fields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || given.Contains(f.Name)) continue;
                var t = f.FieldType;
                bool isTransform = typeof(Transform).IsAssignableFrom(t);
                if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) continue;
                if (f.GetValue(c) is Object cur && cur != null) continue;
                Type ct = t == typeof(GameObject) || isTransform ? null : Concrete(t);
                if (t != typeof(GameObject) && !isTransform && ct == null) continue;
                if (ct != null && ct.Assembly != typeof(Object).Assembly)
                {
                    var up = c._gameObject._transform._parent;
                    var owner = up == null ? null : FindInParents(up, ct);
                    if (owner != null) { f.SetValue(c, owner); continue; }
                }
                var pt = c._gameObject._transform;
                var child = new GameObject(f.Name, pt is RectTransform || t == typeof(RectTransform) || ct != null && Engine.IsUi(ct));
                child._transform._parent = pt;
                pt._children.Add(child._transform);
                if (child._transform is RectTransform rt) rt._size = (pt as RectTransform)?._size ?? Vector2.zero;
                Object val = child;
                if (isTransform) val = child._transform;
                else if (ct != null)
                {
                    var cc = Engine.AddComponent(child, ct, false);
                    val = cc;
                    Autofill(cc, new HashSet<string>(), depth + 1);
                }
                f.SetValue(c, val);
            }
        }

        private static Component FindInParents(Transform t, Type type)
        {
            for (; t != null; t = t._parent)
            {
                var c = t._gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        private static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (t == typeof(TMPro.TMP_Text)) return typeof(TMPro.TextMeshProUGUI);
            if (t == typeof(UI.Graphic)) return typeof(UI.Image);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            return null;
        }
    }
}
