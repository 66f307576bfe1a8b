/*
 * Task-manager step that runs the injected controller's Init and then marks itself complete at
 * once.
 */
using zaltanix.corebase;
using zaltanix.taskmanager;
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
