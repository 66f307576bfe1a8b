/*
 * Sets up the Zenject container for the Rings game's server calls. The battle, tower and arena
 * systems are bound as singletons.
 */
using Zaltanix.Rings.Bosses;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Calls.Battle;
using Zaltanix.Rings.Calls.Building;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.Tower;
using zaltanix.coreserver.calls.user;
using Zaltanix.Rings.Base;
using zaltanix.corebase.user;
using Zenject;
using Zaltanix.Rings.Calls.Merchant;
using Zaltanix.Rings.Calls.Explorer;
namespace Zaltanix.Rings.Calls {
    public class DIRingsServerCallsInstaller : MonoInstaller<DIRingsServerCallsInstaller> {
        public override void InstallBindings() {
            Container.Bind<BattleCallsSystem>().AsSingle();
            Container.Bind<TowerSystem>().AsSingle();
            Container.Bind<ArenaSystem>().AsSingle();
            // These two bindings have no scope, so Zenject's default applies: a new instance for
            // each injection.
            Container.Bind<CharacterSystem>();
            Container.Bind<BossesSystem>();

            // The building calls are also bound as plain types, in addition to their factory
            // bindings below.
            Container.Bind<CallRingsCreateBuilding>();
            Container.Bind<CallRingsMoveBuilding>();

            // NonLazy makes Zenject build each factory when the container starts, not on first
            // use. Each call class is then created fresh through its nested Factory, which also
            // fills its [Inject] fields.
            Container.BindFactory<CallBattleStart, CallBattleStart.Factory>().NonLazy();
            Container.BindFactory<CallTowerStartBattle, CallTowerStartBattle.Factory>().NonLazy();
            Container.BindFactory<RefreshTowerCall, RefreshTowerCall.Factory>().NonLazy();
            Container.BindFactory<CallBattleEnd, CallBattleEnd.Factory>().NonLazy();
            Container.BindFactory<CallArenaSetDefense, CallArenaSetDefense.Factory>().NonLazy();
            Container.BindFactory<CallArenaRefreshRivals, CallArenaRefreshRivals.Factory>().NonLazy();
            Container.BindFactory<CallArenaPrepareBattle, CallArenaPrepareBattle.Factory>().NonLazy();
            Container.BindFactory<CallArenaStartBattle, CallArenaStartBattle.Factory>().NonLazy();
            Container.BindFactory<CallArenaEndBattle, CallArenaEndBattle.Factory>().NonLazy();
            Container.BindFactory<CallUserAllCharacters, CallUserAllCharacters.Factory>().NonLazy();
            // The two building factories have no NonLazy, so they are created only when first
            // requested.
            Container.BindFactory<CallRingsCreateBuilding, CallRingsCreateBuilding.Factory>();
            Container.BindFactory<CallRingsMoveBuilding, CallRingsMoveBuilding.Factory>();
            // RingsUserModel is bound both with the "localplayer" id and without an id.
            Container.Bind<RingsUserModel>().WithId("localplayer").AsSingle();
            Container.Bind<RingsUserModel>().AsSingle();
            // The call classes inject UserModel with the "localplayer" id. This binding hands them
            // a RingsUserModel resolved from the container instead of creating a separate
            // UserModel.
            Container.Bind<UserModel>().WithId("localplayer").To<RingsUserModel>().FromResolve();
            Container.Bind<UserModel>().To<RingsUserModel>().FromResolve();

            Container.BindFactory<CallRingsMerchantBuy, CallRingsMerchantBuy.Factory>().NonLazy();
            Container.BindFactory<CallRingsMerchantRefresh, CallRingsMerchantRefresh.Factory>().NonLazy();
            Container.BindFactory<CallRingsMerchantUpdate, CallRingsMerchantUpdate.Factory>().NonLazy();

            #region RINGS
            Container.BindFactory<ItemRingImproveCall, ItemRingImproveCall.Factory>().NonLazy();
            Container.BindFactory<SellRingCall, SellRingCall.Factory>().NonLazy();
            #endregion
            #region POTIONS
            Container.BindFactory<ConsumePotionsCall, ConsumePotionsCall.Factory>().NonLazy();
            #endregion
            #region EXPLORATION
            Container.BindFactory<SendExplorerCall, SendExplorerCall.Factory>().NonLazy();
            Container.BindFactory<EndExplorationCall, EndExplorationCall.Factory>().NonLazy();
            Container.BindFactory<WatchVideoCall, WatchVideoCall.Factory>().NonLazy();
            Container.BindFactory<FastForwardCall, FastForwardCall.Factory>().NonLazy();
            Container.BindFactory<LevelUpCall, LevelUpCall.Factory>().NonLazy();

            #endregion
        }
    }
}
