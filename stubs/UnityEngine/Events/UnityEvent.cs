// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvents that keep their listeners and
// call them in order on Invoke, after the persistent calls a scene or prefab sets (a method of an object, kept when the
// object is copied and not removed by RemoveAllListeners). Written for this project.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public abstract int GetListenerCount();
        public int GetPersistentEventCount() { return persistentCalls.Count; }

        internal void AddPersistentCall(Object target, string methodName, int? intArgument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasInt = intArgument.HasValue, intArgument = intArgument ?? 0 });
        }

        // Each persistent call's method, with its own argument when it has one, or else the event's arguments when it
        // takes them (a dynamic call).
        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var method = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method.Invoke(call.target, method.GetParameters().Length == 0 ? null : call.hasInt ? new object[] { call.intArgument } : args);
            }
        }

        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public bool hasInt;
            public int intArgument;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public override int GetListenerCount() { return listeners.Count; }
        public void Invoke() { InvokePersistent(); foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public override int GetListenerCount() { return listeners.Count; }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var l in listeners.ToArray()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public override int GetListenerCount() { return listeners.Count; }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (var l in listeners.ToArray()) l(arg0, arg1); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // Unity's editor tool that adds an inspector (persistent) call to an event: what a scene or prefab file holds.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { Add(unityEvent, call); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { Add(unityEvent, call, null); }
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) { Add(unityEvent, call, argument); }

        static void Add(UnityEventBase unityEvent, Delegate call, int? argument = null)
        {
            if (!(call.Target is UnityEngine.Object target)) throw new ArgumentException("A persistent call's target must be a Unity object");
            unityEvent.AddPersistentCall(target, call.Method.Name, argument);
        }
    }
}
