using System;
using UnityEngine;

namespace zaltanix.taskmanager
{
	public class Task : MonoBehaviour
	{
		public bool dontRunAgain;

		private bool hasRun;
		private bool running;
		private Action onComplete;

		public bool HasRun
		{
			get { return hasRun; }
		}

		public void Run(Action onComplete)
		{
			this.onComplete = onComplete;
			hasRun = true;
			running = true;
			Debug.Log("Task started: " + GetType().Name);
			DoStart();
		}

		protected virtual void DoStart()
		{
			Complete();
		}

		protected void Complete()
		{
			if (!running)
				return;
			running = false;
			Debug.Log("Task completed: " + GetType().Name);
			Action callback = onComplete;
			onComplete = null;
			if (callback != null)
				callback();
		}
	}
}
