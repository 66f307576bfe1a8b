// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the component side of the object
// model; the messages themselves (Awake, OnEnable, Start, Update, ...) are sent by EngineLoop. Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField.transform; } }
        public override string name { get { return gameObjectField != null ? gameObjectField.name : base.name; } set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; } }
        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }
        public bool CompareTag(string t) { return gameObjectField.tag == t; }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public Component GetComponent(string type) { return gameObjectField.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public bool TryGetComponent<T>(out T component) { return gameObjectField.TryGetComponent(out component); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectField.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectField.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { gameObjectField.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value = null) { gameObjectField.BroadcastMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && gameObjectField != null && gameObjectField.activeInHierarchy) EngineLoop.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout = true;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, null);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.routine == routine).ToList()) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var c = new Coroutine(this, InvokeRoutine(methodName, time, repeatRate), "invoke:" + methodName);
            coroutines.Add(c);
            c.Advance();
        }
        IEnumerator InvokeRoutine(string methodName, float time, float repeatRate)
        {
            if (time > 0f) yield return new WaitForSeconds(time); else yield return null;
            do
            {
                if (enabled) EngineLoop.Message(this, methodName, null);
                if (repeatRate < 0f) yield break;
                yield return new WaitForSeconds(repeatRate);
            } while (true);
        }
        public void CancelInvoke() { foreach (var c in coroutines.Where(c => c.methodName != null && c.methodName.StartsWith("invoke:")).ToList()) c.Stop(); }
        public void CancelInvoke(string methodName) { StopCoroutine("invoke:" + methodName); }
        public bool IsInvoking(string methodName) { return coroutines.Any(c => c.methodName == "invoke:" + methodName); }
        public bool IsInvoking() { return coroutines.Any(c => c.methodName != null && c.methodName.StartsWith("invoke:")); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.Message(so, "Awake", null);
            EngineLoop.Message(so, "OnEnable", null);
            return so;
        }
    }
}
