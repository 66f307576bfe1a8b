/*
 * Task step that stops the screen from sleeping, stores the start camera's aspect ratio in
 * ConfigGeneral.aspectRatio, then completes.
 */
using zaltanix.corebase;
using zaltanix.taskmanager;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskSetAspectRatio : Task
    {
        [SerializeField]
        private UnityEngine.Camera cameraStart;

        protected override void DoStart()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            ConfigGeneral.aspectRatio = cameraStart.aspect;
            Complete();
        }
    }
}
