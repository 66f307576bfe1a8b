/*
 * Builds a server request for the /Explorer/WatchVideo command. The only parameter is the session,
 * which the constructor adds. The class is internal, and instances come through its nested
 * Factory, which the Rings calls installer binds.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Explorer;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using zaltanix.coreserver.calls.user;
namespace Zaltanix.Rings.Calls.Explorer
{
    internal class WatchVideoCall : CallBase
    {
        [Inject(Id = "localplayer")] public UserModel player;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

        [Inject]
        public WatchVideoCall(CoreServerSettings settings)
        {
            command = "/Explorer/WatchVideo";
            AddParameter("session", settings.session);
        }

        /// <summary>
        /// Zenject factory through which new instances of this call are created.
        /// </summary>
        public class Factory : CallCreator<WatchVideoCall> { }
    }
}
