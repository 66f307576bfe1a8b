// Stand-in for HutongGames.PlayMaker.Fsm, FsmState and FsmTransition (PlayMaker, a state machine library): states
// of actions joined by named events. Entering a state runs its actions' OnEnter in order; when every action has
// finished the state sends FINISHED; an event follows the active state's transition (or a global one), calling
// OnExit on the actions of the state it leaves. Built from code (the tutorial's states are game data). Written for
// this project.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmTransition
    {
        public string EventName;
        public string ToState;

        public FsmTransition() { }
        public FsmTransition(string eventName, string toState) { EventName = eventName; ToState = toState; }
    }

    [Serializable]
    public class FsmState
    {
        public string Name;
        Fsm fsm;
        FsmStateAction[] actions = new FsmStateAction[0];
        public FsmTransition[] Transitions = new FsmTransition[0];
        [NonSerialized] bool finished;

        public FsmState() { }
        public FsmState(string name) { Name = name; }

        public Fsm Fsm { get { return fsm; } internal set { fsm = value; } }
        public bool Finished { get { return finished; } }

        public FsmStateAction[] Actions
        {
            get { return actions; }
            set
            {
                actions = value ?? new FsmStateAction[0];
                Wire();
            }
        }

        internal void Wire()
        {
            foreach (var action in actions)
            {
                action.state = this;
                FillVariables(action);
            }
        }

        // Unity deserializes an action's variable fields as objects, never null (and arrays as empty arrays).
        static void FillVariables(FsmStateAction action)
        {
            for (var t = action.GetType(); t != typeof(FsmStateAction); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(action) != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (typeof(NamedVariable).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(action, Activator.CreateInstance(f.FieldType));
                    else if (f.FieldType.IsArray && typeof(NamedVariable).IsAssignableFrom(f.FieldType.GetElementType())) f.SetValue(action, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
        }

        internal FsmTransition TransitionFor(string eventName)
        {
            return (Transitions ?? new FsmTransition[0]).FirstOrDefault(t => t != null && t.EventName == eventName);
        }

        internal void Enter()
        {
            finished = false;
            foreach (var action in actions) action.Finished = !action.Enabled;
            foreach (var action in actions.ToArray())
            {
                if (!action.Enabled) continue;
                action.OnEnter();
                if (!fsm.IsIn(this)) return;
            }
            CheckFinished();
        }

        internal void Update()
        {
            foreach (var action in actions.ToArray())
            {
                if (!action.Enabled || action.Finished) continue;
                action.OnUpdate();
                if (!fsm.IsIn(this)) return;
            }
            CheckFinished();
        }

        void CheckFinished()
        {
            if (finished || !actions.All(a => a.Finished)) return;
            finished = true;
            fsm.Event("FINISHED");
        }

        internal void Exit()
        {
            foreach (var action in actions.ToArray())
                if (action.Enabled) action.OnExit();
        }
    }

    [Serializable]
    public class Fsm
    {
        const int MaxLoopCount = 1000;

        public string Name = "FSM";
        public string StartState;
        public FsmTransition[] GlobalTransitions = new FsmTransition[0];
        FsmState[] states = new FsmState[0];
        MonoBehaviour owner;
        [NonSerialized] FsmState activeState, pending;
        [NonSerialized] bool started, switching, exiting;

        public FsmState[] States
        {
            get { return states; }
            set
            {
                states = value ?? new FsmState[0];
                Wire();
            }
        }

        public MonoBehaviour Owner { get { return owner; } set { owner = value; } }
        public GameObject GameObject { get { return owner != null ? owner.gameObject : null; } }
        public FsmState ActiveState { get { return activeState; } }
        public string ActiveStateName { get { return activeState != null ? activeState.Name : ""; } }
        public bool Started { get { return started; } }

        void Wire()
        {
            foreach (var state in states)
            {
                state.Fsm = this;
                state.Wire();
            }
        }

        public FsmState GetState(string stateName)
        {
            return states.FirstOrDefault(s => s.Name == stateName);
        }

        internal bool IsIn(FsmState state)
        {
            return started && pending == null && activeState == state;
        }

        public void Start()
        {
            if (started) return;
            Wire();
            started = true;
            var first = string.IsNullOrEmpty(StartState) ? states.FirstOrDefault() : GetState(StartState);
            if (first != null) SwitchState(first);
        }

        public void Stop()
        {
            if (!started) return;
            if (activeState != null)
            {
                exiting = true;
                try { activeState.Exit(); }
                finally { exiting = false; }
            }
            started = false;
            activeState = pending = null;
        }

        public void Event(string eventName)
        {
            if (!started || exiting || activeState == null || string.IsNullOrEmpty(eventName)) return;
            var from = pending ?? activeState;
            var transition = from.TransitionFor(eventName) ?? (GlobalTransitions ?? new FsmTransition[0]).FirstOrDefault(t => t != null && t.EventName == eventName);
            if (transition == null) return;
            var target = GetState(transition.ToState);
            if (target == null)
            {
                Debug.LogError("PlayMaker: " + Name + " has no state '" + transition.ToState + "' (event " + eventName + ")");
                return;
            }
            SwitchState(target);
        }

        public void SwitchState(FsmState toState)
        {
            if (toState == null || !started) return;
            pending = toState;
            if (switching) return;
            switching = true;
            try
            {
                for (int loops = 0; pending != null; loops++)
                {
                    if (loops >= MaxLoopCount)
                    {
                        Debug.LogError("PlayMaker: " + Name + " switched states " + MaxLoopCount + " times in a row; stopping it");
                        pending = null;
                        Stop();
                        return;
                    }
                    var next = pending;
                    pending = null;
                    if (activeState != null)
                    {
                        exiting = true;
                        try { activeState.Exit(); }
                        finally { exiting = false; }
                    }
                    if (next.Fsm != this) Wire();
                    activeState = next;
                    next.Enter();
                }
            }
            finally { switching = false; }
        }

        public void Update()
        {
            if (started && !switching && activeState != null) activeState.Update();
        }
    }
}
