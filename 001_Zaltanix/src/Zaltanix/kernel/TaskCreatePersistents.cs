/*
 * Task with an injected Kernel whose start step has an empty body.
 */
using zaltanix.taskmanager;
using Zenject;
using Zaltanix.Rings.Kernel;
using UnityEngine;

namespace zaltanix.kernel 
{
	public class TaskCreatePersistents : Task 
	{
        /// <summary>
        /// Protected, so subclasses of the task can use it.
        /// </summary>
        [Inject]
        protected Kernel kernel;

        protected override void DoStart()
		{
		}
		
	}
}
