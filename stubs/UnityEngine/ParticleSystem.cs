// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are drawn; a played system runs in the frame
// loop for its duration (or until stopped when it loops) and reports isPlaying. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> running = new List<ParticleSystem>();

        public float duration = 5f;
        public bool loop = true;
        public float startSize = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float elapsed;

        static ParticleSystem()
        {
            EngineLoop.onFrame += Tick;
            EngineLoop.onReset += running.Clear;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public float time { get { return elapsed; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.playing || !ps.gameObject.activeInHierarchy) continue;
                ps.playing = true;
                ps.elapsed = 0f;
                if (!running.Contains(ps)) running.Add(ps);
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) ps.playing = false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        static void Tick()
        {
            foreach (var ps in running.ToList())
            {
                if (ps.destroyed || !ps.playing || !ps.gameObject.activeInHierarchy)
                {
                    ps.playing = false;
                    running.Remove(ps);
                    continue;
                }
                ps.elapsed += Time.deltaTime;
                if (!ps.loop && ps.elapsed >= ps.duration)
                {
                    ps.playing = false;
                    running.Remove(ps);
                }
            }
        }
    }
}
