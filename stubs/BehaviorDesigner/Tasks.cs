// Stand-in for BehaviorDesigner.Runtime.Tasks (Behavior Designer, a behaviour-tree runtime): the task kinds, the
// Sequence and Selector composites with their usual semantics, TaskStatus and the task attributes. Written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TaskCategoryAttribute : System.Attribute
    {
        public readonly string category;
        public TaskCategoryAttribute(string category) { this.category = category; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TaskDescriptionAttribute : System.Attribute
    {
        public readonly string description;
        public TaskDescriptionAttribute(string description) { this.description = description; }
    }

    public abstract class Task
    {
        internal BehaviorTree owner;
        internal bool running;

        public BehaviorTree Owner { get { return owner; } }
        public GameObject gameObject { get { return owner != null ? owner.gameObject : null; } }
        public Transform transform { get { return owner != null ? owner.transform : null; } }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }

        internal virtual IEnumerable<Task> Subtasks { get { return Enumerable.Empty<Task>(); } }
        internal virtual void Begin() { }
        internal virtual TaskStatus Run() { return OnUpdate(); }
        internal object ShallowCopy() { return MemberwiseClone(); }

        // One step: starts the task if it is not running yet, runs it, and ends it when it is no longer Running.
        internal TaskStatus Tick()
        {
            if (!running)
            {
                running = true;
                Begin();
                if (owner != null && owner.LogTaskChanges) Debug.Log(owner.name + ": start " + GetType().Name);
                OnStart();
            }
            var status = Run();
            if (status != TaskStatus.Running)
            {
                running = false;
                OnEnd();
                if (owner != null && owner.LogTaskChanges) Debug.Log(owner.name + ": " + GetType().Name + " " + status);
            }
            return status;
        }

        internal virtual void Abort()
        {
            if (!running) return;
            running = false;
            OnEnd();
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public abstract class Composite : Task
    {
        readonly List<Task> children = new List<Task>();
        internal int current;

        public List<Task> Children { get { return children; } }

        internal override IEnumerable<Task> Subtasks { get { return children; } }
        internal override void Begin() { current = 0; }

        // Runs the children in order from the current one: stops on a Running child (resumed next tick) or on the
        // status that ends the composite early; otherwise returns the status for "every child ran".
        internal TaskStatus RunChildren(TaskStatus stopOn, TaskStatus whenAllRan)
        {
            for (; current < children.Count; current++)
            {
                var status = children[current].Tick();
                if (status == TaskStatus.Running || status == stopOn) return status;
            }
            return whenAllRan;
        }

        internal override void Abort()
        {
            if (!running) return;
            if (current < children.Count) children[current].Abort();
            base.Abort();
        }
    }

    public class Sequence : Composite
    {
        internal override TaskStatus Run() { return RunChildren(TaskStatus.Failure, TaskStatus.Success); }
    }

    public class Selector : Composite
    {
        internal override TaskStatus Run() { return RunChildren(TaskStatus.Success, TaskStatus.Failure); }
    }
}
