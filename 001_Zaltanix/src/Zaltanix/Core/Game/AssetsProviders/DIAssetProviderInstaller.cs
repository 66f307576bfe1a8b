using Zenject;

namespace Zaltanix.Core.Game.AssetsProviders
{
	// Binds the game's asset provider, which loads from Resources.
	public class DIAssetProviderInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
		}
	}
}
