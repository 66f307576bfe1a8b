// Stand-in for HutongGames.PlayMaker.FsmStateAction (PlayMaker, a state machine library): the base of the game's
// tutorial actions; its state runs OnEnter/OnUpdate/OnExit and counts it finished after Finish(). Written for this project.
using System;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        [NonSerialized] internal FsmState state;
        [NonSerialized] bool finished;
        public bool Enabled = true;

        protected FsmStateAction()
        {
            Reset();
        }

        public FsmState State { get { return state; } }
        public Fsm Fsm { get { return state != null ? state.Fsm : null; } }
        public GameObject Owner { get { return Fsm != null ? Fsm.GameObject : null; } }
        public bool Finished { get { return finished; } internal set { finished = value; } }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        public void Finish()
        {
            finished = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var owner = Fsm != null ? Fsm.Owner : null;
            if (owner == null)
            {
                Debug.LogError("PlayMaker: " + GetType().Name + " has no PlayMakerFSM to run a coroutine on");
                return null;
            }
            return owner.StartCoroutine(routine);
        }
    }
}
