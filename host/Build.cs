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
                if (f != null)
                {
                    f.SetValue(target, value);
                    setByBuilder.Add((target, field));
                    return;
                }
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
        /// <summary>
        /// Elements a wired, empty List or array of components or GameObjects gets (children named after the field and
        /// their index; 0 leaves it empty), and the counts of particular fields ("Type.field"; 0 where the code fills it).
        /// </summary>
        public static int ListElements;
        public static readonly Dictionary<string, int> ListElementsOf = new Dictionary<string, int>();
        static readonly HashSet<(object, string)> setByBuilder = new HashSet<(object, string)>();

        /// <summary>Starts building a scene's objects: shared objects and lists as given; EndScene forgets them.</summary>
        public static void BeginScene(int listElements)
        {
            Shared.Clear();
            setByBuilder.Clear();
            ListElements = listElements;
        }

        public static void EndScene()
        {
            Shared.Clear();
            setByBuilder.Clear();
            ListElements = 0;
        }
        static int prefabDepth;
        /// <summary>How deep wiring goes into the children it makes (widgets in lists in widgets in menus).</summary>
        const int MaxDepth = 7;
        // prefabs are assets: made once (until the engine is reset) and shared by every scene that uses them
        static readonly Dictionary<(Type, string), Component> prefabs = new Dictionary<(Type, string), Component>();

        static Build() { EngineLoop.onReset += prefabs.Clear; }

        /// <summary>
        /// Fills the serialized reference fields of a game component, as its prefab would: a field whose type is on
        /// the same object, or is a shared object, links to it (a widget's own uiElement sits on its object); other
        /// components, GameObjects and transforms get a child object named after the field (wired in turn); assets
        /// get a blank placeholder; empty lists and arrays of components, GameObjects or the game's [Serializable]
        /// records get ListElements elements (children named after the field and index). Fields already set by Set or
        /// Add are kept. Inside a prefab, shared (scene) objects are not linked.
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
                    if (current is System.Collections.IList list && list.Count == 0 && !setByBuilder.Contains((target, f.Name)))
                        current = null;
                    if (IsRecord(f.FieldType) && f.FieldType.IsValueType && depth < MaxDepth)
                    {
                        // a struct record: its references are wired in place
                        var holder = Object(f.Name, owner.transform);
                        if (owner.transform is RectTransform) holder.AddComponent<RectTransform>();
                        Wire(current, f.FieldType, holder, depth + 1);
                        f.SetValue(target, current);
                        continue;
                    }
                    if (current is UnityEngine.Object uo ? uo != null : current != null) continue;
                    int count = ListElementsOf.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var n) ? n : ListElements;
                    var value = ValueFor(owner, f.FieldType, f.Name, depth, count);
                    if (value != null) f.SetValue(target, value);
                }
        }

        /// <summary>The component a field of an abstract UI type gets (as the prefab's object would hold).</summary>
        static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) },
            { typeof(UnityEngine.UI.Graphic), typeof(UnityEngine.UI.Image) },
            { typeof(UnityEngine.UI.MaskableGraphic), typeof(UnityEngine.UI.Image) },
            { typeof(UnityEngine.UI.Selectable), typeof(UnityEngine.UI.Button) },
            { typeof(UnityEngine.UI.LayoutGroup), typeof(UnityEngine.UI.VerticalLayoutGroup) },
            { typeof(UnityEngine.UI.HorizontalOrVerticalLayoutGroup), typeof(UnityEngine.UI.VerticalLayoutGroup) },
        };

        static object ValueFor(GameObject owner, Type ft, string name, int depth, int listCount = 0)
        {
            if (Concrete.TryGetValue(ft, out var concrete)) ft = concrete;
            var elementType = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (elementType != null)
            {
                if (Concrete.TryGetValue(elementType, out var concreteElement)) elementType = concreteElement;
                bool objects = elementType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(elementType) && !elementType.IsAbstract);
                // [Serializable] classes and structs of the game (a button with its function, a tab with its images)
                bool records = !objects && IsRecord(elementType);
                var items = new List<object>();
                for (int i = 0; (objects || records) && depth < MaxDepth && i < listCount; i++)
                    items.Add(objects ? Element(owner, elementType, name + i, depth) : Record(owner, elementType, name + i, depth));
                var collection = ft.IsArray ? (System.Collections.IList)Array.CreateInstance(elementType, items.Count) : (System.Collections.IList)Activator.CreateInstance(ft);
                for (int i = 0; i < items.Count; i++)
                    if (ft.IsArray) collection[i] = items[i]; else collection.Add(items[i]);
                return collection;
            }
            if (IsRecord(ft)) return depth < MaxDepth ? Record(owner, ft, name, depth) : null;
            if (ft == typeof(GameObject))
            {
                if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) return null;
                var go = Object(name, owner.transform);
                if (owner.transform is RectTransform) go.AddComponent<RectTransform>();
                return go;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft) && !ft.IsAbstract) return ScriptableObject.CreateInstance(ft);
            if (ft == typeof(Sprite) || ft == typeof(Texture) || ft == typeof(Texture2D) || ft == typeof(Material) || ft == typeof(AudioClip))
                return Activator.CreateInstance(ft, true) is UnityEngine.Object asset ? Named(asset, name) : null;
            if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface) return null;
            if (ft == typeof(DoozyUI.UIElement) && name.TrimStart('_').Equals("uiElement", StringComparison.OrdinalIgnoreCase))
                return UIElementOn(owner);
            var same = owner.GetComponent(ft);
            if (same != null && !(same is Transform)) return same;
            var shared = SharedFor(ft);
            if (shared != null) return shared;
            if (depth >= MaxDepth) return null;
            var child = Object(name, owner.transform);
            if (owner.transform is RectTransform || typeof(RectTransform).IsAssignableFrom(ft)) child.AddComponent<RectTransform>();
            if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
            var c = child.AddComponent(ft);
            Wire(c, ft, child, depth + 1);
            if (c is DoozyUI.UIElement element)
            {
                // a panel, bubble or banner of its own: named after the field, hidden until the code shows it
                element.elementName = name;
                child.SetActive(false);
            }
            return c;
        }

        // An element of a wired list: a child object of its own, holding the component (wired in turn).
        static object Element(GameObject owner, Type elementType, string name, int depth)
        {
            var child = Object(name, owner.transform);
            if (owner.transform is RectTransform || typeof(RectTransform).IsAssignableFrom(elementType)) child.AddComponent<RectTransform>();
            if (elementType == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(elementType)) return child.transform;
            var c = child.AddComponent(elementType);
            if (c is DoozyUI.UIElement element) element.elementName = name;
            Wire(c, elementType, child, depth + 1);
            return c;
        }

        /// <summary>A [Serializable] class or struct of the game (not an engine object): the inspector shows and fills its fields.</summary>
        static bool IsRecord(Type t)
        {
            return !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.Assembly != typeof(MonoBehaviour).Assembly && t.Assembly != typeof(object).Assembly
                && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        static object Record(GameObject owner, Type type, string name, int depth)
        {
            object record = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            var holder = Object(name, owner.transform);
            if (owner.transform is RectTransform) holder.AddComponent<RectTransform>();
            Wire(record, type, holder, depth + 1);
            return record;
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

        /// <summary>The DoozyUI element of a widget's object (named after it when it has no name).</summary>
        public static DoozyUI.UIElement UIElementOn(GameObject go)
        {
            var element = go.GetComponent<DoozyUI.UIElement>() ?? go.AddComponent<DoozyUI.UIElement>();
            if (string.IsNullOrEmpty(element.elementName)) element.elementName = go.name;
            return element;
        }

        /// <summary>The component of that type on the object (added when it has none, as RequireComponent may have).</summary>
        public static T Ensure<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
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
