using Zenject;

namespace Zaltanix.Core.Analytics
{
	// Binds the analytics provider and its settings.
	public class DIAnalyticsInstaller : MonoInstaller
	{
		public AnalyticsSettings settings;

		public override void InstallBindings()
		{
			Container.Bind<IAnalyticsProvider>().To<LogAnalyticsProvider>().AsSingle();
			Container.Bind<AnalyticsSettings>().FromInstance(settings).AsSingle();
		}
	}
}
