/*
 * A task that, on start, publishes an EventRequestToken on the injected global message bus.
 */
using zaltanix.game.remotepush;
using Zaltanix.Kernel;
using zaltanix.taskmanager;
using Zenject;

public class TaskDemandToken : Task
{
    [Inject] IMessageBusGlobalSubscriber _messageBus; 

    protected override void DoStart()
    {
        _messageBus.Notify<EventRequestToken>(new EventRequestToken());
    }
}
