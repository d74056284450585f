// Stand-in for Unity's Resources (prefab descriptions, text assets, blank art) and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    // Blank art: named by its resource path.
    public class Sprite : Object { }
    public class Material : Object { }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports a length of one second and the member is internal. Unity's
        /// AudioClip.length is public and gives the real duration.
        /// </summary>
        internal float length => 1f;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type type)
        {
            string file = Path.Combine(Engine.ResourcesPath, path);
            if (type == typeof(TextAsset))
            {
                // Only .json, .txt and .bytes files are tried, where Unity also loads text assets
                // from other extensions such as .xml and .csv.
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                {
                    if (!File.Exists(file + ext)) continue;
                    return Cached("text:" + path, () => new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file + ext) });
                }
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".json")) return null;
                var root = (GameObject)Cached("prefab:" + path, () => PrefabLoader.Load(file + ".json", Path.GetFileName(path), path));
                if (type == typeof(Object) || type == typeof(GameObject)) return root;
                return root.GetComponent(type);
            }
            if (type.IsAbstract) return null;
            // Any other concrete type yields a blank object named by the path even when no file
            // exists, while Unity's Resources.Load returns null when nothing is at the path.
            return Cached(type.Name + ":" + path, () =>
            {
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = path;
                return art;
            });
        }

        private static Object Cached(string key, Func<Object> make)
        {
            if (!_cache.TryGetValue(key, out var o))
            {
                o = make();
                _cache[key] = o;
            }
            return o;
        }

        internal static void Store(string key, Object o) => _cache[key] = o;

        /// <summary>
        /// Nothing is unloaded and the cache keeps every loaded object, unlike Unity, which frees
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static void Clear() => _cache.Clear();
    }

    // Reads a prefab description into a template that is not part of the world.
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static GameObject Load(string file, string assetName, string path)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                var fields = new List<KeyValuePair<Component, JsonElement>>();
                var root = Build(doc.RootElement, null, assetName, fields, file);
                Resources.Store("prefab:" + path, root);
                foreach (var kv in fields) SetFields(kv.Key, kv.Value, root, file);
                return root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> fields, string file)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName, false);
            if (parent != null)
            {
                go._transform.SetParentRaw(parent);
                if (parent is RectTransform) go.EnsureRectTransform();
            }
            if (e.TryGetProperty("active", out var active)) go._activeSelf = active.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("position", out var pos)) go._transform._localPosition = (Vector3)Convert(pos, typeof(Vector3), go, file);
            if (e.TryGetProperty("rotation", out var rot)) go._transform._localRotation = Quaternion.Euler(0, 0, rot.GetSingle());
            if (e.TryGetProperty("scale", out var scale))
            {
                go._transform._localScale = scale.ValueKind == JsonValueKind.Number
                    ? Vector3.one * scale.GetSingle()
                    : (Vector3)Convert(scale, typeof(Vector3), go, file);
            }
            if (e.TryGetProperty("components", out var comps))
            {
                foreach (var c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    var type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError(file + ": unknown component type " + typeName);
                        continue;
                    }
                    fields.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(type), c));
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray())
                    Build(child, go._transform, "GameObject", fields, file);
            }
            return go;
        }

        // A component type by its simple name: the game's types first (global namespace), then the rest.
        private static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if ((t.Name != name && t.FullName != name) || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) continue;
                    if (found == null || t.Namespace == null) found = t;
                }
            }
            if (found != null) _types[name] = found;
            return found;
        }

        private static void SetFields(Component c, JsonElement e, GameObject root, string file)
        {
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (p.Name == "clips" && c is Animator animator)
                {
                    animator.LoadClips(p.Value);
                    continue;
                }
                var type = c.GetType();
                var field = Cloner.SerializedFields(type).FirstOrDefault(f => f.Name == p.Name);
                if (field != null)
                {
                    field.SetValue(c, Convert(p.Value, field.FieldType, root, file));
                    continue;
                }
                // Public writable properties are also set from the description, which Unity's
                // serialization never does, since it reads fields only.
                var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(c, Convert(p.Value, prop.PropertyType, root, file));
                    continue;
                }
                Debug.LogError(file + ": " + type.Name + " has no serialized field " + p.Name);
            }
        }

        private static float[] Floats(JsonElement e) => e.EnumerateArray().Select(x => x.GetSingle()).ToArray();

        private static object Convert(JsonElement e, Type t, GameObject root, string file)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) { var f = Floats(e); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { var f = Floats(e); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (t == typeof(Color)) { var f = Floats(e); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
            if (t == typeof(Quaternion))
                return e.ValueKind == JsonValueKind.Number ? Quaternion.Euler(0, 0, e.GetSingle()) : Quaternion.Euler((Vector3)Convert(e, typeof(Vector3), root, file));
            if (typeof(Object).IsAssignableFrom(t))
            {
                string s = e.GetString();
                if (!s.StartsWith("@")) return Resources.Load(s, t);
                var target = s == "@" ? root : root._transform.Find(s.Substring(1))?.gameObject;
                if (target == null)
                {
                    Debug.LogError(file + ": no object at " + s);
                    return null;
                }
                if (t.IsAssignableFrom(typeof(GameObject))) return target;
                var comp = target.GetComponent(t);
                if (comp == null) Debug.LogError(file + ": no " + t.Name + " at " + s);
                return comp;
            }
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], t.GetElementType(), root, file), i);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in e.EnumerateArray()) list.Add(Convert(item, t.GetGenericArguments()[0], root, file));
                return list;
            }
            if (typeof(Events.UnityEvent).IsAssignableFrom(t))
            {
                // ["@path", "Method"]: a persistent call
                var ev = (Events.UnityEvent)Activator.CreateInstance(t);
                ev._persistent.Add(new KeyValuePair<GameObject, string>((GameObject)Convert(e[0], typeof(GameObject), root, file), e[1].GetString()));
                return ev;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                var obj = Activator.CreateInstance(t, true);
                foreach (var p in e.EnumerateObject())
                {
                    var f = Cloner.SerializedFields(t).FirstOrDefault(x => x.Name == p.Name);
                    if (f == null) Debug.LogError(file + ": " + t.Name + " has no serialized field " + p.Name);
                    else f.SetValue(obj, Convert(p.Value, f.FieldType, root, file));
                }
                return obj;
            }
            Debug.LogError(file + ": cannot read " + e.GetRawText() + " as " + t.Name);
            return null;
        }
    }

    // Instantiate: clones a tree with its serialized fields, remapping references inside the tree.
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?._gameObject;
            if (src == null)
            {
                // A plain Object such as a Material is copied as a fresh instance of its type with
                // no field values, whereas Unity's Instantiate copies its serialized data.
                var copy = (T)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component from && !(from is Transform)) CopyFields(from, kv.Value, from.GetType(), map);
            root.name = src.name + "(Clone)";
            var t = root._transform;
            if (parent != null) t.SetParentRaw(parent);
            if (parent == null || worldPositionStays)
            {
                t.position = src._transform.position;
                t.rotation = src._transform.rotation;
            }
            if (parent == null || parent.gameObject._inWorld) Engine.Register(root);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag;
            go._activeSelf = src._activeSelf;
            if (src._transform is RectTransform srt)
            {
                go.EnsureRectTransform();
                ((RectTransform)go._transform).sizeDelta = srt.sizeDelta;
            }
            go._transform._localPosition = src._transform._localPosition;
            go._transform._localRotation = src._transform._localRotation;
            go._transform._localScale = src._transform._localScale;
            map[src] = go;
            map[src._transform] = go._transform;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src._transform._children)
            {
                if (child._destroyed) continue;
                var copy = CopyTree(child.gameObject, map);
                copy._transform.SetParentRaw(go._transform);
            }
            return go;
        }

        private static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // Unity's serialized fields: public, not [NonSerialized], not readonly;
        // the engine's own components keep all their (non-[NonSerialized]) state.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // A private field is kept only when it is declared in a UnityEngine type, so a
                    // game script's private field marked [SerializeField] is not copied, unlike in
                    // Unity.
                    if (f.IsPublic || IsEngineType(t)) list.Add(f);
                }
            }
            return _fields[type] = list.ToArray();
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                if (TryCopy(f.GetValue(from), IsEngineType(f.DeclaringType), map, out var value))
                    f.SetValue(to, value);
            }
        }

        private static bool TryCopy(object v, bool engine, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) result = mapped;
                return true;
            }
            var t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(TryCopy(array.GetValue(i), engine, map, out var item) ? item : array.GetValue(i), i);
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) copy.Add(TryCopy(x, engine, map, out var item) ? item : x);
                result = copy;
                return true;
            }
            if (v is Events.UnityEventBase)
            {
                result = Activator.CreateInstance(t);
                if (v is Events.UnityEvent ev)
                {
                    foreach (var p in ev._persistent)
                        ((Events.UnityEvent)result)._persistent.Add(new KeyValuePair<GameObject, string>(map.TryGetValue(p.Key, out var to) ? (GameObject)to : p.Key, p.Value));
                }
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, t, map);
                result = copy;
                return true;
            }
            return engine;
        }
    }
}
