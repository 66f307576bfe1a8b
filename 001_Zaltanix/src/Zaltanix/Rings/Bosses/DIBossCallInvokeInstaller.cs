/*
 * Zenject installer that binds both boss server calls and their factories. NonLazy makes the
 * factories get created at container start, so CallFactory can produce injected call instances.
 */
using Zaltanix.Rings.Config;
using Zenject;

namespace Zaltanix.Rings.Bosses
{
	public class DIBossCallInvokeInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<CallBossInvoke>();
			Container.Bind<CallBossesRefresh>();
			
			Container.BindFactory<CallBossInvoke, CallBossInvoke.Factory>().NonLazy();
			Container.BindFactory<CallBossesRefresh, CallBossesRefresh.Factory>().NonLazy();
		}
	}
}
