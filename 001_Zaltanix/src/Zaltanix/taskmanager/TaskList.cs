using System;
using UnityEngine;

namespace zaltanix.taskmanager
{
	// Runs its tasks in order, each when the one before completes. The Kernel runs a scene's lists on entering it
	// (and those marked runOnExit on leaving it); RestartManager runs its restartTasks.
	public class TaskList : MonoBehaviour
	{
		public Task[] tasks = new Task[0];
		public bool runOnExit;

		private int index;
		private Action onComplete;

		public void StartTasks()
		{
			StartTasks(null);
		}

		public void StartTasks(Action onComplete)
		{
			this.onComplete = onComplete;
			index = -1;
			RunNext();
		}

		private void RunNext()
		{
			index++;
			while (index < tasks.Length && tasks[index].dontRunAgain && tasks[index].HasRun)
				index++;
			if (index >= tasks.Length)
			{
				Action callback = onComplete;
				onComplete = null;
				if (callback != null)
					callback();
				return;
			}
			tasks[index].Run(RunNext);
		}
	}
}
