/*
 * Registers SkillImproveCall with Zenject so it can be injected.
 */
using Zenject;
public class DISkillCallsInstaller : MonoInstaller {
	public override void InstallBindings() {
		Container.Bind<SkillImproveCall>();
	}
}
