using UnityEngine;
using Zaltanix.Kernel;
using Zenject;

namespace Zaltanix.Messaging
{
	// On the ProjectContext it binds the project's bus (IMessageBus and IMessageBusGlobalSubscriber); on a
	// SceneContext it binds that scene's bus, a child of the project's, which ends with the scene.
	public class DIMessageBusInstaller : MonoInstaller
	{
		private MessageBus bus;

		public override void InstallBindings()
		{
			if (Container.HasBinding<IMessageBusGlobalSubscriber>())
			{
				bus = new MessageBus((MessageBus)Container.Resolve<IMessageBusGlobalSubscriber>());
				Container.Bind<IMessageBus>().FromInstance(bus);
			}
			else
			{
				bus = new MessageBus();
				Container.Bind<IMessageBus>().FromInstance(bus);
				Container.Bind<IMessageBusGlobalSubscriber>().FromInstance(bus);
			}
		}

		void OnDestroy()
		{
			if (bus != null)
				bus.Dispose();
		}
	}
}
