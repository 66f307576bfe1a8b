// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags, the scene it lives in and Find.
// Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal SceneData sceneData;
        Transform transformField;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, null) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register, Transform parent)
        {
            this.name = name;
            sceneData = parent != null ? parent.gameObject.sceneData : EngineLoop.SceneForNewObjects;
            transformField = new Transform();
            AttachComponent(transformField);
            if (parent != null) transformField.SetParent(parent, false);
            else sceneData.roots.Add(this);
            EngineLoop.Created(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformField; } }
        public Scene scene { get { return new Scene(sceneData); } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (wasActive != activeInHierarchy) EngineLoop.ActivationChanged(this, !wasActive);
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            var old = transformField;
            components[components.IndexOf(old)] = t;
            t.gameObjectField = this;
            t.CopyLocalFrom(old);
            t.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (var c in old.children) c.parentField = t;
            transformField = t;
        }

        internal void MoveToScene(SceneData data)
        {
            if (sceneData == data) return;
            sceneData.roots.Remove(this);
            foreach (var t in transformField.GetComponentsInChildren<Transform>(true)) t.gameObject.sceneData = data;
            data.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var t = (Transform)Activator.CreateInstance(type, true);
                ReplaceTransform(t);
                return t;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T GetComponentInChildren<T>() { return transformField.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return transformField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return transformField.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transformField.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return transformField.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return transformField.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return transformField.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) EngineLoop.Message(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (var c in GetComponentsInChildren<MonoBehaviour>().ToList()) EngineLoop.Message(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineLoop.LoadedObjects(true).Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.LoadedObjects(true).FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.LoadedObjects(true).FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LoadedObjects(true).Where(g => g.tag == tag).ToArray(); }
    }
}
