/*
 * Task that sets dontRunAgain, initializes the injected PooledByTypeController and completes, all
 * in the same call.
 */
using zaltanix.taskmanager;
using Zaltanix.Frameworks.MVC;
using Zenject;

namespace zaltanix.game
{
    public class TaskInitControllers : Task
    {
        [Inject]
        PooledByTypeController pooledByTypeController;

        protected override void DoStart()
        {
            this.dontRunAgain = true;
            this.pooledByTypeController.Initialize();
            this.Complete();
        }
    }
}
