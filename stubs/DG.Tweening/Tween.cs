// Stand-in for DG.Tweening (DOTween, a tweening library): tweens and sequences that run in the engine's frame loop
// (EngineLoop.onFrame, scaled time): after their delay they capture their start value, move it to the end value over
// their duration with the chosen ease and loops, call OnUpdate each frame and OnComplete once at the end. A tween whose
// target object was destroyed stops. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart = 0, Yoyo = 1, Incremental = 2 }
    public enum RotateMode { Fast = 0, LocalAxisAdd = 3 }
    public enum PathType { Linear = 0, CatmullRom = 1 }
    public enum PathMode { Full3D = 1 }

    public abstract class Tween
    {
        const float Epsilon = 1e-5f;
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool active = true, playing = true, started;
        float delayElapsed, position;

        internal Tween() { TweenManager.Add(this); }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        // One frame of a playing tween that is not inside a sequence.
        internal void Step(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(position + dt);
        }

        // Moves the tween to a time after its delay, rendering its value and calling its callbacks.
        internal void Goto(float time)
        {
            if (!active) return;
            if (TargetGone)
            {
                active = false;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            position = time;
            bool complete = time >= FullDuration - Epsilon;
            Render(complete ? FullDuration : time, complete);
            onUpdate?.Invoke();
            if (complete)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        internal void Complete()
        {
            if (active && loops >= 0) Goto(FullDuration);
        }

        internal abstract void Startup();
        internal abstract void Render(float time, bool complete);
    }

    public abstract class Tweener : Tween
    {
        internal Transform lookAt;
        internal Vector3 lookAtForward = Vector3.forward;
    }

    // A tweener of one value read by a getter at its start and written by a setter each frame.
    internal sealed class ValueTween<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        readonly bool fixedStart;

        internal ValueTween(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal ValueTween(DOSetter<T> setter, T start, T end, float duration, Func<T, T, float, T> lerp) : this(null, setter, end, duration, lerp)
        {
            this.start = start;
            fixedStart = true;
        }

        internal override void Startup()
        {
            if (!fixedStart) start = getter();
        }

        internal override void Render(float time, bool complete)
        {
            int loop;
            float fraction;
            if (duration <= 0f)
            {
                loop = Math.Max(0, loops - 1);
                fraction = 1f;
            }
            else if (complete)
            {
                loop = loops - 1;
                fraction = 1f;
            }
            else
            {
                loop = (int)(time / duration);
                fraction = (time - loop * duration) / duration;
            }
            float t;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = Easing.Evaluate(ease, 1f - fraction);
            else if (loopType == LoopType.Incremental) t = loop + Easing.Evaluate(ease, fraction);
            else t = Easing.Evaluate(ease, fraction);
            setter(lerp(start, end, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { }

        internal void Insert(float at, Tween t)
        {
            TweenManager.Remove(t);
            if (t.loops < 0) t.loops = 1;
            at += t.delay;
            parts.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal void Shift(float interval)
        {
            for (int i = 0; i < parts.Count; i++) parts[i] = new KeyValuePair<float, Tween>(parts[i].Key + interval, parts[i].Value);
            duration += interval;
        }

        internal override void Startup() { }

        internal override void Render(float time, bool complete)
        {
            foreach (var part in parts.ToList())
            {
                float local = time - part.Key;
                if (local >= 0f || complete) part.Value.Goto(complete ? part.Value.FullDuration : Math.Min(local, part.Value.FullDuration));
            }
        }
    }

    public class TweenParams
    {
        internal Ease? ease;

        public TweenParams SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> running = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.onFrame += Update;
            EngineLoop.onReset += running.Clear;
        }

        internal static void Add(Tween t) { running.Add(t); }
        internal static void Remove(Tween t) { running.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in running.ToList())
            {
                if (!t.active || !t.playing) continue;
                try { t.Step(dt); }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose setter or callback fails is killed and the error logged.
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            running.RemoveAll(t => !t.active);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            var found = running.Where(t => t.active && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in found) action(t);
            return found.Count;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTween<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTween<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTween<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped);
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTween<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTween<Color>(getter, setter, endValue, duration, Color.LerpUnclamped);
        }
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new ValueTween<float>(setter, startValue, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            if (tweenParams.ease.HasValue) t.ease = tweenParams.ease.Value;
            return t;
        }
        public static T SetLookAt<T>(this T t, Transform lookAtTransform, Vector3? forwardDirection = null, Vector3? up = null) where T : Tweener
        {
            t.lookAt = lookAtTransform;
            t.lookAtForward = forwardDirection ?? Vector3.forward;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s.Insert(s.duration, t); return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { s.Shift(interval); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete) t.Complete();
            t.active = false;
            TweenManager.Remove(t);
        }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }
}
