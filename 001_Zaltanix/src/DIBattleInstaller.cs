/*
 * Registers the battle scene's services with the Zenject container. The two scene objects assigned
 * in the inspector are bound as those exact instances. The other classes get one shared instance,
 * created by the container.
 */
using zaltanix.corebase;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Update;
using Zenject;

public class DIBattleInstaller : MonoInstaller {
    public BattleManager battleManager;

    public UIBattleController uiBattleController;

    public override void InstallBindings() {
        Container.Bind<BattleManager>().FromInstance(battleManager);
        Container.Bind<VisualSkillProcessor>().AsSingle();
        Container.Bind<RingsBattleCharacterControllerFactory>().AsSingle();
        Container.Bind<SkillManager>().AsSingle();
        Container.Bind<EffectViewFactory>().AsSingle();
        Container.Bind<UIBattleController>().FromInstance(uiBattleController);
        Container.Bind<RingsBattleCharacterModelFactory>().AsSingle();
    }
}
