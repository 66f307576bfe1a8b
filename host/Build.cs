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

        /// <summary>
        /// Fills the serialized reference fields of a game component, as its prefab would: a field whose type is on
        /// the same object, or is a shared object, links to it; other components, GameObjects and transforms get a
        /// child object named after the field (wired in turn); assets get a blank placeholder; arrays and lists are
        /// left empty. Fields already set are kept.
        /// </summary>
        public static T Wire<T>(T component, int depth = 0) where T : Component
        {
            Wire(component, component.GetType(), depth);
            return component;
        }

        static void Wire(Component component, Type type, int depth)
        {
            var go = component.gameObject;
            for (var t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var current = f.GetValue(component);
                    if (current is UnityEngine.Object uo ? uo != null : current != null) continue;
                    var value = ValueFor(go, f.FieldType, f.Name, depth);
                    if (value != null) f.SetValue(component, value);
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
            var same = owner.GetComponent(ft);
            if (same != null && !(same is Transform)) return same;
            var shared = Shared.Where(p => ft.IsAssignableFrom(p.Key)).Select(p => p.Value).FirstOrDefault();
            if (shared != null) return shared;
            if (depth >= 4) return null;
            var child = Object(name, owner.transform);
            if (owner.transform is RectTransform || typeof(RectTransform).IsAssignableFrom(ft)) child.AddComponent<RectTransform>();
            if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
            var c = child.AddComponent(ft);
            Wire(c, ft, depth + 1);
            return c;
        }

        static UnityEngine.Object Named(UnityEngine.Object asset, string name)
        {
            asset.name = name;
            return asset;
        }
    }
}
