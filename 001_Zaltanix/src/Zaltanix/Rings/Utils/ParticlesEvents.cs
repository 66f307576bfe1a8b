/*
 * Plays a timed sequence of events, each playing or stopping a set of particle systems with
 * optional sounds and a custom callback. StartParticles starts one coroutine per event, and the
 * event with the latest time also gets the finish callback. With a positive startLoopTime, events
 * at or after it hold until StopLoopParticles and are then rescheduled, letting the sequence idle
 * in a loop for any length of time. ForceFinish cancels pending events and stops the systems of
 * play events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    [ExecuteInEditMode]
    public class ParticlesEvents : MonoBehaviour
    {
        public enum PARTICLES_EVENT_TYPE
        {
            PLAY,
            STOP
        }

        /// <summary>
        /// One step configured in the Inspector: time is seconds after StartParticles, and an empty
        /// audio name skips that sound.
        /// </summary>
        [Serializable]
        public class ParticlesEvent
        {
            public float time;
            public PARTICLES_EVENT_TYPE typeEvent;
            public List<ParticleSystem> particles = new List<ParticleSystem>();
            public bool customCallback;
            public string audioOnShot = "";
            public string audioPlayLoop = "";
            public bool audioStopLoop;
        }

        public bool startExecution = false; //just to see in the editor

        public List<ParticlesEvent> events = new List<ParticlesEvent>();
        /// <summary>
        /// Shared by all event coroutines, so one StopLoopParticles call releases every held event.
        /// </summary>
        bool waitingForLoop = false;
        public float startLoopTime = -1;

        /// <summary>
        /// Earliest event time strictly after startLoopTime; after a long loop, held events wait
        /// their own time minus this value.
        /// </summary>
        float firstEventTimeAfterLoop = float.MaxValue;
        public void  StartParticles(Action _onCustomCallBack = null, Action _onFinishCallBack = null)
        {
            firstEventTimeAfterLoop = float.MaxValue;

            if (startLoopTime > 0)
            {
                waitingForLoop = true;
            }
            else
            {
                waitingForLoop = false;
            }

            // Ties keep the first event; if no time exceeds zero, index 0 gets the finish
            // callback.
            int finalEventIndex = 0;
            float time = 0;
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].time > time)
                {
                    finalEventIndex = i;
                    time = events[i].time;
                }

                if (events[i].time > startLoopTime && events[i].time < firstEventTimeAfterLoop)
                {
                    firstEventTimeAfterLoop = events[i].time;
                }
            }

            for (int i = 0; i < events.Count; i++)
            {
                if (i == finalEventIndex)
                {
                    StartCoroutine(ExecuteParticlesEvents(events[i], _onCustomCallBack, _onFinishCallBack));
                }
                else
                {
                    StartCoroutine(ExecuteParticlesEvents(events[i], _onCustomCallBack));
                }
            }
        }

        public void  StopLoopParticles()
        {
            waitingForLoop = false;
        }

        IEnumerator ExecuteParticlesEvents(ParticlesEvent particleEvent, Action _onCustomCallBack = null, Action _onFinishCallBack = null)
        {
            float loopDuration = 0;

            if (particleEvent.time >= startLoopTime)
            {
                while (waitingForLoop)
                {
                    yield return new WaitForEndOfFrame();
                    loopDuration += Time.deltaTime;
                }
            }

            // Example: startLoopTime 2 with events at 1, 3 and 5. Stopping the loop after 10 s
            // fires the event at 3 at once and the event at 5 two seconds later; stopping after
            // 1.5 s, not past startLoopTime, leaves them at 3 s and 5 s.
            if (startLoopTime > 0 && loopDuration > startLoopTime)
            {
                yield return new WaitForSeconds(particleEvent.time - firstEventTimeAfterLoop);
            }
            else
            {
                yield return new WaitForSeconds(particleEvent.time - loopDuration);
            }

            foreach (ParticleSystem part in particleEvent.particles)
            {
                if (particleEvent.typeEvent == PARTICLES_EVENT_TYPE.PLAY)
                {
                    // Play(true) includes child systems, and Stop with its defaults stops children
                    // too.
                    part.Play(true);
                }
                else
                {
                    part.Stop();
                }
            }

            if (particleEvent.audioStopLoop)
            {
                AudioCollection._instance.StopLoop();
            }
            if (!string.IsNullOrEmpty(particleEvent.audioOnShot))
            {
                AudioCollection._instance.Play(particleEvent.audioOnShot);

            }
            if (!string.IsNullOrEmpty(particleEvent.audioPlayLoop))
            {
                AudioCollection._instance.PlayLoop(particleEvent.audioPlayLoop);
            }

            if (particleEvent.customCallback && _onCustomCallBack != null)
            {
                _onCustomCallBack();
            }

            // Only the final event receives this, so it runs once per StartParticles call.
            if (_onFinishCallBack != null)
            {
                _onFinishCallBack();
            }
        }

        public void ForceFinish()
        {
            StopAllCoroutines();
            for (int i = 0; i < events.Count; i++)
            {
                for (int j = 0; j < events[i].particles.Count; j++)
                {
                    if (events[i].typeEvent == PARTICLES_EVENT_TYPE.PLAY)
                    {
                        events[i].particles[j].Stop();
                    }
                }
            }
        }
    }
}
