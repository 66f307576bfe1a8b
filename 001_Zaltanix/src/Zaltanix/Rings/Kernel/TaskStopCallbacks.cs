/*
 * Runs during restart to detach the camera rotation callbacks and all of the local player's
 * subscriptions, and then completes.
 */
using UnityEngine;
using zaltanix.taskmanager;
using Zenject;
using Zaltanix.Rings.Base;
using zaltanix.corebase.user;
using DG.Tweening;
using Zaltanix.Rings.Camera;

namespace Zaltanix.Rings.Kernel
{
    public class TaskStopCallbacks : Task
    {
        [Inject]
        private UserController _player;
        protected override void DoStart()
        {
            // FindObjectsOfTypeAll also returns inactive objects. Only the first match is
            // detached.
            CameraRotationController[] all = Resources.FindObjectsOfTypeAll<CameraRotationController>();
            if (all.Length > 0)
            {
                all[0].RemoveCallbacks();
            }
            else
            {
                // Logs the missing controller, but the task still unsubscribes and completes.
                Debug.LogError("CameraRotationController not found in restart");
            }
            
            _player.UnSubscribeLocalAll();
            Complete();
        }
    }
}
