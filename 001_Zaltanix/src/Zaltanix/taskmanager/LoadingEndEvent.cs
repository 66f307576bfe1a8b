using Zaltanix.Messaging;

namespace zaltanix.taskmanager
{
	// Sent by the Kernel when a scene it entered is ready: its name and the seconds it took.
	public class LoadingEndEvent : IMessageBusEvent
	{
		public string scene;
		public float delta;
	}
}
