// Stand-in for Unity's Animator, AnimationClip and AnimationEvent (Unity engine): no pose is computed. A state is a
// clip of the controller with that name; playing it (Play, or SetTrigger naming a clip) runs the clip in the frame
// loop (Time.deltaTime * speed) and sends each of its events, when its time is passed, to the MonoBehaviours on the
// Animator's GameObject, as Unity does. A clip that does not loop stays on its end. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;

        // The argument Unity passes to a receiver whose one parameter has this type.
        internal object ArgumentFor(Type type)
        {
            if (type.IsAssignableFrom(typeof(AnimationEvent))) return this;
            if (type == typeof(string)) return stringParameter;
            if (type == typeof(float)) return floatParameter;
            if (type == typeof(int)) return intParameter;
            if (type.IsEnum) return Enum.ToObject(type, intParameter);
            if (typeof(Object).IsAssignableFrom(type)) return type.IsInstanceOfType(objectReferenceParameter) ? objectReferenceParameter : null;
            return null;
        }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        // Settable here (Unity computes it from the curves, which this stand-in has not): the game data gives it.
        public float length { get; set; }
        public float frameRate = 60f;
        public WrapMode wrapMode;
        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        public AnimationEvent[] events
        {
            get { return eventList.ToArray(); }
            set
            {
                eventList.Clear();
                if (value != null) foreach (var e in value) AddEvent(e);
            }
        }
        public void AddEvent(AnimationEvent evt)
        {
            int i = eventList.FindLastIndex(e => e.time <= evt.time) + 1;
            eventList.Insert(i, evt);
        }
        internal List<AnimationEvent> EventList { get { return eventList; } }
    }

    public class RuntimeAnimatorController : Object
    {
        // Settable here (Unity builds it from the state machine): the game data gives the controller's clips.
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float stateLength, stateTime;
        readonly bool looping;

        internal AnimatorStateInfo(string state, float length, float time, bool loop)
        {
            this.state = state;
            stateLength = length;
            stateTime = time;
            looping = loop;
        }
        public bool IsName(string name) { return state != null && (name == state || name == "Base Layer." + state); }
        public int shortNameHash { get { return Animator.StringToHash(state ?? ""); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + state); } }
        public float length { get { return stateLength; } }
        public float normalizedTime { get { return stateLength > 0f ? stateTime / stateLength : 0f; } }
        public bool loop { get { return looping; } }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> running = new List<Animator>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] AnimationClip clip;
        [NonSerialized] float clipTime;
        [NonSerialized] bool ended;
        [NonSerialized] int playCount;

        static Animator()
        {
            EngineLoop.onFrame += Tick;
            EngineLoop.onReset += running.Clear;
        }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        AnimationClip FindClip(Func<AnimationClip, bool> match)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            return clips == null ? null : clips.FirstOrDefault(c => c != null && match(c));
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var c = FindClip(x => x.name == stateName);
            if (c == null) Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " (" + name + ")");
            else Play(c, normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var c = FindClip(x => StringToHash(x.name) == stateNameHash);
            if (c == null) Debug.LogWarning("Animator.GotoState: State could not be found: " + stateNameHash + " (" + name + ")");
            else Play(c, normalizedTime);
        }

        void Play(AnimationClip c, float normalizedTime)
        {
            if (c == clip && float.IsNegativeInfinity(normalizedTime)) return;
            Start(c, float.IsInfinity(normalizedTime) ? 0f : normalizedTime * c.length);
        }

        void Start(AnimationClip c, float time)
        {
            clip = c;
            clipTime = time;
            ended = false;
            playCount++;
            if (!running.Contains(this)) running.Add(this);
        }

        public void SetTrigger(string name)
        {
            var c = FindClip(x => x.name == name);
            if (c != null) Start(c, 0f);
            else parameters[name] = true;
        }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return clip == null ? new AnimatorStateInfo(null, 0f, 0f, false) : new AnimatorStateInfo(clip.name, clip.length, clipTime, clip.isLooping);
        }

        static void Tick()
        {
            foreach (var a in running.ToList())
            {
                if (a.destroyed) running.Remove(a);
                else if (a.clip != null && a.isActiveAndEnabled) a.Advance(Time.deltaTime * a.speed);
            }
        }

        void Advance(float dt)
        {
            if (dt <= 0f) return;
            float from = clipTime, to = clipTime + dt, length = clip.length;
            clipTime = to;
            if (ended) return;
            var c = clip;
            int play = playCount;
            var events = c.EventList.ToList();
            if (c.isLooping && length > 0f)
            {
                for (float cycle = Mathf.Floor(from / length) * length; cycle < to; cycle += length)
                    foreach (var e in events)
                    {
                        float t = cycle + e.time;
                        if (t >= from && t < to && !Fire(c, e, play)) return;
                    }
                return;
            }
            ended = to >= length;
            foreach (var e in events)
                if (e.time >= from && (e.time < to || ended && e.time <= length) && !Fire(c, e, play)) return;
        }

        // Sends the event; false when the receiver started another state (the rest of this clip's events are dropped).
        bool Fire(AnimationClip c, AnimationEvent e, int play)
        {
            bool received = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                received |= EngineLoop.Message(mb, e.functionName, e);
            if (!received)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + c.name + "' has no receiver! Are you missing a component?");
            return play == playCount && !destroyed;
        }
    }
}
