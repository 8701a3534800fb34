// Stand-in for Unity's UnityEngine.Object and the asset types (ScriptableObject, Sprite, Texture, AudioClip, Material).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public virtual string name { get { return _name ?? ""; } set { _name = value; } }

        /// <summary>
        /// RuntimeHelpers.GetHashCode is not guaranteed to be unique, so two live objects can share
        /// an ID here, unlike Unity, where instance IDs are distinct.
        /// </summary>
        public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x._destroyed, yNull = (object)y == null || y._destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, true, position, rotation); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindObjects(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serial.ApplyDefaults(so, 0);
            return so;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
        }

        public Texture mainTexture { get; set; }

        public Color GetColor(string name) { return _colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0); }

        public void SetColor(string name, Color value) { _colors[name] = value; }
    }
}
