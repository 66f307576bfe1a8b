/*
 * Registers the friends system as an eagerly built singleton and sets up Zenject factories for the
 * friend server calls, so callers can create a new call object for each request through its nested
 * Factory class.
 */
using zaltanix.coreserver.calls.friends;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
    internal class DIFriendSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // NonLazy builds FriendsSystem as soon as the container starts.
            Container.Bind<FriendsSystem>().AsSingle().NonLazy();
            // A plain Bind with no scope gives a new instance for each injection of these call
            // types.
            Container.Bind<CallInvite>();
            Container.Bind<CallAccept>();
            Container.Bind<CallRemove>();
            Container.Bind<CallRefresh>();

            Container
                .BindFactory<CallInvite, CallInvite.Factory>()
                .NonLazy();

            Container
                .BindFactory<CallAccept, CallAccept.Factory>()
                .NonLazy();

            Container
                .BindFactory<CallRemove, CallRemove.Factory>()
                .NonLazy();

            Container
                .BindFactory<CallCancel, CallCancel.Factory>()
                .NonLazy();

            Container
                .BindFactory<CallRefresh, CallRefresh.Factory>()
                .NonLazy();

            Container
                .BindFactory<CallSendGift, CallSendGift.Factory>()
                .NonLazy();
        }
    }
}
