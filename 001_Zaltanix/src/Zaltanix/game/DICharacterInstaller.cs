/*
 * Binds Character as a new instance per request and maps the generic character factory interface
 * to CharacterFactory, which is also transient.
 */
using zaltanix.core.model.character;
using Zenject;

namespace zaltanix.game
{
    public class DICharacterInstaller : MonoInstaller<DICharacterInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<Character>();
            Container.Bind<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>().To<CharacterFactory>();
        }
    }
}
