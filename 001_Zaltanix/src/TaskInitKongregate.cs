using Zaltanix.Core.Game.CodiCore;
using zaltanix.corebase;
using zaltanix.corebase.processes;
using zaltanix.corebase.startup;
using zaltanix.multiplayerrings.general;
using zaltanix.multiplayerrings.processes;
using zaltanix.taskmanager;
using Zaltanix.Utils;
using UnityEngine;
using Zenject;

public class TaskInitKongregate : Task
{
    [Inject]
    private KongregateRingsController kongregateController;

    protected override void DoStart()
    {
        kongregateController.Init();
        Complete();
    }
}
