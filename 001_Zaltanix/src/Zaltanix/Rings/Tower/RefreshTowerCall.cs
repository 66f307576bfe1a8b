/*
 * Builds the server call for the TowerService/RefreshTower command and adds the session from the
 * injected CoreServerSettings as a parameter. The nested Factory is a CallCreator for this type.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Tower
{
    class RefreshTowerCall : CallBase
    {

        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;
        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        public RefreshTowerCall(CoreServerSettings settings)
        {
            this.command = "TowerService/RefreshTower";
            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<RefreshTowerCall>
        {

        }
    }
}
