using zaltanix.corebase.user;
using zaltanix.json;
using Zaltanix.Core.Game.Funnel;
using Zenject;

namespace zaltanix.corebase
{
	/// <summary>
	/// Binds the services of the game's model that no game installer binds: the JSON service the models load their
	/// data with, the holder of the local player's resources, and the funnel of the offers.
	/// </summary>
	public class DICoreBaseInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<IJsonSystem>().To<JsonSystem>().AsSingle();
			Container.Bind<UserController>().AsSingle();
			Container.Bind<FunnelSystem>().AsSingle();
		}
	}
}
