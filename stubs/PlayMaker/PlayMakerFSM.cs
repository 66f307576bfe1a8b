// Stand-in for PlayMakerFSM (PlayMaker, a state machine library): the component that holds an Fsm, starts it on
// Start when enabled and updates its active state's actions each frame. Written for this project.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField] Fsm fsm = new Fsm();

    public Fsm Fsm
    {
        get
        {
            fsm.Owner = this;
            return fsm;
        }
        set
        {
            fsm = value ?? new Fsm();
            fsm.Owner = this;
        }
    }

    void Start()
    {
        if (!Fsm.Started) fsm.Start();
    }

    void Update()
    {
        Fsm.Update();
    }
}
