using zaltanix.corebase;
using zaltanix.coreserver.calls.player;
using zaltanix.kernel.components;
using zaltanix.taskmanager;
using zaltanix.tasks;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskSetAspectRatio : Task
    {
        [SerializeField]
        private Camera cameraStart;

        protected override void DoStart()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            ConfigGeneral.aspectRatio = cameraStart.aspect;
            Complete();
        }
    }
}
