/*
 * Task that calls StopTutorial on each active TaskInitTutorial object found in the loaded scenes,
 * then completes.
 */
using System;
using zaltanix.taskmanager;

namespace Zaltanix.Tasks{
	public class TaskStopAllTutorials : Task{

		protected override void DoStart ()
		{
			TaskInitTutorial[] tutors = UnityEngine.Object.FindObjectsOfType<TaskInitTutorial> ();
			if (tutors != null) {
				foreach (TaskInitTutorial tut in tutors) {
					tut.StopTutorial ();
				}
			}
			Complete ();
		}
	}
}
