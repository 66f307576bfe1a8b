/*
 * Closes the generic RankingController over RankingModel and registers that class as an eagerly
 * built singleton, which IRankingController requests also receive through FromResolve.
 */
using zaltanix.ranking;
using Zenject;

namespace Zaltanix.Game
{
    public class RankingController :
        RankingController<RankingModel>
    {
    }

    public class DIRankingInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container
                .Bind<IRankingController>()
                .To<RankingController>()
                .FromResolve();

            Container
                .Bind<RankingController>()
                .AsSingle()
                .NonLazy();
        }
    }
}
