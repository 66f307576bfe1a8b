// The host's scene-building helpers: what Unity's scene and prefab files would hold is written here as code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>A new GameObject under the parent (or at the scene root).</summary>
        public static GameObject Object(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Adds a component and sets its fields, private serialized ones included, as the inspector would.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        public static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        public static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = typeof(T).Name;
            foreach (var (field, value) in fields) Set(asset, field, value);
            return asset;
        }
    
        /// <summary>Objects a wired field of their type links to instead of getting its own child (menus, managers).</summary>
        public static readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();
        static int prefabDepth;
        // prefabs are assets: made once (until the engine is reset) and shared by every scene that uses them
        static readonly Dictionary<(Type, string), Component> prefabs = new Dictionary<(Type, string), Component>();

        static Build() { EngineLoop.onReset += prefabs.Clear; }

        /// <summary>
        /// Fills the serialized reference fields of a game component, as its prefab would: a field whose type is on
        /// the same object, or is a shared object, links to it (a widget's own uiElement sits on its object); other
        /// components, GameObjects and transforms get a child object named after the field (wired in turn); assets
        /// get a blank placeholder; arrays and lists are left empty. Fields already set are kept. Inside a prefab,
        /// shared (scene) objects are not linked.
        /// </summary>
        public static T Wire<T>(T component, int depth = 0) where T : Component
        {
            Wire(component, component.GetType(), component.gameObject, depth);
            return component;
        }

        /// <summary>Wire, leaving the named fields unset (what the code finds or makes at run time).</summary>
        public static T WireExcept<T>(T component, params string[] fields) where T : Component
        {
            skipped.UnionWith(fields);
            try { return Wire(component); }
            finally { skipped.Clear(); }
        }
        static readonly HashSet<string> skipped = new HashSet<string>();

        static void Wire(object target, Type type, GameObject owner, int depth)
        {
            for (var t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (depth == 0 && skipped.Contains(f.Name)) continue;
                    if (f.GetCustomAttributes().Any(a => a.GetType().Name.StartsWith("Inject"))) continue;
                    var current = f.GetValue(target);
                    if (current is UnityEngine.Object uo ? uo != null : current != null) continue;
                    var value = ValueFor(owner, f.FieldType, f.Name, depth);
                    if (value != null) f.SetValue(target, value);
                }
        }

        static object ValueFor(GameObject owner, Type ft, string name, int depth)
        {
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (ft == typeof(GameObject)) return name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? null : Object(name, owner.transform);
            if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract) return ScriptableObject.CreateInstance(ft);
            if (ft == typeof(Sprite) || ft == typeof(Texture) || ft == typeof(Texture2D) || ft == typeof(Material) || ft == typeof(AudioClip))
                return Activator.CreateInstance(ft, true) is UnityEngine.Object asset ? Named(asset, name) : null;
            if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface) return null;
            if (ft == typeof(DoozyUI.UIElement) && name.TrimStart('_').Equals("uiElement", StringComparison.OrdinalIgnoreCase))
                return owner.GetComponent<DoozyUI.UIElement>() ?? owner.AddComponent<DoozyUI.UIElement>();
            var same = owner.GetComponent(ft);
            if (same != null && !(same is Transform)) return same;
            var shared = SharedFor(ft);
            if (shared != null) return shared;
            if (depth >= 4) return null;
            var child = Object(name, owner.transform);
            if (owner.transform is RectTransform || typeof(RectTransform).IsAssignableFrom(ft)) child.AddComponent<RectTransform>();
            if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
            var c = child.AddComponent(ft);
            Wire(c, ft, child, depth + 1);
            return c;
        }

        static Component SharedFor(Type ft)
        {
            if (prefabDepth > 0) return null;
            if (Shared.TryGetValue(ft, out var exact)) return exact;
            var matches = Shared.Where(p => ft.IsAssignableFrom(p.Key)).Select(p => p.Value).Distinct().ToList();
            return matches.Count == 1 ? matches[0] : null;
        }

        /// <summary>Registers scene objects for Wire to link (by their own type and the extra types given).</summary>
        public static T Share<T>(T component, params Type[] asTypes) where T : Component
        {
            Shared[component.GetType()] = component;
            foreach (var t in asTypes) Shared[t] = component;
            return component;
        }

        /// <summary>
        /// A prefab (an asset: in no scene, it gets no messages until instantiated): a UI object named as given with
        /// the component T, set up by the caller and then wired. It never links to scene objects.
        /// </summary>
        public static T Prefab<T>(string name, Action<T> setup = null) where T : Component
        {
            if (prefabs.TryGetValue((typeof(T), name), out var made) && made != null) return (T)made;
            using (EngineLoop.AssetScope())
            {
                prefabDepth++;
                try
                {
                    var go = Object(name);
                    go.AddComponent<RectTransform>();
                    var c = go.GetComponent<T>() ?? go.AddComponent<T>();
                    setup?.Invoke(c);
                    Wire(c);
                    foreach (var other in go.GetComponents<MonoBehaviour>())
                        if (other != c) Wire(other);
                    prefabs[(typeof(T), name)] = c;
                    return c;
                }
                finally { prefabDepth--; }
            }
        }

        /// <summary>
        /// An element of a serialized list or array (a [Serializable] class or struct): its given fields set, the
        /// rest of its references wired under a child object of that name.
        /// </summary>
        public static T Element<T>(Transform parent, string name, params (string field, object value)[] fields)
        {
            object element = typeof(T).IsValueType ? Activator.CreateInstance(typeof(T)) : Activator.CreateInstance(typeof(T), true);
            foreach (var (field, value) in fields) Set(element, field, value);
            var holder = Object(name, parent);
            if (parent is RectTransform) holder.AddComponent<RectTransform>();
            Wire(element, typeof(T), holder, 1);
            return (T)element;
        }

        /// <summary>A UI object (with a RectTransform) under the parent.</summary>
        public static GameObject UIObject(string name, Transform parent)
        {
            var go = Object(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        /// <summary>A wired UI child holding T, its given fields set first; the extra components go on it before wiring.</summary>
        public static T Child<T>(Transform parent, string name, Type[] with, params (string field, object value)[] fields) where T : Component
        {
            var go = UIObject(name, parent);
            foreach (var t in with) go.AddComponent(t);
            return Wire(Add<T>(go, fields));
        }

        public static T Child<T>(Transform parent, string name, params (string field, object value)[] fields) where T : Component
        {
            return Child<T>(parent, name, Type.EmptyTypes, fields);
        }

        static UnityEngine.Object Named(UnityEngine.Object asset, string name)
        {
            asset.name = name;
            return asset;
        }
    }
}
