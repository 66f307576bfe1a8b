// Stand-in for BehaviorTree, ExternalBehavior and BehaviorManager of BehaviorDesigner.Runtime (Behavior Designer, a
// behaviour-tree runtime): a component that runs its own copy of a tree (tasks and shared variables) one tick at a
// time, and the manager that ticks the enabled trees each frame, every few seconds or only when asked. Written for
// this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public enum UpdateIntervalType { EveryFrame, SpecifiedSeconds, Manual }

    public class ExternalBehavior : ScriptableObject
    {
        // Not Behavior Designer's API (its editor stores the tree): the tree as built from code, shared by every
        // BehaviorTree that uses this asset (each one runs its own copy).
        public Task rootTask;
        public List<SharedVariable> variables = new List<SharedVariable>();
    }

    public class BehaviorTree : MonoBehaviour
    {
        [SerializeField] ExternalBehavior externalBehavior;
        [SerializeField] bool startWhenEnabled = true;
        [SerializeField] bool pauseWhenDisabled;
        [SerializeField] bool restartWhenComplete;
        [SerializeField] bool resetValuesOnRestart;
        [SerializeField] bool logTaskChanges;

        [NonSerialized] bool loaded, tasksAwoken, active, paused, startRan;
        [NonSerialized] ExternalBehavior loadedFrom;
        [NonSerialized] Task root;
        [NonSerialized] List<SharedVariable> variables = new List<SharedVariable>();
        [NonSerialized] List<object> startValues = new List<object>();

        public ExternalBehavior ExternalBehavior
        {
            get { return externalBehavior; }
            set
            {
                if (externalBehavior == value) return;
                bool wasActive = active;
                DisableBehavior();
                externalBehavior = value;
                loaded = false;
                if (wasActive) EnableBehavior();
            }
        }
        public bool StartWhenEnabled { get { return startWhenEnabled; } set { startWhenEnabled = value; } }
        public bool PauseWhenDisabled { get { return pauseWhenDisabled; } set { pauseWhenDisabled = value; } }
        public bool RestartWhenComplete { get { return restartWhenComplete; } set { restartWhenComplete = value; } }
        public bool ResetValuesOnRestart { get { return resetValuesOnRestart; } set { resetValuesOnRestart = value; } }
        public bool LogTaskChanges { get { return logTaskChanges; } set { logTaskChanges = value; } }

        public SharedVariable GetVariable(string name)
        {
            Load();
            return variables.FirstOrDefault(v => v.Name == name);
        }

        public void EnableBehavior()
        {
            if (active)
            {
                paused = false;
                return;
            }
            Load();
            if (root == null)
            {
                Debug.LogWarning("BehaviorTree on " + name + " has no tree to run");
                return;
            }
            if (!tasksAwoken)
            {
                tasksAwoken = true;
                foreach (var task in AllTasks()) task.OnAwake();
            }
            startValues = variables.Select(v => v.GetValue()).ToList();
            active = true;
            paused = false;
            BehaviorManager.instance.Add(this);
        }

        public void DisableBehavior()
        {
            if (!active) return;
            active = false;
            paused = false;
            root.Abort();
            if (BehaviorManager.live != null) BehaviorManager.live.Remove(this);
        }

        void Start()
        {
            startRan = true;
            if (startWhenEnabled) EnableBehavior();
        }

        void OnEnable()
        {
            if (active) paused = false;
            else if (startRan && startWhenEnabled) EnableBehavior();
        }

        void OnDisable()
        {
            if (pauseWhenDisabled && active) paused = true;
            else DisableBehavior();
        }

        void OnDestroy() { DisableBehavior(); }

        // One tick: runs the tree from where it stopped; when the root completes, the tree either restarts on the
        // next tick (with its variables back to their start values if asked) or stops.
        internal void TickTree()
        {
            if (!active || paused) return;
            var status = root.Tick();
            if (status == TaskStatus.Running) return;
            if (!restartWhenComplete)
            {
                DisableBehavior();
                return;
            }
            if (resetValuesOnRestart)
                for (int i = 0; i < variables.Count && i < startValues.Count; i++) variables[i].SetValue(startValues[i]);
        }

        IEnumerable<Task> AllTasks()
        {
            var stack = new Stack<Task>();
            if (root != null) stack.Push(root);
            while (stack.Count > 0)
            {
                var task = stack.Pop();
                yield return task;
                foreach (var child in task.Subtasks.Reverse()) stack.Push(child);
            }
        }

        // Makes this tree's own copy of the external behaviour and binds the tasks' named shared variables to it.
        void Load()
        {
            if (loaded && loadedFrom == externalBehavior) return;
            loaded = true;
            tasksAwoken = false;
            loadedFrom = externalBehavior;
            var map = new Dictionary<object, object>();
            variables = externalBehavior == null ? new List<SharedVariable>()
                : externalBehavior.variables.Where(v => v != null).Select(v => (SharedVariable)Copy(v, map)).ToList();
            root = externalBehavior == null ? null : (Task)Copy(externalBehavior.rootTask, map);
            foreach (var task in AllTasks())
            {
                task.owner = this;
                task.running = false;
                BindVariables(task);
            }
        }

        void BindVariables(Task task)
        {
            for (var t = task.GetType(); t != null && t != typeof(Task); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                    var own = (SharedVariable)f.GetValue(task);
                    if (own == null)
                    {
                        if (!f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null) f.SetValue(task, Activator.CreateInstance(f.FieldType));
                        continue;
                    }
                    if (string.IsNullOrEmpty(own.Name)) continue;
                    var shared = variables.FirstOrDefault(v => v.Name == own.Name);
                    if (shared == null) variables.Add(own);
                    else if (f.FieldType.IsInstanceOfType(shared)) f.SetValue(task, shared);
                    else Debug.LogError("BehaviorTree on " + name + ": variable " + own.Name + " is a " + shared.GetType().Name + ", not the " + f.FieldType.Name + " that " + task.GetType().Name + "." + f.Name + " needs");
                }
        }

        static object Copy(object source, Dictionary<object, object> map)
        {
            if (source == null) return null;
            if (map.TryGetValue(source, out var done)) return done;
            var copy = source is Task task ? task.ShallowCopy() : source is SharedVariable variable ? variable.ShallowCopy() : null;
            if (copy == null) return source;
            map[source] = copy;
            for (var t = copy.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(copy);
                    if (value is Task || value is SharedVariable) f.SetValue(copy, Copy(value, map));
                    else if (value is IList list && IsTreeList(f.FieldType))
                    {
                        var items = list.Cast<object>().Select(o => Copy(o, map)).ToList();
                        IList fresh = f.FieldType.IsArray ? (IList)Array.CreateInstance(f.FieldType.GetElementType(), items.Count) : (IList)Activator.CreateInstance(f.FieldType);
                        for (int i = 0; i < items.Count; i++)
                            if (f.FieldType.IsArray) fresh[i] = items[i]; else fresh.Add(items[i]);
                        f.SetValue(copy, fresh);
                    }
                }
            return copy;
        }

        static bool IsTreeList(Type type)
        {
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            return element != null && (typeof(Task).IsAssignableFrom(element) || typeof(SharedVariable).IsAssignableFrom(element));
        }
    }

    public class BehaviorManager : MonoBehaviour
    {
        internal static BehaviorManager live;

        [SerializeField] UpdateIntervalType updateInterval = UpdateIntervalType.EveryFrame;
        [SerializeField] float updateIntervalSeconds;
        [NonSerialized] List<BehaviorTree> trees = new List<BehaviorTree>();
        [NonSerialized] float waited;

        // The live manager; made on a new "Behavior Manager" GameObject when there is none (as enabling a tree does).
        public static BehaviorManager instance
        {
            get
            {
                if (live == null) live = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
                return live;
            }
        }

        public UpdateIntervalType UpdateInterval { get { return updateInterval; } set { updateInterval = value; } }
        public float UpdateIntervalSeconds { get { return updateIntervalSeconds; } set { updateIntervalSeconds = value; } }

        void Awake() { if (live == null) live = this; }

        void OnDestroy() { if (live == this) live = null; }

        void Update()
        {
            if (updateInterval == UpdateIntervalType.EveryFrame) Tick();
            else if (updateInterval == UpdateIntervalType.SpecifiedSeconds)
            {
                waited += Time.deltaTime;
                if (waited < updateIntervalSeconds) return;
                waited = 0f;
                Tick();
            }
        }

        public void Tick() { foreach (var tree in trees.ToList()) tree.TickTree(); }

        public void Tick(BehaviorTree tree) { if (trees.Contains(tree)) tree.TickTree(); }

        internal void Add(BehaviorTree tree) { if (!trees.Contains(tree)) trees.Add(tree); }
        internal void Remove(BehaviorTree tree) { trees.Remove(tree); }
    }
}
