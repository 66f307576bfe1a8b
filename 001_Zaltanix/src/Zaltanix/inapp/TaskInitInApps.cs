using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.inapp
{
	// Starts the device's store before the game shows anything to buy: its retry settings and the products it sells.
	public class TaskInitInApps : Task
	{
		[Inject]
		private INativeInAppSystem nativeInAppSystem;

		protected override void DoStart()
		{
			nativeInAppSystem.Initialize();
			Complete();
		}
	}
}
