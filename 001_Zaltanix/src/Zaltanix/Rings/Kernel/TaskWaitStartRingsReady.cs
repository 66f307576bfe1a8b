/*
 * Task that finishes once a named GameObject exists in the scene, by polling once per frame from a
 * coroutine.
 */
using UnityEngine;

using System.Collections;
using zaltanix.taskmanager;

namespace Zaltanix.Rings.Kernel
{
	public class TaskWaitStartRingsReady : Task 
	{
        /// <summary>
        /// Public, so it can be set in the inspector.
        /// </summary>
        public string waitForObjectPresent = "SceneControllerStart";

        protected override void DoStart()
		{
            StartCoroutine(WaitSceneControllerPresent());
		}

        private IEnumerator WaitSceneControllerPresent()
        {
            while (true)
            {
                // Yields before the first check, so completion happens no earlier than the next
                // frame.
                yield return null;
                // GameObject.Find only matches active objects. If the object never appears, the
                // task never completes.
                if (GameObject.Find(waitForObjectPresent) != null)
                {
                    Complete();
                    yield break;
                }
            }
        }
	}
}
