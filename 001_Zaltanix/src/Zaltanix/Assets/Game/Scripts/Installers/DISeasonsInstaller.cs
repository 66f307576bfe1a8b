/*
 * Wires the seasons feature: factories that create Season and SeasonReward objects behind their
 * interfaces, plus single shared warehouses and the SeasonSystem.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
    public class DISeasonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindFactory<ISeason, SeasonFactory>()
                .To<Season>();

            Container.BindFactory<ISeasonReward, SeasonRewardFactory>()
                .To<SeasonReward>();

            // BindAllInterfacesAndSelf exposes the one instance under its own type and every
            // interface it implements, so all of them resolve to the same object.
            Container
                .BindAllInterfacesAndSelf<SeasonsWarehouse>()
                .To<SeasonsWarehouse>()
                .AsSingle();

            Container
                .BindAllInterfacesAndSelf<SeasonRewardsWarehouse>()
                .To<SeasonRewardsWarehouse>()
                .AsSingle();

            Container
                .BindAllInterfacesAndSelf<SeasonSystem>()
                .To<SeasonSystem>()
                .AsSingle();
        }
    }
}
