using UnityEngine;
using zaltanix.corebase;
using zaltanix.taskmanager;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.kernel
{
	// Restarts the game through restartTasks: on a sync error with the server (the subclass decides how), after the
	// application stayed minimized too long, or after the player was inactive too long. A purchase in progress
	// disables the checks it would trip.
	public abstract class RestartManager : MonoBehaviour
	{
		public TaskList restartTasks;
		public float maxMinimizedSeconds = 600f;
		public float maxInactiveSeconds = 3600f;
		public bool isMinimizedCheckDisabled;
		public bool isInactivityCheckDisabled;

		[Inject]
		private IMessageBusGlobalSubscriber bus;

		private float minimizedAt = -1f;
		private float lastActivity;

		protected virtual void Start()
		{
			lastActivity = Time.realtimeSinceStartup;
			bus.Subscribe<SyncErrorEvent>(OnSyncError);
		}

		protected virtual void OnDestroy()
		{
			if (bus != null)
				bus.UnSubscribe<SyncErrorEvent>(OnSyncError);
		}

		protected virtual void Update()
		{
			if (Input.touchCount > 0 || Input.GetMouseButton(0))
				lastActivity = Time.realtimeSinceStartup;
			else if (!isInactivityCheckDisabled && Time.realtimeSinceStartup - lastActivity > maxInactiveSeconds)
			{
				lastActivity = Time.realtimeSinceStartup;
				Restart();
			}
		}

		void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				minimizedAt = Time.realtimeSinceStartup;
				return;
			}
			bool tooLong = minimizedAt >= 0f && Time.realtimeSinceStartup - minimizedAt > maxMinimizedSeconds;
			minimizedAt = -1f;
			if (tooLong && !isMinimizedCheckDisabled)
				Restart();
		}

		public abstract void Restart();

		protected abstract void OnSyncError(IMessageBusEvent busEvent);
	}
}
